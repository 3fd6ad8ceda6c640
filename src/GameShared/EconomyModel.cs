/*
 * Finds rows in the loaded tables by linear search, giving null when nothing matches.
 */
using BT.GameShared;

namespace SYRIVO.GameShared
{
    /// <summary>
    /// Look-ups in the game's tables.
    /// </summary>
    public class EconomyModel
    {
        private EconomyData m_data;

        public EconomyModel(EconomyData data)
        {
            m_data = data;
        }

        public Business GetBusiness(BusinessData business)
        {
            // A business matches only on both its Id and its area, which BusinessData calls
            // MarketCode.
            return m_data.Businesses.Find(b => b.Id == business.BusinessId && b.AreaCode == business.MarketCode);
        }

        public Area GetAreaWithCode(int code)
        {
            return m_data.Areas.Find(a => a.Code == code);
        }
    }
}
