namespace BT.GameShared
{
    /// <summary>
    /// A running task: its configuration and saved data, the progress toward GetMaxValue() and the
    /// claim of its reward once complete.
    /// </summary>
    public interface ITaskTracker
    {
        TaskConfiguration Config { get; }
        TaskData Data { get; }
        long Value { get; }

        long GetMaxValue();
        bool IsComplete();
        void ClaimReward();
    }
}
