using System;
using System.Collections.Generic;

/// <summary>
/// Runs each callback once its condition returns true, then drops the job. Jobs run only during
/// Update passes.
/// </summary>
public static class EditorUpdateManager
{
#if UNITY_EDITOR
    // The first Add registers Update with the editor's update loop.
    static EditorUpdateManager()
    {
        UnityEditor.EditorApplication.update += Update;
    }
#endif

    public static void Add(Func<bool> completed, Action continueWith)
    {
        jobs.Add(new Job(completed, continueWith));
    }

    static void Update()
    {
        // Iterates backwards so RemoveAt does not skip the next job. Jobs added by a callback wait
        // for the next pass.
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
}
