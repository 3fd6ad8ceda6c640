namespace BT.GameShared
{
    /// <summary>
    /// The group a task belongs to.
    /// </summary>
    public enum TaskCategory
    {
        ScheduledHard
    }
}
