namespace BT.GameShared
{
    /// <summary>
    /// The player's saved progress.
    /// </summary>
    public class PlayerData
    {
        public string UID;
        public long Customers;
        public int Shields;
        public BigInt Cash;
        public long HardCurrency;
        public int Spins;
        public string AvatarData;

        /// <summary>
        /// Epoch second the spinner doubler was bought, or 0 when none runs.
        /// </summary>
        public long SpinnerDoublerActivated;
    }
}
