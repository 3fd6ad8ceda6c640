using System.Collections.Generic;

namespace BT.GameShared
{
    /// <summary>
    /// The result of replaying a list of operations.
    /// </summary>
    public class PostOperationResponse
    {
        public long epochMilliseconds;
        public string info;
        public long lastId;
        public List<string> operationInfo;
        public PlayerData playerData;
        public List<StealTarget> stealTargets;
        public bool success;
    }
}
