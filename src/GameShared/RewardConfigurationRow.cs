namespace BT.GameShared
{
    /// <summary>
    /// A named reward: the amounts of each currency it pays.
    /// </summary>
    public class RewardConfigurationRow : BaseRow
    {
        public string Name;
        public long Cash;
        public long Customers;
        public long HardCurrency;
        public long InnovationTokens;
        public int Spins;
    }
}
