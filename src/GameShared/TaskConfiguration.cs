namespace BT.GameShared
{
    /// <summary>
    /// One task's settings: its text, the reward row it pays (by name), its kind and the target
    /// values X and Y its kind reads.
    /// </summary>
    public class TaskConfiguration
    {
        public string Id;
        public string Description;
        public string Reward;
        public TaskType Type;
        public TaskCategory Category;
        public long X;
        public long Y;
    }
}
