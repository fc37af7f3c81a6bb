// Job 33: background jobs.
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BackgroundJobsTests : GameTest
{
    [Fact]
    public void CallbackRunsOnceItsConditionHolds()
    {
        bool ready = false;
        int runs = 0;
        UpdateManager.Add(() => ready, () => runs++);
        Frames(3);
        Assert.Equal(0, runs);
        ready = true;
        Frames(3);
        Assert.Equal(1, runs);

        // A scene load destroys the jobs' holder while one waits; it and the next job still run.
        ready = false;
        UpdateManager.Add(() => ready, () => runs++);
        StandIn.RegisterScene("Sala", () => { });
        SceneManager.LoadScene("Sala");
        Frames(1);
        UpdateManager.Add(() => ready, () => runs++);
        ready = true;
        Frames(2);
        Assert.Equal(3, runs);
    }
}
