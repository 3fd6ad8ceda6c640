using SYRIVO.GameShared;

/// <summary>
/// Base of the news messages: the item and its details decoded from the item's JSON.
/// </summary>
public abstract class NewsTemplate<T>
{
    protected NewsItemData m_item;
    protected T m_details;

    protected NewsTemplate()
    {
        m_item = new NewsItemData();
    }

    protected NewsTemplate(NewsItemData item)
    {
        m_item = item;
        m_details = JsonUtil.Decode<T>(item.details);
    }

    public abstract string Description { get; }
}
