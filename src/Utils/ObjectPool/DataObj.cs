using System;

namespace PELDEBEX.Utils.ObjectPool
{
    /// <summary>
    /// A chunk of file data sent over remoting: a buffer and how many of its bytes are used.
    /// </summary>
    [Serializable]
    public class DataObj
    {
        public DataObj()
        {
            Data = new byte[0];
        }

        public DataObj(int capacity)
        {
            Data = new byte[capacity];
        }

        public DataObj(byte[] data, int size)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            if (size < 0 || size > data.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(size));
            }

            Data = data;
            Size = size;
        }

        public byte[] Data { get; set; }

        /// <summary>Number of bytes of <see cref="Data"/> in use.</summary>
        public int Size { get; set; }
    }
}
