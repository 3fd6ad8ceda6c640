namespace BT.GameShared
{
    public class GameConfigurationRow : BaseRow
    {
        /// <summary>
        /// Seconds a bought spinner doubler runs.
        /// </summary>
        public long DoublerDuration;
        public long DoublerCashCost;
        public long DoublerHardCurrencyCost;
    }
}
