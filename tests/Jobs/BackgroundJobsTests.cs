// Job 33: background jobs.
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
    }
}
