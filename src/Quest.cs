using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs child tasks in list order and shows one task's instructions at a time. When every pending
/// task is done, the Quest completes itself as a task.
/// </summary>
public class Quest : QuestTask
{
    protected enum Status { Initialized, InProgress, Completed };

    [Tooltip("The list of tasks to complete this Quest")]
    [SerializeField]
    private List<QuestTask> tasks;

    [Tooltip("If checked, the QuestTask starts immediately when the Scene loads")]
    [SerializeField]
    protected bool shouldStartOnLoad;

    protected Status status;

    private List<QuestTask>.Enumerator enumerator;
    private List<QuestTask> todo;

    protected override void Awake()
    {
        base.Awake();
        status = Status.Initialized;

        todo = new List<QuestTask>();

        // If the each QuestTask determines whether or not
        // they're already completed today.
        // Only add a QuestTask that needs to be completed.
        foreach (QuestTask task in tasks)
        {
            // Tasks already completed at Awake are skipped. They get no handler and never count
            // toward completion.
            if (!task.HasCompleted())
            {
                todo.Add(task);
                task.OnCompletedEvent += OnTaskCompleted;
            }
        }
        
        // initialize the task list enumerator
        enumerator = tasks.GetEnumerator();
    }

    private void Start()
    {
        if (shouldStartOnLoad)
        {
            StartQuest();
        }
    }

    private void OnTaskCompleted(QuestTask task)
    {
        todo.Remove(task);
        if (status == Status.InProgress)
        {
            if (todo.Count > 0) // still some tasks left
            {
                if (task == enumerator.Current)
                {
                    // if the last executed task is the same as the current task in the iteration
                    // move to next
                    ShowNextInstruction();
                }
            }
            else // no more tasks left
            {
                status = Status.Completed;
                // Passing this quest's own object satisfies Complete's owner check; Complete runs
                // the interactions that mark this Quest as done.
                Complete(gameObject);
                Debug.Log("Quest Completed");
            }
        }
    }

    private void ShowNextInstruction()
    {
        if (status == Status.InProgress)
        {
            QuestTask current = enumerator.Current;
            // if the current task isn't in the todo list
            // keep looking for one that is
            while (!todo.Contains(current) && enumerator.MoveNext())
            {
                current = enumerator.Current;
            }
            // restart instructions
            if (current != null) current.Instruct();
        }
    }

    public void StartQuest()
    {
        if (status == Status.Initialized)
        {
            status = Status.InProgress;
            state = State.InProgress;

            ShowNextInstruction();
        }
    }
}
