/*
 * Runs one InteractionList per tap, stepping through interactionsMasterList in order. Taps arrive
 * from InputHandler's tap-end event for this object or through Tap, and they are ignored while
 * disabled or when the list is empty. After the last entry, onReachedEnd decides whether nothing
 * happens, the sequence starts again from the first entry, or the object destroys itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class Tappable : MonoBehaviour {

    public enum OnReachedEndStrategy { DoNothing, Loop, Destroy };

    [SerializeField] private List<InteractionList> interactionsMasterList;

    [SerializeField] private OnReachedEndStrategy onReachedEnd;
    [SerializeField] private bool disabledOnStart;
    private bool isEnabled;
    [SerializeField] private bool enableDebugMode;

    /// <summary>
    /// List enumerators are structs, so this field holds the position itself, and each MoveNext
    /// advances it between taps.
    /// </summary>
    private List<InteractionList>.Enumerator enumerator;
    private InputHandler inputHandler;

    private void Awake() {
        InitEnumerator();
        // disabledOnStart only sets the starting state; Enable and Disable change it later.
        isEnabled = !disabledOnStart;
    }

    private void InitEnumerator() {
        enumerator = interactionsMasterList.GetEnumerator();
        DebugLog("Enumerator Initialized");
    }

    void Start() {
        inputHandler = InputHandler.Instance;
        // The listener is keyed by this GameObject, and OnDestroy removes it by the same key.
        inputHandler.OnTapEndEvent.AddListener(this.gameObject, OnTap);
    }

    void OnTap() {
        if (isEnabled) {
            if (interactionsMasterList.Count == 0) {
                return;
            }

            DebugLog("Tapped");

            // MoveNext returns false once it is past the last entry. For example, with three
            // lists, the fourth tap reaches the end strategy.
            if (enumerator.MoveNext() == false) {
                if (onReachedEnd == OnReachedEndStrategy.Destroy) {
                    Destroy(this.gameObject);
                    return;
                }
                else if (onReachedEnd == OnReachedEndStrategy.Loop) {
                    // Loop starts a fresh enumerator, so the first list runs on this same tap.
                    InitEnumerator();

                    if (enumerator.MoveNext() == false) {
                        DebugLog("Nothing left");
                        return;
                    }

                    if (onReachedEnd == OnReachedEndStrategy.Loop) {
                        InitEnumerator();
                        if ( !enumerator.MoveNext() ) {
                            return;
                        }
                    }
                }
                else if (onReachedEnd == OnReachedEndStrategy.DoNothing) {
                    return;
                }
                else {
                    Debug.LogErrorFormat("{0}: Unknown OnReachedEndStrategy! - {1}", name, onReachedEnd);
                }
            }

            InteractionList interactionList = enumerator.Current;
            interactionList.InvokeAll();

            DebugLog("InteractionList Invoked");
        }
    }

    public void Enable() {
        isEnabled = true;
    }

    public void Disable() {
        isEnabled = false;
    }

    public void Tap() {
        OnTap();
    }

    void OnDestroy() {
        // inputHandler is set in Start; destroyed before it, there is nothing to remove.
        if (inputHandler) inputHandler.OnTapEndEvent.RemoveListener(this.gameObject);
    }

    private void DebugLog(string message) {
        if (enableDebugMode) {
            Debug.LogFormat("{0}: {1}", name, message);
        }
    }
}
