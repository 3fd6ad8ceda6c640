/*
 * Records a business purchase as a news item by storing the market area code and the business's
 * order, so the purchased business can be looked up again later; the second constructor restores a
 * stored item.
 */
using SYRIVO.GameShared;

public class BusinessPurchaseNews : NewsTemplate<BusinessPurchaseNews.Details> {
	public class Details {
		public int areaCode;
		public int business;
	}

	public BusinessPurchaseNews(BusinessData bd) {
		m_details = new Details();
		m_details.areaCode = bd.MarketCode;
		m_details.business = Economy.Model.GetBusiness(bd).Order;
	}
	public BusinessPurchaseNews(NewsItemData item) : base(item) { }

	public override string Description {
		get {
			Area area = Economy.Model.GetAreaWithCode(m_details.areaCode);
			// The stored order is used as an index into the area's Businesses list, and the buyer
			// name comes from the news item.
			return m_item.from+" purchased <b>" + area.Businesses[m_details.business].Name + "</b> in <b>"+area.Name + "</b>";
		}
	}
}
