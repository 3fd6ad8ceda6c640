namespace BT.GameShared
{
    /// <summary>
    /// Base of every row type read by DataTable.
    /// </summary>
    public abstract class BaseRow
    {
    }
}
