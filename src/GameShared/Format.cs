/*
 * Formats amounts with comma groups and no decimals under the invariant culture, so the output is
 * the same on every device locale.
 */
using System.Globalization;
using System.Numerics;

namespace BT.GameShared
{
    /// <summary>
    /// Amounts for display, digits grouped by thousands: 1234567 gives "1,234,567".
    /// </summary>
    public static class Format
    {
        public static string Money(BigInt value)
        {
            return BigInteger.Parse(value.ToString()).ToString("N0", CultureInfo.InvariantCulture);
        }

        public static string Customers(long value)
        {
            return value.ToString("N0", CultureInfo.InvariantCulture);
        }
    }
}
