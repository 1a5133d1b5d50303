/*
 * Holds one byte element of the puzzle in which zero stands for an empty cell. The constructor,
 * the Value setter and the implicit conversion from byte all set the has-value flag from value !=
 * 0, so a zero can never be stored as a present value. Reading Value on an empty element throws,
 * and the equality operators check the flag before comparing any bytes.
 */
namespace Syrobex.iSudoku.ElementType {
    using System;

    /// <summary>
    /// A variant type that is implemented as a structure and that corresponds
    /// to elements of a sudoku puzzle that have the byte type.
    /// </summary>
    public struct SudokuByte
    {
        private byte _b;
        private bool _hasValue;

        /// <summary>
        /// Initializes a new instance of the SudokuByte structure to the
        /// specified value.
        /// </summary>
        /// <param name="b">A value type.</param>
        public SudokuByte(byte b)
        {
            _b = b;
            // Zero becomes empty here; default(SudokuByte) is empty as well, since its fields
            // start as 0 and false.
            _hasValue = (b != 0);
        }

        /// <summary>
        /// Gets the value of the current SudokuByte structure if it has
        /// been assigned a valid underlying value..
        /// </summary>
        public byte Value
        {
            get {
                if (!_hasValue) {
                    throw new InvalidOperationException("Element has no value.");
                }
                return _b;
            }

            set {
                _b = value;
                _hasValue = (value != 0);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the current SudokuByte
        /// structure has a valid underlying value of its underlying type.
        /// </summary>
        public bool HasValue {
            get {
                return _hasValue;
            }
        }

        /// <summary>
        /// Unlike Value, this returns the stored byte with no check, so an empty element yields 0
        /// rather than throwing.
        /// </summary>
        public static explicit operator byte(SudokuByte value) {
            return value._b;
        }

        public static implicit operator SudokuByte(byte b) {
            SudokuByte sdk;
            sdk._b = b;
            sdk._hasValue = (b != 0);
            return sdk;
        }

        public static bool operator ==(byte b, SudokuByte value) {
            return (value == b);
        }

        public static bool operator ==(SudokuByte value, byte b) {
            // An empty element is unequal to every byte, 0 included: empty == 0 is false.
            return value.HasValue ? (value.Value == b) : false;
        }

        public static bool operator ==(SudokuByte value1, SudokuByte value2) {
            // Two empty elements are equal; an empty and a filled one never are, whatever bytes
            // they store.
            return (
                (!value1.HasValue && !value2.HasValue)
                || (value1.HasValue && value2.HasValue && (value1.Value == value2.Value))
            );
        }

        public static bool operator !=(byte b, SudokuByte value) {
            return !(value == b);
        }

        public static bool operator !=(SudokuByte value, byte b) {
            return (!value.HasValue || value.Value != b);
        }

        public static bool operator !=(SudokuByte value1, SudokuByte value2) {
            return !(value1 == value2);
        }
    }
}
