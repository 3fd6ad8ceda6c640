namespace SYRIVO.GameShared
{
    /// <summary>
    /// A business a player owns in an area (market).
    /// </summary>
    public class BusinessData
    {
        public int MarketCode;
        public int BusinessId;
        public int Level;
    }
}
