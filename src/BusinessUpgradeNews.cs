/*
 * Records a business upgrade as a news item, storing the area code, the business's order and its
 * level, so the message can be rebuilt from the economy model later.
 */
using SYRIVO.GameShared;

public class BusinessUpgradeNews : NewsTemplate<BusinessUpgradeNews.Details> {
	public class Details {
		public int areaCode;
		public int business;
		public int level;
	}

	public BusinessUpgradeNews(BusinessData bd) {
		// The level is copied when the item is created, so the description shows the level reached
		// by this upgrade even if the business is upgraded again.
		m_details = new Details{ areaCode = bd.MarketCode, business = Economy.Model.GetBusiness(bd).Order, level = bd.Level };
	}
	public BusinessUpgradeNews(NewsItemData item) : base(item) { }

	public override string Description {
		get {
			Area area = Economy.Model.GetAreaWithCode(m_details.areaCode);
			// For example, a level of 3 ends the message with "to level 3".
			return m_item.from+" upgraded <b>" + area.Businesses[m_details.business].Name + "</b> in <b>"+area.Name + "</b> to level " + m_details.level;
		}
	}
}
