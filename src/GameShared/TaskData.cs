namespace BT.GameShared
{
    /// <summary>
    /// The saved state of a task; callers only pass it around.
    /// </summary>
    public class TaskData
    {
    }
}
