/*
 * Wraps an int element of the puzzle so it can be empty, with zero as the empty marker. Every way
 * of giving it a number recomputes the flag as value != 0: the constructor, the Value setter and
 * the implicit conversion from int. Value throws InvalidOperationException when the element is
 * empty. The comparison operators check the flag first, so empty elements compare equal only with
 * each other.
 */
namespace Syrobex.iSudoku.ElementType {
    using System;

    /// <summary>
    /// A variant type that is implemented as a structure and that corresponds
    /// to elements of a sudoku puzzle that have the int type.
    /// </summary>
    public struct SudokuInt
    {
        private int _i;
        private bool _hasValue;

        /// <summary>
        /// Initializes a new instance of the SudokuInt structure to the
        /// specified value.
        /// </summary>
        /// <param name="i">A value type.</param>
        public SudokuInt(int i)
        {
            _i = i;
            // new SudokuInt(0) is empty, the same as the default struct.
            _hasValue = (i != 0);
        }

        /// <summary>
        /// Gets the value of the current SudokuInt structure if it has
        /// been assigned a valid underlying value..
        /// </summary>
        public int Value {
            get {
                if (!_hasValue) {
                    throw new InvalidOperationException("Element has no value.");
                }
                return _i;
            }

            set {
                _i = value;
                _hasValue = (value != 0);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the current SudokuInt
        /// structure has a valid underlying value of its underlying type.
        /// </summary>
        public bool HasValue {
            get {
                return _hasValue;
            }
        }

        /// <summary>
        /// Bypasses the has-value check and hands back the raw int, which is 0 for an empty
        /// element.
        /// </summary>
        public static explicit operator int(SudokuInt value) {
            return value._i;
        }

        public static implicit operator SudokuInt(int i) {
            SudokuInt sdk;
            sdk._i = i;
            sdk._hasValue = (i != 0);
            return sdk;
        }

        public static bool operator ==(int i, SudokuInt value) {
            return (value == i);
        }

        public static bool operator ==(SudokuInt value, int i) {
            // An empty element compared with any int, 0 included, gives false.
            return value.HasValue ? (value.Value == i) : false;
        }

        public static bool operator ==(SudokuInt value1, SudokuInt value2) {
            return (
                (!value1.HasValue && !value2.HasValue)
                || (value1.HasValue && value2.HasValue && (value1.Value == value2.Value))
            );
        }

        public static bool operator !=(int i, SudokuInt value) {
            return !(value == i);
        }

        public static bool operator !=(SudokuInt value, int i) {
            // The exact inverse of ==: an empty element differs from every int, so empty != 0 is
            // true.
            return value.HasValue ? (value.Value != i) : true;
        }

        public static bool operator !=(SudokuInt value1, SudokuInt value2) {
            return !(value1 == value2);
        }
    }
}
