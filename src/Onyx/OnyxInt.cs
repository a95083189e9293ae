/*
 * Represents an int that may also be positive infinity. Equality, ordering and addition treat
 * infinity as larger than any int, and any sum that includes it is infinity.
 */
namespace Onyx
{
    /// <summary>
    /// An int that can also be positive infinity, which stays infinity when added to and is above
    /// every int.
    /// </summary>
    public struct OnyxInt
    {
        private int m_value;
        private bool m_infinite;

        /// <summary>
        /// m_value stays 0 here; equality and ordering ignore m_value when a value is infinite.
        /// </summary>
        public static readonly OnyxInt PositiveInfinity = new OnyxInt { m_infinite = true };

        public static implicit operator OnyxInt(int value)
        {
            // Every int converts implicitly, so mixed expressions such as used + 1 work with
            // OnyxInt.
            return new OnyxInt { m_value = value };
        }

        public static bool operator ==(OnyxInt a, OnyxInt b)
        {
            return a.m_infinite == b.m_infinite && (a.m_infinite || a.m_value == b.m_value);
        }

        public static bool operator !=(OnyxInt a, OnyxInt b)
        {
            return !(a == b);
        }

        public static bool operator >(OnyxInt a, OnyxInt b)
        {
            // Infinity is above every finite value but not above itself. For example, Infinity > 5
            // is true and Infinity > Infinity is false.
            return a.m_infinite ? !b.m_infinite : !b.m_infinite && a.m_value > b.m_value;
        }

        public static bool operator <(OnyxInt a, OnyxInt b)
        {
            return b > a;
        }

        public static OnyxInt operator +(OnyxInt a, OnyxInt b)
        {
            return a.m_infinite || b.m_infinite ? PositiveInfinity : a.m_value + b.m_value;
        }

        public override bool Equals(object obj)
        {
            return obj is OnyxInt && this == (OnyxInt)obj;
        }

        public override int GetHashCode()
        {
            // Finite values hash to themselves and infinity hashes to int.MaxValue, so it shares a
            // hash with a finite int.MaxValue, which Equals still tells apart.
            return m_infinite ? int.MaxValue : m_value;
        }

        public override string ToString()
        {
            return m_infinite ? "Infinity" : m_value.ToString();
        }
    }
}
