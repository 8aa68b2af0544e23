/*
 * Boots the scene and saves it. Awake hides the canvas, turns off input, mutes effects, shows the
 * loading screen, configures World from the camera's Pan bounds and subscribes to events. The
 * LoadGame coroutine then rebuilds the scene from saved data or spawns the Draggables already
 * placed, and hides the loading screen. When hiding finishes, OnLoadingScreenHidden initializes
 * snap points and locked sections, turns on the UI, hands input to the player or to the first-run
 * FTUE, and marks the state Running. Saves on exit navigation, pause and quit happen only once
 * Running and with rememberGameState set.
 */
using System.Collections;
using System.Collections.Generic;
using System;

using UnityEngine;
using UnityEngine.Events;

public class GameLogic : MonoBehaviour {
    /// <summary>
    /// The state becomes Initializing in Awake, Loading when LoadGame starts, and Running at the
    /// end of OnLoadingScreenHidden; SaveGame checks for Running.
    /// </summary>
    public enum GameState {Initializing, Loading, Running}
    private GameState gameState;
    
    [Header("Asset Files")]
    public RecipeBook recipeBook;
    [Tooltip("CharacterInteractionsAsset.asset from Assets/Data")]
    public CharInteractionsMap characterInteractions;

    [Header("System References")]
    [Tooltip("The Primary UI Canvas")]
    public Canvas canvas;
    [Tooltip("The Loading Screen")]
    public LoadingScreen loadingScreen;
    [Tooltip("A reference to the InputHandler System to enable/disable it based on game state")]
    public InputHandler inputHandler;
    [Tooltip("The GameSerializer that will save the current Scene")]
    public GameSerializer gameSerializer;
    [Tooltip("The GameFabricator that will re-create the Scene from the saved GameData")]
    public GameFabricator gameFabricator;
    [Tooltip("The game's AudioPlayer")]
    public AudioPlayer audioPlayer;
    [SerializeField] private CharacterList characterList;
    /// <summary>
    /// Each instruction is given the FTUE character's Animator when the FTUE starts.
    /// </summary>
    [SerializeField] private FTUEInstruction[] ftueInstructions;

    [Header("Scene Configuration")]
    [Tooltip("If checked, Draggables will animate their initial fall")]
    [SerializeField] private bool animateDraggablesOnLoad;
    [Tooltip("The name of the Character who will be presenting the FTUE")]
    [SerializeField] private string ftueCharacterName;
    [Tooltip("If set, the GameFabricator will read the saved data and re-create the Scene accordingly")]
    public bool rememberGameState;
    [Tooltip("The SceneNavigator that will cause this Scene to exit")]
    [SerializeField] private SceneNavigator exitSceneNavigator;
    [Tooltip("The Layer to set all the Floors to")]
    public LayerMask floorsLayer;
    [Tooltip("The Layer to set all the Surfaces to")]
    public LayerMask surfacesLayer;
    [Tooltip("The time scaling factor to run the game at - a.k.a slomo")]
    public float timeScale = 1f;
    [Tooltip("The FTUE to run at the start of the game")]
    public FTUE initialFTUE;
    [Tooltip("The ScreenScrollers present in this game")]
    public List<ScreenScroller> screenScrollers;
    [Tooltip("The farthest to the camera any object can be calculated to be")]
    public float maxZ = 4f;
    [Tooltip("The closest to the camera any object can be calculated to be")]
    public float minZ = -3f;
    [Tooltip("To be used by a programmer only. If the saved game data is at a version lower than the one specified, the data is reset.")]
    [SerializeField] private string dataResetThresholdVersion;

    private void Awake(){
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Input.multiTouchEnabled = false;

        gameState = GameState.Initializing;
        // UI and input stay off until OnLoadingScreenHidden, so nothing can be touched while the
        // scene is being built.
        canvas.enabled = false;
        inputHandler.EnableInputs = false;

        // Pre-emptively shutting down audio sources, so that we don't hear the initial drop sounds of the Draggables.
        audioPlayer.MuteSFX();
        // These static flags on Draggable stay set until OnFirstInteraction clears them on the
        // first tap.
        Draggable.shouldMuteOnStart = true;
        Draggable.shouldAnimateOnInitialDrop = animateDraggablesOnLoad;

        loadingScreen.gameObject.SetActive(true);
        // The handler is subscribed before LoadGame starts, so the hidden notification that
        // follows AnimateHide reaches it.
        loadingScreen.OnHiddenEvent += OnLoadingScreenHidden;

        // The coroutine runs to its first yield now and resumes next frame, after the rest of
        // Awake has configured World, the recipe book and the interactions map.
        StartCoroutine (LoadGame ());

        // Manually initialize the World class
        var pan = Camera.main.GetComponent<Pan>();
        // Pan is initialized before its bounds are read. x and y come from the camera pan, and z
        // is replaced with minZ and maxZ, so the defaults give World a depth range of -3 to 4.
        pan.Initialize();
        Vector3 minBounds = pan.MinBounds;
        minBounds.z = minZ;
        Vector3 maxBounds = pan.MaxBounds;
        maxBounds.z = maxZ;
        // World is static, so these values are shared by every script that reads it for the rest
        // of the scene.
        World.Initialize(floorsLayer, surfacesLayer, audioPlayer, minBounds, maxBounds);

        // Initialize RecipeBook and CharInteractionsMap.
        recipeBook.InitializeRecipes();
        characterInteractions.Initialize();
        
        // Subscribe to Events
        if (initialFTUE) {
            initialFTUE.OnCompletedEvent += OnCompletedFTUE;
        }

        Draggable.OnAnyDraggedStartEvent += EnableScrollers;
        Draggable.OnAnyDraggedEndEvent += DisableScrollers;

        // One-shot: OnFirstInteraction unsubscribes itself on the first tap.
        InputHandler.OnTapStartSuperEvent += OnFirstInteraction;

        // SceneNavigator listener for Exit logic
        if(exitSceneNavigator){
            exitSceneNavigator.OnGoingToNavigateSceneEvent += OnExit;
        } else {
            Debug.LogError("Please wire up the Exit Button to the GameLogic component.");
        }
    }

    private void Start(){}

    private void OnFirstInteraction(RaycastHit2D hit){
        // After the first tap, Draggables spawned later play sound and animate their drop whatever
        // animateDraggablesOnLoad says.
        Draggable.shouldMuteOnStart = false;
        Draggable.shouldAnimateOnInitialDrop = true;

        InputHandler.OnTapStartSuperEvent -= OnFirstInteraction;
    }

    // The main game start logic.
    private IEnumerator LoadGame () {
        gameState = GameState.Loading;
        
        // Wait for a frame to ensure that all Awake() and Start() methods are called.
        yield return null;
        
        // In this Scene, we have to choose between:
        // 1. Reading a saved configuration from storage; or
        // 2. Using the current default configuration.
        if (rememberGameState) {
            // A null result counts as needing a reset.
            GameData gameData = gameSerializer.DeserializeGameData ();
            bool shouldResetData = false;
            shouldResetData = shouldResetData || gameData == null;
            // A non-empty threshold forces a reset when the saved version is lower, for example
            // saved 1.0 against threshold 1.1.
            if (!dataResetThresholdVersion.Equals(string.Empty)){
                var versionToReset = new Version(dataResetThresholdVersion);
                shouldResetData = shouldResetData || (gameData.GetVersion() < versionToReset);
                Debug.Log("Force reset data due to new data version");
            }

            if (shouldResetData) {
                // The data is read again after the reset. If it is still null, the scene keeps its
                // default layout and an error is logged.
                gameSerializer.ResetData();
                gameData = gameSerializer.DeserializeGameData();
            }

            Dictionary <string, string> prefabLocationMap = recipeBook.prefabLocationData.ToDictionary ();
            // Yielding on the nested coroutine waits for fabrication to finish before the loading
            // screen is hidden.
            if (gameData != null)
                yield return StartCoroutine (gameFabricator.Fabricate (gameData, prefabLocationMap));
            else
                Debug.LogError ("The save file is corrupt. The previous save file will be loaded.");
        } else {
            // To persist Draggable placement from Edit to Runtime if FireOnSpawn has been checked 
            Draggable[] draggables = FindObjectsOfType<Draggable> ();
            // Without saved state, each Draggable already in the scene is told it has spawned.
            foreach (var draggable in draggables)
                draggable.Spawned ();
        }

        // Start the Overlay animation.
        loadingScreen.AnimateHide();
    }

    /// <summary>
    /// Reached through the loading screen's OnHiddenEvent, after LoadGame has finished building the
    /// scene.
    /// </summary>
    private void OnLoadingScreenHidden () {
        // Initialize SnapPoints to register themselves with the SnapCoordinator.
        var snapPoints = FindObjectsOfType<SnapPoint> ();
        // The search runs after loading, so objects created by the fabricator are found too.
        foreach (var snapPoint in snapPoints)
            snapPoint.Initialize ();

        // Initialize LockedSection to set up event subscribers
        var lockedSections = FindObjectsOfType<LockedSection>();
        foreach (var lockedSection in lockedSections){
                lockedSection.Initialize();
        }

        // Enable the UI Canvas.
        canvas.enabled = true;
        // Both branches below set input again.
        inputHandler.EnableInputs = true;

        // The FTUE runs only if one is assigned and it has not been completed. Input then stays
        // off until OnCompletedFTUE.
        if (initialFTUE && !initialFTUE.HasCompleted) {
            // Disable all inputs and apply the FTUE tap timeout.
            inputHandler.EnableInputs = false;
            inputHandler.SetTapTimeout(initialFTUE.TapTimeout);

            // Wire up animator on instructions on FTUE for the character.
            var ftueCharacter = characterList.GetCharacterByName(ftueCharacterName);
            var animator = ftueCharacter.GetComponent<Animator>();

            foreach(FTUEInstruction instruction in ftueInstructions){
                instruction.animator = animator;
            }

            // Unmute audio as part of FTUE
            audioPlayer.UnmuteSFX();
            initialFTUE.StartRunning();
        } else {
            inputHandler.EnableInputs = true;
            // Without the FTUE, effects follow the stored mute preference instead of being forced
            // on.
            audioPlayer.SetPreferredSFXMuteState();
        }

        // Change the Game State to Running.
        gameState = GameState.Running;
    }

    /// <summary>
    /// Undoes the FTUE setup: clears the tap timeout, turns input back on and restores the
    /// preferred mute state.
    /// </summary>
    private void OnCompletedFTUE () {
        inputHandler.ResetTapTimeout();
        inputHandler.EnableInputs = true;
        audioPlayer.SetPreferredSFXMuteState ();
    }

    private void Update () {
        // Applied every frame, so a change to timeScale in the Inspector takes effect at once and
        // replaces any Time.timeScale set elsewhere.
        Time.timeScale = timeScale;
    }

    /// <summary>
    /// The Draggable and InputHandler events are static and outlive this object. Removing the
    /// handlers here stops them calling a destroyed component.
    /// </summary>
    private void OnDestroy () {
        if (initialFTUE)
            initialFTUE.OnCompletedEvent -= OnCompletedFTUE;

        Draggable.OnAnyDraggedStartEvent -= EnableScrollers;
        Draggable.OnAnyDraggedEndEvent -= DisableScrollers;
        InputHandler.OnTapStartSuperEvent -= OnFirstInteraction;

        loadingScreen.OnHiddenEvent -= OnLoadingScreenHidden;

        if(exitSceneNavigator){
                exitSceneNavigator.OnGoingToNavigateSceneEvent -= OnExit;
        }
    }

    private void EnableScrollers (Draggable target) {
        // The check only logs; with an empty list the loop below does nothing.
        if (screenScrollers.Count == 0) {
            Debug.LogError ("Please wire up the ScreenScrollers to the GameLogic component.");
        }

        // The lambda reads the drag position each time a scroller calls it, so scrollers follow
        // the dragged object as it moves.
        Func<Vector3> gizmoPos = () => target.GetDragPosition();
        foreach (ScreenScroller scroller in screenScrollers)
            scroller.EnableScroller(gizmoPos);
    }

    private void DisableScrollers (Draggable target) {
        foreach (ScreenScroller scroller in screenScrollers) 
        {
            scroller.DisableScroller ();
        }
    }

    private void OnExit()
    {
        SaveGame();
    }

    /// <summary>
    /// Saves when the app goes to the background (pauseState true); resuming saves nothing.
    /// </summary>
    private void OnApplicationPause(bool pauseState)
    {
        if (pauseState)
            SaveGame();
    }

    private void OnApplicationQuit()
    {
        SaveGame();
    }

    private void SaveGame()
    {
        // Nothing is saved while loading, so a half-built scene never overwrites the stored data.
        if (gameState == GameState.Running && rememberGameState)
            gameSerializer.SaveSceneAsGameData ();
    }
}
