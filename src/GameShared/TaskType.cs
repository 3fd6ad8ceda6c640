namespace BT.GameShared
{
    /// <summary>
    /// What a task asks the player to do; Get_X_Customers means reaching X customers.
    /// </summary>
    public enum TaskType
    {
        Get_X_Customers
    }
}
