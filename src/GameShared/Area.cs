using System.Collections.Generic;
using BT.GameShared;

namespace SYRIVO.GameShared
{
    public class Area : BaseRow
    {
        public int Code;
        public string Name;

        /// <summary>
        /// The area's businesses; the index is the business's Order.
        /// </summary>
        public List<Business> Businesses;
    }
}
