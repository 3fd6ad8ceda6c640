/*
 * A business table row, tied to its area by AreaCode.
 */
using BT.GameShared;

namespace SYRIVO.GameShared
{
    public class Business : BaseRow
    {
        public int Id;
        public int AreaCode;
        public int Order;
        public string Name;
    }
}
