/*
 * Engine ties one player's data to the tables and owns the SpinnerLogic that changes that data.
 * The handler interfaces are empty, and the constructor only receives them.
 */
namespace BT.GameShared
{
    public interface IEventHandler
    {
    }

    public interface IAnalyticsHandler
    {
    }

    public interface IServerDataHandler
    {
    }

    public class DummyEventHandler : IEventHandler
    {
    }

    public class DummyAnalyticsHandler : IAnalyticsHandler
    {
    }

    public class DummyServerDataHandler : IServerDataHandler
    {
    }

    /// <summary>
    /// Applies the game's rules to one player.
    /// </summary>
    public class Engine
    {
        public PlayerData Player;
        public EconomyData Economy;
        public SpinnerLogic Spinner;

        public Engine(EconomyData data, PlayerData player, IEventHandler eventHandler, IAnalyticsHandler analyticsHandler, IServerDataHandler serverDataHandler)
        {
            Economy = data;
            Player = player;
            // Spinner gets this Engine and reads Player and Economy through it, so both must be
            // set first.
            Spinner = new SpinnerLogic(this);
        }

        public long EpochSeconds
        {
            // Whole seconds since the Unix epoch, rounded down.
            get { return TimeUtility.EpochMilliSeconds() / 1000; }
        }
    }
}
