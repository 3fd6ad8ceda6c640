namespace BT.GameShared
{
    /// <summary>
    /// One recorded player action, replayed by OperationPlayback by its type
    /// ("Spin", "PurchaseDoublerWithCash", "PurchaseDoublerWithHardCurrency").
    /// </summary>
    public class Operation
    {
        public long id;
        public string type;
    }
}
