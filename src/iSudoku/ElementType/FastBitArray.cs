/*
 * A small set of candidate numbers kept in the bits of one uint, bit i standing for candidate i + 1.
 * It is a struct, so an assignment is a copy: every cell can start from one shared instance, and
 * hint mode, undo steps and cancel keep their own copies. Get answers false for an index past
 * Length, up to 31.
 */
namespace Syrobex.iSudoku.ElementType
{
    using System;
    using System.Collections.Generic;

    public struct FastBitArray
    {
        private uint _bits;
        private int _length;

        public FastBitArray(int length)
        {
            _bits = 0;
            _length = length;
        }

        public int Length
        {
            get { return _length; }
        }

        public int CountSet
        {
            get
            {
                int count = 0;
                for (uint bits = _bits; bits != 0; bits &= bits - 1)
                    ++count;
                return count;
            }
        }

        public bool this[int index]
        {
            get { return Get(index); }
            set { Set(index, value); }
        }

        public bool Get(int index)
        {
            if (index < 0 || index >= _length)
                return false;
            return (_bits & (1u << index)) != 0;
        }

        public void Set(int index, bool value)
        {
            if (index < 0 || index >= _length)
                throw new ArgumentOutOfRangeException("index");
            if (value)
                _bits |= 1u << index;
            else
                _bits &= ~(1u << index);
        }

        public void SetAll(bool value)
        {
            _bits = value ? (_length >= 32 ? uint.MaxValue : (1u << _length) - 1) : 0;
        }

        /// <summary>
        /// The candidates that are set, as the numbers 1 to Length, smallest first.
        /// </summary>
        public int[] GetSetBits()
        {
            List<int> numbers = new List<int>();
            for (int i = 0; i < _length; ++i)
            {
                if (Get(i))
                    numbers.Add(i + 1);
            }
            return numbers.ToArray();
        }

        public static implicit operator bool(FastBitArray array)
        {
            return array._bits != 0;
        }

        public static bool operator ==(FastBitArray a, FastBitArray b)
        {
            return a._bits == b._bits && a._length == b._length;
        }

        public static bool operator !=(FastBitArray a, FastBitArray b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is FastBitArray && this == (FastBitArray)obj;
        }

        public override int GetHashCode()
        {
            return (int)_bits ^ (_length << 24);
        }
    }
}
