/*
 * Growable buffers of ints, doubles and bytes start at 32 slots and double when full, and
 * CachedArray pairs a double array with a marker for the index it was last filled for. Add appends
 * at _num, so GetArray returns the whole backing array, which is usually longer than GetSize;
 * readers must use only the first GetSize entries. The static CopyOf helpers cut or zero-pad an
 * array to an exact length. CpxCallbackContext uses them to trim each constraint's index and value
 * arrays to its nonzero count.
 */
using System;
using System.Linq;

namespace ILOG.SELVATO
{
	class IntArray
	{

    internal IntArray()
    {
        _array = new int[32];
    }

    internal void Add(int i)
    {
        // When the buffer is full it doubles before storing. For example, the 33rd Add grows 32
        // slots to 64 and copies the first 32 values across.
        if (_num >= _array.Length)
        {
            int[] newarr = new int[2 * _array.Length];
            Array.Copy(_array, 0, newarr, 0, _num);
            _array = newarr;
        }
        _array[_num++] = i;
    }

		internal Int32[] GetArray()
		{
			return _array;
		}

		internal Int32 GetSize()
		{
			return _num;
		}
		/// <summary>
		/// Returns null for null input. Otherwise it returns a new array of exactly size entries,
		/// cut short or padded with zeros; for example, {4,5,6} with size 2 gives {4,5}.
		/// </summary>
		internal static Int32[] CopyOf(Int32[] original, Int32 size)
		{
			Int32[] copy = null;
			if(original == null)
			{
				return copy;
			}
			copy = new Int32[size];
			Array.Copy(original, copy, Math.Min(original.Length, size));
			return copy;
		}

        internal static string ToString(int[] array)
        {
            return string.Format("[{0}]", string.Join(", ", array.Select(x => x.ToString()).ToArray()));
        }

        internal int[] _array;
        internal int _num = 0;
	}

	class DoubleArray
	{

    internal DoubleArray()
    {
        _array = new double[32];
    }

		internal void Add(Double i)
		{
			if ( _num >= _array.Length )
			{
				Double[] newarr = new Double[2*_array.Length];
				Array.Copy(_array, 0, newarr, 0, _num);
				_array = newarr;
			}
			_array[_num++] = i;
		}

		internal Double[] GetArray()
		{
			return _array;
		}

		internal Int32 GetSize()
		{
			return _num;
		}

		internal static Double[] CopyOf(Double[] original, Int32 size)
		{
			Double[] copy = null;
			if(original == null)
			{
				return copy;
			}
			copy = new Double[size];
			Array.Copy(original, copy, Math.Min(original.Length, size));
			return copy;
		}

        internal static string ToString(double[] array)
        {
            return string.Format("[{0}]", string.Join(", ", array.Select(x => x.ToString()).ToArray()));
        }

        internal Double[] _array;
        internal Int32 _num = 0;
	}

	class ByteArray
	{

    internal ByteArray()
    {
        _array = new byte[32];
    }

    internal void Add(byte i)
    {
        if (_num >= _array.Length)
        {
            byte[] newarr = new byte[2 * _array.Length];
            Array.Copy(_array, 0, newarr, 0, _num);
            _array = newarr;
        }
        _array[_num++] = i;
    }

		internal Byte[] GetArray()
		{
			return _array;
		}

		internal Int32 GetSize()
		{
			return _num;
		}

        internal Byte[] _array;
        internal Int32 _num = 0;
	}

	class CachedArray
	{

    internal CachedArray()
    {
        _array = new double[32];
    }

		internal void Resize(Int32 newsize)
		{
			// Growing allocates a fresh array without copying, so the old contents are lost and
			// the cache is marked invalid. A smaller request keeps the existing, larger array.
			if ( newsize > _array.Length )
			{
				Double[] newarr = new Double[newsize];
				_array    = newarr;
				_valid    = false;
				_which = -1;
			}
		}

		internal Double[] GetArray()
		{
			return _array;
		}

		internal Int32 GetSize(Int32 i)
		{
			return _array.Length;
		}

		/// <summary>
		/// True only when Validate was last called with this same index and neither Invalidate nor
		/// a growing Resize came after it.
		/// </summary>
		internal Boolean IsValid(Int32 i)
		{
			return (_valid && _which == i);
		}

		internal void Validate(Int32 i)
		{
			_valid = true;
			_which = i;
		}

		internal void Invalidate()
		{
			_valid = false;
			_which = -1;
		}

    internal Double[] _array;
    internal Boolean _valid = false;
    internal Int32 _which = -1;
	}
}
