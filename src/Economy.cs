using BT.GameShared;
using SYRIVO.GameShared;

/// <summary>
/// The rules engine and model of the current player, set up by GameProgress.
/// </summary>
public static class Economy
{
    public static Engine Engine { get; private set; }
    public static EconomyModel Model { get; private set; }

    public static SpinnerLogic Spinner
    {
        get { return Engine.Spinner; }
    }

    public static void Initialize(EconomyData data, PlayerData player)
    {
        Engine = new Engine(data, player, new DummyEventHandler(), new DummyAnalyticsHandler(), new DummyServerDataHandler());
        Model = new EconomyModel(data);
    }
}
