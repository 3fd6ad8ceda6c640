using BT.GameShared;

namespace Simulator
{
    /// <summary>
    /// A simulated player.
    /// </summary>
    public class SimPlayer
    {
        public PlayerData Player;
    }
}
