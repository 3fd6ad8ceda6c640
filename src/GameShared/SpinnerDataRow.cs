namespace BT.GameShared
{
    /// <summary>
    /// One sector of the wheel: Sector is "Customer", "Respin" or "Steal".
    /// </summary>
    public class SpinnerDataRow : BaseRow
    {
        public string Sector;
        public float Value;
    }
}
