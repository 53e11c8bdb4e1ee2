// Stand-in for the LLRP toolkit's data types (bit array and field arrays), written from the callers in this project.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Org.LLRP.LTK.LLRPV1.DataType
{
    /// <summary>
    /// A bit array that starts empty and grows as bits are appended; the constructor's argument is only a capacity.
    /// Growing the length appends false bits.
    /// </summary>
    public class AutoGrowingBitArray
    {
        private BitArray bits;
        private int length;

        public AutoGrowingBitArray(int capacity)
        {
            bits = new BitArray(Math.Max(capacity, 8));
        }

        public int Length
        {
            get { return length; }
            set
            {
                if (value > bits.Length)
                {
                    BitArray grown = new BitArray(Math.Max(value, bits.Length * 2));
                    for (int i = 0; i < length; i++) grown[i] = bits[i];
                    bits = grown;
                }
                for (int i = value; i < length; i++) bits[i] = false;
                length = value;
            }
        }

        public bool this[int index]
        {
            get
            {
                if (index < 0 || index >= length) throw new ArgumentOutOfRangeException(nameof(index));
                return bits[index];
            }
            set
            {
                if (index < 0 || index >= length) throw new ArgumentOutOfRangeException(nameof(index));
                bits[index] = value;
            }
        }

        /// <summary>Copies the bits (Length of them) into a bool[] starting at index.</summary>
        public void CopyTo(Array array, int index)
        {
            bool[] target = (bool[])array;
            for (int i = 0; i < length; i++) target[index + i] = bits[i];
        }
    }

    /// <summary>u8v: bytes, encoded 8 bits each after a 16-bit count the caller writes.</summary>
    public class ByteArray : List<byte> { }

    /// <summary>u16v: 16-bit words.</summary>
    public class UInt16Array : List<ushort> { }

    /// <summary>s16v: signed 16-bit words.</summary>
    public class Int16Array : List<short> { }

    /// <summary>u32v: 32-bit words.</summary>
    public class UInt32Array : List<uint> { }

    /// <summary>An ordered list of parameters (the choice lists of a message or parameter).</summary>
    public class ParamArrayList
    {
        private readonly List<IParameter> items = new List<IParameter>();

        public void Add(IParameter param) { items.Add(param); }

        public int Count { get { return items.Count; } }

        public IParameter this[int index] { get { return items[index]; } }
    }

    /// <summary>The custom parameters held by a message or parameter, in order.</summary>
    public class CustomParameterArrayList
    {
        private readonly List<ICustom_Parameter> items = new List<ICustom_Parameter>();

        public void Add(ICustom_Parameter param) { items.Add(param); }

        public int Length { get { return items.Count; } }

        public ICustom_Parameter this[int index] { get { return items[index]; } }
    }
}
