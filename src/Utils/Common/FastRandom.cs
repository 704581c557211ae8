/*
 * Xorshift128 generator whose four-word state is advanced by NextUInt; Next and NextBytes both
 * draw from it, so they share one sequence, and every call changes that state without locking.
 */
using System;

namespace PELDEBEX.Utils.Common
{
    /// <summary>
    /// A fast, non-cryptographic random generator (xorshift128) for filler data.
    /// </summary>
    public class FastRandom
    {
        private uint _x;
        private uint _y;
        private uint _z;
        private uint _w;

        public FastRandom() : this(Environment.TickCount ^ Guid.NewGuid().GetHashCode())
        {
        }

        public FastRandom(int seed)
        {
            // Only the first word takes the seed; the other three always start fixed, so equal
            // seeds repeat the same sequence.
            _x = (uint)seed;
            _y = 842502087;
            _z = 3579807591;
            _w = 273326509;
        }

        public void NextBytes(byte[] buffer)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException(nameof(buffer));
            }

            int i = 0;
            while (i < buffer.Length)
            {
                uint value = NextUInt();
                for (int shift = 0; shift < 32 && i < buffer.Length; shift += 8)
                {
                    // Bytes are taken low-order first; a 6-byte buffer uses one whole value and
                    // the two low bytes of the next, and the rest of that value is discarded.
                    buffer[i++] = (byte)(value >> shift);
                }
            }
        }

        public int Next()
        {
            // Clearing the top bit gives 0 to int.MaxValue, never a negative number.
            return (int)(NextUInt() & 0x7FFFFFFF);
        }

        private uint NextUInt()
        {
            uint t = _x ^ (_x << 11);
            _x = _y;
            _y = _z;
            _z = _w;
            _w = _w ^ (_w >> 19) ^ t ^ (t >> 8);
            return _w;
        }
    }
}
