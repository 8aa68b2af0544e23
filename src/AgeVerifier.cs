using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Shows a random addition or subtraction question with one correct option among random
/// distractors. Each enable builds a new question, and a click raises the success or failure event.
/// </summary>
public class AgeVerifier : MonoBehaviour
{
    
     //Text that displays the question
    [Tooltip("Minimum value for first operand")]
    [SerializeField] private Text questionText;

    //List of Option Buttons
    [Tooltip("List of Option Buttons")]
    [SerializeField] private Button[] optionsButtons;

    //Minimum value for first operand
    [Tooltip("Minimum value for first operand")]
    [SerializeField] private int operand1MinValue;

    //Maximum value for first operand
    [Tooltip("Maximum value for first operand")]
    [SerializeField] private int operand1MaxValue;

    //Minimum value for second operand
    [Tooltip("Minimum value for second operand")]
    [SerializeField] private int operand2MinValue;

    //Maximum value for second operand
    [Tooltip("Maximum value for second operand")]
    [SerializeField] private int operand2MaxValue;   

    //Options will be in range of [Answer - optionsRange, Answer + optionsRange]
    [Tooltip("Options will be in range of [Answer - optionsRange, Answer + optionsRange]")]
    [SerializeField] private int optionsRange = 10;            

    //Stores the Text of options.
    private List<Text> optionsTexts;

    // Stores the numeric value of options.
    private List<int> options;

    // Stores first operand
    private int operand1;

    // Stores second operand
    private int operand2;

    // Stores operator type
    private char opr;

    // Stores answer
    private int answer;

    // Invoked when parent's confirmation is successful.
    public UnityEvent OnAgeVerificationSuccessfulEvent;
    // Invoked when parent's confirmation is unsuccessful.
    public UnityEvent OnAgeVerificationUnsuccessfulEvent;

    private void Awake()
    {
        optionsTexts = new List<Text>();  
        // Fills optionsTexts in the same order as optionsButtons, so index i in optionsTexts,
        // options and optionsButtons always refers to the same button.
        foreach(Button btn in optionsButtons){
            optionsTexts.Add(btn.GetComponentInChildren<Text>());
        }

        options = new List<int>();
    }

    /// <summary>
    /// Values must come before options, because the distractors are spread around the answer.
    /// Display reads both.
    /// </summary>
    private void OnEnable(){
        InitializeValues();
        InitializeOptions();

        Display();
    }

    private void InitializeValues()
    {
        // Initialize operands with random values in a range.
        operand1 = UnityEngine.Random.Range(operand1MinValue, operand1MaxValue + 1);
        // The int overload of Random.Range excludes its upper bound, so +1 makes the max
        // inclusive. For example, min 1 and max 5 gives 1..5.
        operand2 = UnityEngine.Random.Range(operand2MinValue, operand2MaxValue + 1);

        // Calculate answer for the given question
        opr = (operand2 >= 0) ? '+' : '-';
        // opr only affects display. The answer is always the sum, so operand2 = -3 with operand1 =
        // 7 shows "7 - 3" and the answer is 4.
        answer = operand1 + operand2;
    }

    private void InitializeOptions()
    {
        // Store random index of option
        var index = UnityEngine.Random.Range(0, optionsButtons.Length);

        // The answer appears exactly once. If a distractor happens to hit it before the random
        // index, it stays there and the index slot gets another distractor. The range holds
        // 2*optionsRange+1 distinct values (21 for 10) and must hold at least one per button, or
        // the do-while never ends.
        for(int i=0; i< optionsTexts.Count; ++i){
            // If loop index is same as random index, store correct answer.
            if(i == index && !(options.Contains(answer))){
                options.Add(answer);
            } else {
                // Else generate random values.

                var opt = 0;
                do{
                    opt = UnityEngine.Random.Range(answer - optionsRange, answer + optionsRange + 1);
                } while(options.Contains(opt));

                options.Add(opt);
            }

            //Set onclick for each button.
            var idx1 = i;
            // idx1 copies i so each lambda keeps its own index instead of the final loop value.
            // These listeners are removed in OnDisable.
            optionsButtons[i].onClick.AddListener(() => {OnButtonClicked(optionsTexts[idx1]);});
        }
    }

    private void Display()
    {
        // Form the question using inputs and set it.
        var question = System.String.Format("{0} {1} {2}", operand1, opr, Mathf.Abs(operand2));
        questionText.text = question; 
        // Assign Text on options based on stored values.
        for (var i = 0; i< optionsTexts.Count; ++i){
            optionsTexts[i].text = options[i].ToString();
        }
    }

    /// <summary>
    /// OnEnable adds listeners and appends to options again, so both must be emptied here to avoid
    /// duplicate handlers and stale values.
    /// </summary>
    private void OnDisable(){
        // Remove data and clean up on disable.
        options.Clear();
        foreach(Button btn in optionsButtons){
            btn.onClick.RemoveAllListeners();
        }
    }

    /// <summary>
    /// Parses the shown text back to an int, so the text must stay numeric or Convert.ToInt32
    /// throws. The log line needs a parent transform.
    /// </summary>
    public void OnButtonClicked(Text text){
        Debug.Log("" + text.text + "      " + answer + " name " + gameObject.name + " parent name : " + transform.parent.name );
        // If answered correctly, invoke method associated with successful age verification.
        if(Convert.ToInt32(text.text) == answer ){
            OnAgeVerificationSuccessfulEvent.Invoke();
        } else {
            // Else invoke method associated with unsuccessful age verification.
            OnAgeVerificationUnsuccessfulEvent.Invoke();
        }
    }
}
