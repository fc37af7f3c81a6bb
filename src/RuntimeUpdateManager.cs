using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The same job list as EditorUpdateManager, driven by a coroutine on a GameObject created on
/// demand.
/// </summary>
public static class RuntimeUpdateManager
{
    private static MonoBehaviour coroutineHolder;

    private static MonoBehaviour GetHolder()
    {
        // Unity's null check also covers a destroyed holder, which gets recreated.
        if (!coroutineHolder)
        {
            coroutineHolder = new GameObject("Runtime Update Holder").AddComponent<RuntimeUpdateManagerBehaviour>();
        }

        return coroutineHolder;
    }

    private class RuntimeUpdateManagerBehaviour : MonoBehaviour
    {
    }

    public static void Add(Func<bool> completed, Action continueWith)
    {
        // A coroutine starts only when none runs, or its holder was destroyed; a running one picks
        // up the new job.
        jobs.Add(new Job(completed, continueWith));

        if (!inProgress || !coroutineHolder)
        {
            inProgress = true;
            // StartCoroutine runs the first pass at once, so an already true condition runs its
            // callback inside Add.
            GetHolder().StartCoroutine(UpdateCoroutine());
        }
    }

    static void Update()
    {
        for (int i = jobs.Count - 1; i >= 0; i--)
        {
            var job = jobs[i];
            if (job.Completed())
            {
                job.ContinueWith();
                jobs.RemoveAt(i);
            }
        }
    }

    private static IEnumerator UpdateCoroutine()
    {
        // One pass per frame. The coroutine ends when the list empties or a job throws, and the
        // next Add restarts it.
        try
        {
            while (jobs.Any())
            {
                Update();
                yield return null;
            }
        }
        finally
        {
            inProgress = false;
        }
    }

    class Job
    {
        public Job(Func<bool> completed, Action continueWith)
        {
            Completed = completed;
            ContinueWith = continueWith;
        }

        public Func<bool> Completed { get; private set; }
        public Action ContinueWith { get; private set; }
    }

    private static readonly List<Job> jobs = new List<Job>();
    private static bool inProgress;
}
