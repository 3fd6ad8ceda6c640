using System;

namespace BT.GameShared
{
    /// <summary>
    /// The spinner rules: spins and the doubler purchases.
    /// </summary>
    public class SpinnerLogic
    {
        private Engine m_engine;
        private Random m_random = new Random();

        public SpinnerLogic(Engine engine)
        {
            m_engine = engine;
        }

        public BigInt DoublerCashCost()
        {
            return m_engine.Economy.GameConfiguration.DoublerCashCost;
        }

        public long DoublerHardCurrencyCost()
        {
            return m_engine.Economy.GameConfiguration.DoublerHardCurrencyCost;
        }

        public bool PurchaseDoublerWithCash()
        {
            BigInt cost = DoublerCashCost();
            if (!StartDoubler(m_engine.Player.Cash >= cost))
            {
                return false;
            }
            m_engine.Player.Cash -= cost;
            return true;
        }

        public bool PurchaseDoublerWithHardCurrency()
        {
            long cost = DoublerHardCurrencyCost();
            if (!StartDoubler(m_engine.Player.HardCurrency >= cost))
            {
                return false;
            }
            m_engine.Player.HardCurrency -= cost;
            return true;
        }

        /// <summary>
        /// Stamps the doubler as bought now, unless one runs or the player cannot afford it.
        /// </summary>
        private bool StartDoubler(bool affordable)
        {
            if (DoublerRunning() || !affordable)
            {
                return false;
            }
            m_engine.Player.SpinnerDoublerActivated = m_engine.EpochSeconds;
            return true;
        }

        /// <summary>
        /// Takes one spin and gives the index of the won row of the spinner table, or -1 when the
        /// player has no spins left.
        /// </summary>
        public int Spin()
        {
            PlayerData player = m_engine.Player;
            if (player.SpinnerDoublerActivated != 0 && !DoublerRunning())
            {
                player.SpinnerDoublerActivated = 0;
            }
            if (player.Spins <= 0)
            {
                return -1;
            }
            player.Spins--;
            return m_random.Next(m_engine.Economy.Spinner.Count);
        }

        private bool DoublerRunning()
        {
            long activated = m_engine.Player.SpinnerDoublerActivated;
            return activated != 0 && activated + m_engine.Economy.GameConfiguration.DoublerDuration > m_engine.EpochSeconds;
        }
    }
}
