/*
 * Runs its instructions one at a time in list order. Each instruction's completion event advances
 * a shared enumerator and begins the next instruction, and when the list runs out OnCompletedEvent
 * is raised. It runs only once, starting from Initialized, and an empty list completes as soon as
 * StartRunning is called.
 */
using UnityEngine;
using System.Collections.Generic;

public class InstructionSet : MonoBehaviour
{
    private enum State
    {
        Initialized,
        InProgress,
        Completed
    }

    private State currentState;

    [Tooltip("The list of Instructions to execute")]
    public List<Instruction> instructions;

    /// <summary>
    /// A mutable struct enumerator kept in a field, so MoveNext advances this stored copy; changing
    /// the list after Awake makes MoveNext throw InvalidOperationException.
    /// </summary>
    private List<Instruction>.Enumerator instructionIterator;

    public delegate void OnCompletedEventHandler();

    public event OnCompletedEventHandler OnCompletedEvent;

    private void Awake()
    {
        currentState = State.Initialized;
        instructionIterator = instructions.GetEnumerator();

        foreach (Instruction instruction in instructions)
        {
            // An instruction listed twice is subscribed twice, so its single completion advances
            // two steps.
            instruction.OnCompletionEvent += GoToNextInstruction;
        }
    }

    public void StartRunning()
    {
        if (currentState == State.Initialized)
        {
            currentState = State.InProgress;
            GoToNextInstruction();
        }
    }

    private void StopRunning()
    {
        if (currentState == State.InProgress)
        {
            currentState = State.Completed;
            if (OnCompletedEvent != null)
            {
                OnCompletedEvent();
            }
        }
    }
    private void GoToNextInstruction()
    {
        if (currentState == State.InProgress)
        {
            if (instructionIterator.MoveNext())
            {
                instructionIterator.Current.Begin();
            }
            else
            {
                StopRunning();
            }
           
        }
    }

    private void OnDestroy()
    {
        // Unsubscribes the listed instructions, which Awake subscribed, wherever they live.
        Instruction[] instructionSet = instructions.ToArray();
        foreach(Instruction instruction in instructionSet)
        {
            instruction.OnCompletionEvent -= GoToNextInstruction;
        }
    }
}
