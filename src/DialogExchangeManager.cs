/*
 * Loads a dialog script from a JSON text asset and plays it as a two-character exchange. Start
 * parses the entries into an array, raises OnDialog with the first line, then slides the first
 * character from fromPos to toPos. When it arrives, Start optionally swaps in an alternative
 * second character, enables the next button and starts the first line's animations. Each
 * DialogExchangeUIController.OnNextDialog event then advances one entry, raising OnDialog and
 * playing that entry's animations. After the last entry both characters go idle and
 * OnDialogCompletion is raised.
 */
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds one parsed dialog entry: who speaks, the text, and the animator state names each character
/// plays while it is shown.
/// </summary>
public struct DialogStruct
{
    private string  _speaker;
    private string  _dialog;
    private string  _first_person_anim;
    private string  _second_person_anim;

    public  string  Speaker { get { return _speaker; } }
    public  string  Dialog { get { return _dialog; } }
    public  string  FirstPersonAnim { get { return _first_person_anim; } }
    public  string  SecondPersonAnim { get { return _second_person_anim; } }

    public DialogStruct(string speaker, string dialog, string firstPersonAnim, string secondPersonAnim)
    {
        _speaker                = speaker;
        _dialog                 = dialog;
        _first_person_anim      = firstPersonAnim;
        _second_person_anim     = secondPersonAnim;
    }
}

public class DialogExchangeManager : MonoBehaviour
{
    /// <summary>
    /// OnDialog is raised with the first entry from Start and with each later entry from
    /// OnNextDialog. OnDialogCompletion is raised when the index moves past the last entry.
    /// </summary>
    public static System.Action<DialogStruct>   OnDialog;
    public static System.Action                 OnDialogCompletion;

    [SerializeField]
    private QuestDialogType _type;
    [SerializeField]
    private string          _dialogPath;
    
    [SerializeField]
    private GameObject      _firstPerson;
    [SerializeField]
    private GameObject      _secondPerson;
    [SerializeField]
    private GameObject      _secondPersonAlternativeFace;

    [SerializeField]
    private string          _entry_Animation_name;
    [SerializeField]
    private string          _1stPerson_animation_name;
    [SerializeField]
    private string          _2ndPerson_animation_name;
    [SerializeField]
    private string          _1stPerson_idle_animation_name;
    [SerializeField]
    private string          _2ndPerson_idle_animation_name;


    [SerializeField]
    private Vector3         toPos;
    [SerializeField]
    private Vector3         fromPos;

    public Button nextButton;

    /// <summary>
    /// Filled in Start with one element per entry in the JSON array, in file order.
    /// </summary>
    private DialogStruct[]  _dialogs;
    /// <summary>
    /// Index of the entry now on screen; OnNextDialog increments it before reading, so it starts at
    /// 0 for the first entry.
    /// </summary>
    private int             _dialogIndex = 0;

    private Animator        _firstPersonAnimator;
    private Animator        _secondPersonAnimator;

    private void OnEnable() 
    {
        // The button stays disabled until the first character finishes its entrance in Start.
        nextButton.interactable = false;
        DialogExchangeUIController.OnNextDialog += OnNextDialog;
    }
    private void OnDisable() 
    {
        DialogExchangeUIController.OnNextDialog -= OnNextDialog;
    }

    private System.Collections.IEnumerator Start() 
    {
        // _dialogPath is a Resources path. The asset must hold a JSON array whose objects carry
        // the keys speaker, dialog, first_person_anim and second_person_anim.
        string      dialogData = Resources.Load<TextAsset>(_dialogPath).text;
        JSONNode    jsonNode = JSONNode.Parse(dialogData);
        _firstPersonAnimator = _firstPerson.GetComponent<Animator>();
        _secondPersonAnimator= _secondPerson.GetComponent<Animator>();
        
        _dialogs = new DialogStruct[jsonNode.Count];
        for (int i = 0; i < jsonNode.Count; i++)
        {
            DialogStruct    dialog = new DialogStruct(
                jsonNode[i]["speaker"].Value, 
                jsonNode[i]["dialog"].Value, 
                jsonNode[i]["first_person_anim"].Value, 
                jsonNode[i]["second_person_anim"].Value
            );
            _dialogs[i] = dialog;
        }

        // The first entry is broadcast before the two-second wait and the entrance, so listeners
        // get it before the slide starts.
        DialogStruct currentDialog = _dialogs[_dialogIndex];
        OnDialog?.Invoke(currentDialog);
        
        yield return new WaitForSeconds(2);
        _firstPersonAnimator.Play(_entry_Animation_name);

        // transition grows by deltaTime × 0.125 per frame, so t reaches 1 after about 8 seconds;
        // Lerp clamps t at 1, which puts the character exactly on toPos.
        float   transition = 0;
        while(true)
        {
            float   distance = (_firstPerson.transform.position - toPos).sqrMagnitude;
            // The squared-distance threshold of about 0.01 means within roughly 0.1 world units of
            // toPos.
            if(distance <= 0.010000001f)
            {
                // The alternative object replaces _secondPerson for the rest of the exchange, so
                // later Play calls go to its Animator.
                if(_secondPersonAlternativeFace != null)
                {
                    _secondPerson.SetActive(false);
                    _secondPerson = _secondPersonAlternativeFace;
                    _secondPerson.SetActive(true);
                    _secondPersonAnimator = _secondPerson.GetComponent<Animator>();
                }
                
                nextButton.interactable = true;

                _firstPersonAnimator.Play(_1stPerson_animation_name);
                _secondPersonAnimator.Play(_2ndPerson_animation_name);

                yield return new WaitForSeconds(2);
                // _dialogIndex is read after the wait, so if the player already advanced during
                // those two seconds, that newer entry's animations are played.
                currentDialog = _dialogs[_dialogIndex];
                _firstPersonAnimator.Play(currentDialog.FirstPersonAnim);
                _secondPersonAnimator.Play(currentDialog.SecondPersonAnim);
                StopCoroutine("Start");
                yield break;
            }

            _firstPerson.transform.position = Vector3.Lerp(fromPos, toPos, transition);
            transition += Time.deltaTime * 0.125f;
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Subscribed in OnEnable. An index equal to the array length means the last entry has already
    /// been shown.
    /// </summary>
    private void OnNextDialog()
    {
        _dialogIndex++;
        if(_dialogIndex == _dialogs.Length)
        {
            _firstPersonAnimator.Play(_1stPerson_idle_animation_name);
            _secondPersonAnimator.Play(_2ndPerson_idle_animation_name);
            OnDialogCompletion?.Invoke();
            return;
        }

        DialogStruct dialog = _dialogs[_dialogIndex];
        OnDialog?.Invoke(dialog);
        _firstPersonAnimator.Play(dialog.FirstPersonAnim);
        _secondPersonAnimator.Play(dialog.SecondPersonAnim);
    }
}
