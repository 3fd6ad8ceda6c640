/*
 * Builds the EconomyData the game reads by loading the area, business, configuration and spinner
 * tables and linking areas to businesses. Load must run before Data is used, as GameProgress does
 * in Awake.
 */
using System.Linq;
using BT.GameShared;
using SYRIVO.GameShared;

/// <summary>
/// The game's tables, loaded from Resources.
/// </summary>
public class GameData
{
    public static readonly GameData Instance = new GameData();

    /// <summary>
    /// Null until Load runs.
    /// </summary>
    public EconomyData Data;

    public void Load()
    {
        var areas = DataTable<Area>.LoadFromFile("Areas").Data;
        var businesses = DataTable<Business>.LoadFromFile("Businesses").Data;
        foreach (Area area in areas)
        {
            // Each area gets its own list, filtered by AreaCode and sorted by Order; a business
            // whose AreaCode matches no area sits in no list but stays in Businesses.
            area.Businesses = businesses.Where(b => b.AreaCode == area.Code).OrderBy(b => b.Order).ToList();
        }

        Data = new EconomyData
        {
            GameConfiguration = DataTable<GameConfigurationRow>.LoadFromFile("GameConfiguration").Data[0],
            Spinner = DataTable<SpinnerDataRow>.LoadFromFile("Spinner").Data,
            Areas = areas,
            Businesses = businesses
        };
    }
}
