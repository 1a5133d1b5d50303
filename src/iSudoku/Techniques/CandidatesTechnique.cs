/*
 * Shared base for techniques that work on per-cell candidate bit sets, held in one flat array
 * indexed row by row with PuzzleState.PuzzleSize cells per row. Derived techniques implement
 * Execute. The static helpers copy one row, column or box of that array into a buffer the size of
 * one unit, and write the buffer back to the same cells. They also test which digit bits are set,
 * turn a position within a unit into a cell index, and read the single remaining candidate of a
 * cell.
 */
using System;
using Syrobex.iSudoku.ElementType;

namespace Syrobex.iSudoku.Techniques
{
	public abstract class CandidatesTechnique : TechniqueBase
	{
		public abstract bool Execute(PuzzleState state, FastBitArray[] possibleCandidates,
			ref int numberOfChanges, SudokuMessage message, bool doElimination);
		/// <summary>
		/// Returns true only when every position holds the same value, so the order of the values
		/// matters.
		/// </summary>
		public static bool CompareValues(int[] values1, int[] values2)
		{
			if (values1.Length != values2.Length) // Values don't have same lengths - they can't be the same
				return false;

			for (int jj = 0; jj < values1.Length; ++jj)
			{
				if (values1[jj] != values2[jj])
					return false;
			}

			return true;
		}

		public static void GetRowPossibleNumbers(PuzzleState state, FastBitArray[] possibleCandidates,
			int row, FastBitArray[] target)
		{
			// Row cells are contiguous, and the buffer's length sets how many are copied: with
			// size 9, row 2 fills target from cells 18 to 26.
			int index = state.PuzzleSize * row;
			for (int jj = 0; jj < target.Length; ++jj)
			{
				target[jj] = possibleCandidates[jj + index];
			}
		}

		public static void PutRowPossibleNumbers(PuzzleState state, FastBitArray[] possibleCandidates,
			int row, FastBitArray[] source)
		{
			int index = state.PuzzleSize * row;
			for (int jj = 0; jj < source.Length; ++jj)
			{
				possibleCandidates[jj + index] = source[jj];
			}
		}

		public static void GetColumnPossibleNumbers(PuzzleState state, FastBitArray[] possibleCandidates,
			int column, FastBitArray[] target)
		{
			// Column cells lie PuzzleSize apart: with size 9, column 3 reads cells 3, 12, 21 and
			// so on.
			int index = column;
			for (int jj = 0; jj < target.Length; ++jj)
			{
				target[jj] = possibleCandidates[index];
				index += state.PuzzleSize;
			}
		}

		public static void PutColumnPossibleNumbers(PuzzleState state, FastBitArray[] possibleCandidates,
			int column, FastBitArray[] source)
		{
			int index = column;
			for (int jj = 0; jj < source.Length; ++jj)
			{
				possibleCandidates[index] = source[jj];
				index += state.PuzzleSize;
			}

		}

		public static void GetBoxPossibleNumbers(PuzzleState state, FastBitArray[] possibleCandidates,
			int box, FastBitArray[] target)
		{
			for (int jj = 0; jj < target.Length; ++jj)
			{
				// Box cells are not contiguous, so PuzzleState.boxIndex maps the box number and
				// the position within the box to a cell index.
				target[jj] = possibleCandidates[PuzzleState.boxIndex[box, jj]];
			}
		}

		public static void PutBoxPossibleNumbers(PuzzleState state, FastBitArray[] possibleCandidates,
			int box, FastBitArray[] source)
		{
			for (int jj = 0; jj < source.Length; ++jj)
			{
				possibleCandidates[PuzzleState.boxIndex[box, jj]] = source[jj];
			}
		}

        /// <summary>
        /// True when every listed bit is set; an empty list yields true.
        /// </summary>
        public static bool AllAreSet(int[] numbers, FastBitArray testArray)
        {
            for (int jj = 0; jj < numbers.Length; ++jj)
            {
                if (!testArray.Get(numbers[jj]))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// True as soon as one listed bit is set; an empty list yields false.
        /// </summary>
        public static bool AnyAreSet(int[] numbers, FastBitArray testArray)
        {
            for (int jj = 0; jj < numbers.Length; ++jj)
            {
                if (testArray.Get(numbers[jj]))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Counts the listed bits that are set and returns true once the count reaches noLessThan.
        /// For example, numbers {1,4,7} with bits 1 and 7 set give true for noLessThan 2 and false
        /// for 3. With no matches it returns false, even when noLessThan is 0 or less.
        /// </summary>
        public static bool AreSet(int[] numbers, FastBitArray testArray, int noLessThan)
        {
            int matches = 0;
            for (int jj = 0; jj < numbers.Length; ++jj)
            {
                if (testArray.Get(numbers[jj]))
                {
                    if (++matches >= noLessThan)
                        return true;
                }
            }
            return false;
        }

		public static bool IsSoleCandidateFound(FastBitArray possibleCandidates)
		{
			// Tests the bit array itself as a condition first, then requires exactly one set bit.
			return (possibleCandidates && (possibleCandidates.CountSet == 1));
		}

        public static uint GetAbsolutePosition(FastBitArray[] possibleCandidates,
            uint relativePosition, PuzzleUnit puzzleUnit, int unitNumber)
        {
            uint absolutePosition = 0;
            switch (puzzleUnit)
            {
                // Here possibleCandidates.Length stands for the puzzle size, so callers pass the
                // array of a single unit: with 9 entries, row 2 and relative position 4 give cell
                // 22.
                case PuzzleUnit.Row:
                    // Absolute position is row number, relativePosition is column
                    // puzzle size is the number of relative positions ber row
                    // The first cell in the unit will be puzzleSize * unitNumber
                    absolutePosition = (uint)(possibleCandidates.Length * unitNumber) + relativePosition;
                    break;
                // With 9 entries, column 3 and relative position 5 give 9*5+3 = 48.
                case PuzzleUnit.Column:
                    // Absolute position is column number, relativePosition is row number
                    // puzzle size is the number of relative positions ber column
                    // The first cell in the unit will be in position unitNumber. All others
                    // will be relativePosition * puzzleSize beyond that
                    absolutePosition = (uint)possibleCandidates.Length * relativePosition + (uint)unitNumber;
                    break;
                case PuzzleUnit.Box:
                    // Get the box position
                    absolutePosition = PuzzleState.boxIndex[unitNumber, relativePosition];
                    break;
                // Any other unit leaves the result at 0, which is the same value as the first
                // cell.
                default:
                    break;
            }
            
            return absolutePosition;  

        }

        /// <summary>
        /// Candidates are stored zero-based but returned as digits, so a sole set bit 4 yields 5.
        /// Any count other than one throws before the scan starts.
        /// </summary>
        public static uint GetSoleCandidate(FastBitArray possibleCandidates)
        {
            if (possibleCandidates.CountSet != 1)
                throw new ArgumentOutOfRangeException("GetSoleCandidates");
            for (int jj = 0; jj < possibleCandidates.Length; ++jj)
            {
                if (possibleCandidates.Get(jj))
                    return (uint)(jj + 1);
            }
            // Reached only if no bit within Length is set even though CountSet is 1.
            throw new ArgumentOutOfRangeException("GetSoleCandidates");
        }
	}
}
