namespace SYRIVO.GameShared
{
    /// <summary>
    /// A news item as received: who it is from and its details as JSON.
    /// </summary>
    public class NewsItemData
    {
        public string from;
        public string details;
    }
}
