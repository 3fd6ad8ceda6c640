/*
 * Wraps BigInteger so that amounts such as cash can grow past the range of long while still
 * reading like numbers. A long converts implicitly, and arithmetic and comparisons act on the
 * wrapped value. A default BigInt holds zero.
 */
using System.Numerics;
using Newtonsoft.Json;

namespace BT.GameShared
{
    /// <summary>
    /// An integer amount of any size, such as cash.
    /// </summary>
    public struct BigInt
    {
        /// <summary>
        /// The attribute makes Json.NET read and write this private field, under the name "value".
        /// </summary>
        [JsonProperty("value")]
        private BigInteger m_value;

        public BigInt(long value)
        {
            m_value = value;
        }

        /// <summary>
        /// Private, so the results of + and - are wrapped directly without passing through long.
        /// </summary>
        private BigInt(BigInteger value)
        {
            m_value = value;
        }

        public static implicit operator BigInt(long value)
        {
            return new BigInt(value);
        }

        public static BigInt operator +(BigInt a, BigInt b) { return new BigInt(a.m_value + b.m_value); }
        public static BigInt operator -(BigInt a, BigInt b) { return new BigInt(a.m_value - b.m_value); }
        public static bool operator <(BigInt a, BigInt b) { return a.m_value < b.m_value; }
        public static bool operator >(BigInt a, BigInt b) { return a.m_value > b.m_value; }
        public static bool operator <=(BigInt a, BigInt b) { return a.m_value <= b.m_value; }
        public static bool operator >=(BigInt a, BigInt b) { return a.m_value >= b.m_value; }
        public static bool operator ==(BigInt a, BigInt b) { return a.m_value == b.m_value; }
        public static bool operator !=(BigInt a, BigInt b) { return a.m_value != b.m_value; }

        /// <summary>
        /// Equal only to a boxed BigInt with the same value; a boxed long with the same number is
        /// not equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is BigInt && ((BigInt)obj).m_value == m_value;
        }

        public override int GetHashCode()
        {
            return m_value.GetHashCode();
        }

        public override string ToString()
        {
            return m_value.ToString();
        }
    }
}
