/*
 * The tables GameData loads and hands to Engine and EconomyModel; each Area also links to its own
 * Businesses list.
 */
using System.Collections.Generic;
using SYRIVO.GameShared;

namespace BT.GameShared
{
    /// <summary>
    /// The game's tables.
    /// </summary>
    public class EconomyData
    {
        public GameConfigurationRow GameConfiguration;
        public List<SpinnerDataRow> Spinner;
        public List<Area> Areas;
        public List<Business> Businesses;
    }
}
