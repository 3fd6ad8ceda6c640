namespace BT.GameShared
{
    /// <summary>
    /// A player, or a placeholder, the player may steal customers from.
    /// </summary>
    public class StealTarget
    {
        public long Customers;
        public bool King;
        public string Name;
        public bool Placeholder;
        public bool Revenge;
        public bool Shield;
        public string Uid;
        public string Avatar;
        public long FacebookUID;
    }
}
