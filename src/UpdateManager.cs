/// <summary>
/// Forwards each job unchanged to RuntimeUpdateManager's coroutine-driven list.
/// </summary>
public static class UpdateManager
{
    public static void Add(System.Func<bool> completed, System.Action continueWith)
    {
        RuntimeUpdateManager.Add(completed, continueWith);
    }
}
