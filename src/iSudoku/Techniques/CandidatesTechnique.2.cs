using System;
using Syrobex.iSuDoKu.ElementType;

namespace Syrobex.iSuDoKu.Techniques
{
    /// <summary>
    /// base class used by techniques that act upon candidate numbers
    /// </summary>
    public abstract class CandidatesTechnique : TechniqueBase
    {
        /// <summary>
        /// The Execute Method Houses the technique to be used in simplifying a puzzle
        /// </summary>
        /// <param name="state">the current state of the puzzle</param>
        /// <param name="possibleCandidates">the cadidate collection</param>
        /// <param name="numberOfChanges">the number of changes implemented by the technique</param>
        /// <param name="doElimination">bool that specifies whether or not the candidate collection
        /// (possibleCandidates) should be actioned</param>
        /// <returns>true if the execution of the technique resulted in a candidate candidate collection
        /// change else fause</returns>
        public abstract bool Execute(PuzzleState state, FastBitArray[] possibleCandidates,
                                            ref int numberOfChanges, SuDoKuMessage message, bool doElimination);

        /// <summary>
        /// a method to determine if two array of integer have the same values in the same 
        /// order
        /// </summary>
        /// <param name="values1">array 1</param>
        /// <param name="values2">array 2</param>
        /// <returns></returns>
        public static bool CompareValues(int[] values1, int[] values2)
        {
            // A null array on either side throws instead of returning false.
            if (values1.Length != values2.Length)
                return false;

            for (int i = 0; i < values1.Length; i++)
            {
                if (values1[i] != values2[i])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// gets the all the possibe numbers in the specified row from the candidates collection and
        /// loads them into the passed in target
        /// </summary>
        /// <param name="state">the state of the puzzle</param>
        /// <param name="possibleCandidates">the candidate collection</param>
        /// <param name="row">the row within the puzzle</param>
        /// <param name="target">the target container to load with the values</param>
        public static void GetRowPossibleNumbers(PuzzleState state, FastBitArray[] possibleCandidates,
            int row, FastBitArray[] target)
        {
            // Row-major layout: a row starts at PuzzleSize * row. For example, row 2 of a 9-wide
            // puzzle starts at index 18.
            int offset = state.PuzzleSize * row;
            // target.Length decides how many cells are copied, so the target array must be
            // PuzzleSize long to copy exactly one row.
            for (int i = 0; i < target.Length; i++)
                target[i] = possibleCandidates[i + offset];
        }

        /// <summary>
        /// puts the supplied container (source) data back into the row that is determined by
        /// by puzzle size and the row parameters
        /// </summary>
        /// <param name="state">the puzzle state</param>
        /// <param name="possibleCandidates">the candidate collectipon</param>
        /// <param name="row">the row of the puzzle</param>
        /// <param name="source">the container see description</param>
        public static void PutRowPossibleNumbers(PuzzleState state, FastBitArray[] possibleCandidates,
            int row, FastBitArray[] source)
        {
            int offset = state.PuzzleSize * row;
            for (int i = 0; i < source.Length; i++)
                possibleCandidates[i + offset] = source[i];
        }

        /// <summary>
        /// for the specified column get the candidates that are relevant to cells in the supplied column
        /// and insert then in the supplied container
        /// </summary>
        /// <param name="state">the state of the puzzle</param>
        /// <param name="possibleCandidates">the candidate collection</param>
        /// <param name="column">the column of the puzzle</param>
        /// <param name="target">the target container where candidates will be inserted into</param>
        public static void GetColumnPossibleNumbers(PuzzleState state, FastBitArray[] possibleCandidates,
            int column, FastBitArray[] target)
        {
            // A column steps down by PuzzleSize each time. For example, column 3 in a 9-wide
            // puzzle visits 3, 12, 21 and so on.
            int offset = column;
            for (int i = 0; i < target.Length; i++)
            {
                target[i] = possibleCandidates[offset];
                offset += state.PuzzleSize;
            }
        }

        /// <summary>
        /// puts the supplied container (source) data back into the column that is determined by
        /// by puzzle size and the column parameters
        /// </summary>
        /// <param name="state">the puzzle state</param>
        /// <param name="possibleCandidates">the candidate collectipon</param>
        /// <param name="column">the column of the puzzle</param>
        /// <param name="source">the container see description</param>
        public static void PutColumnPossibleNumbers(PuzzleState state, FastBitArray[] possibleCandidates,
            int column, FastBitArray[] source)
        {
            int offset = column;
            for (int i = 0; i < source.Length; i++)
            {
                possibleCandidates[offset] = source[i];
                offset += state.PuzzleSize;
            }
        }

        /// <summary>
        /// for the specified box get the candidates that are relevant to cells in the supplied box
        /// and insert then in the supplied container
        /// </summary>
        /// <param name="state">the state of the puzzle</param>
        /// <param name="possibleCandidates">the candidate collection</param>
        /// <param name="box">the box of the puzzle</param>
        /// <param name="target">the target container where candidates will be inserted into</param>
        public static void GetBoxPossibleNumbers(PuzzleState state, FastBitArray[] possibleCandidates,
            int box, FastBitArray[] target)
        {
            for (int i = 0; i < target.Length; i++)
            {
                // The box-to-cell mapping comes from the static PuzzleState.boxIndex table,
                // indexed by box number and then position within the box.
                target[i] = possibleCandidates[PuzzleState.boxIndex[box, i]];
            }
        }

        /// <summary>
        /// puts the supplied container (source) data back into the box that is determined by
        /// by puzzle size and the column parameters
        /// </summary>
        /// <param name="state">the puzzle state</param>
        /// <param name="possibleCandidates">the candidate collectipon</param>
        /// <param name="box">the box of the puzzle</param>
        /// <param name="source">the container see description</param>
        public static void PutBoxPossibleNumbers(PuzzleState state, FastBitArray[] possibleCandidates,
            int box, FastBitArray[] source)
        {
            for (int i = 0; i < source.Length; i++)
            {
                possibleCandidates[PuzzleState.boxIndex[box, i]] = source[i];
            }
        }
        /// <summary>
        /// determines if a set of numbers is contained with in a test bit array
        /// </summary>
        /// <param name="numbers">the set of numbers to test for</param>
        /// <param name="testArray">the test array containing bits</param>
        /// <returns>true if all numbers are set in the test array else false</returns>
        public static bool AllAreSet(int[] numbers, FastBitArray testArray)
        {
            for (int i = 0; i < numbers.Length; i++)
            {
                // The numbers are used directly as bit indices here. GetSoleCandidate, by
                // contrast, treats bit i as the candidate i+1.
                if (testArray.Get(numbers[i]) == false)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// determines if any numbers in "numbers" is contained with in a test bit array
        /// </summary>
        /// <param name="numbers">the set of numbers to test for</param>
        /// <param name="testArray">the test array containing bits</param>
        /// <returns>true if any of the numbers is found set in the test array else false</returns>
        public static bool AnyAreSet(int[] numbers, FastBitArray testArray)
        {
            for (int i = 0; i < numbers.Length; i++)
            {
                if (testArray.Get(numbers[i]))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// determines if no less than a specified number of numbers exist in a testArray
        /// </summary>
        /// <param name="numbers">the numbers set to test for</param>
        /// <param name="testArray">the test array to test</param>
        /// <param name="noLessThan">on the test of noLessThan numbers found in testArray from the numbers array
        /// return immediately</param>
        /// <returns>true if the noLessThan number of members of the numbers set are found the testArray else false</returns>
        public static bool AreSet(int[] numbers, FastBitArray testArray, int noLessThan)
        {
            int foundCount = 0;
            for (int i = 0; i < numbers.Length; i++)
            {
                if (testArray.Get(numbers[i]))
                {
                    foundCount++;
                    // This returns as soon as the threshold is reached. If noLessThan is 0 or
                    // less, it still needs one match before it returns true.
                    if (foundCount >= noLessThan)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// determine if a sole canidate has been left in the container
        /// </summary>
        /// <param name="possibleCandidates">the container to test</param>
        /// <returns>true if sole candidate found else false</returns>
        public static bool IsSoleCandidateFound(FastBitArray possibleCandidates)
        {
            // The && relies on FastBitArray supplying a true/false operator for the null or empty
            // test, which runs before CountSet is read.
            return (possibleCandidates && possibleCandidates.CountSet == 1) ? true : false;
        }

        /// <summary>
        /// given a relative position found within a replated unit (row, column or block) 
        /// get the absolute position of that cell in the 81 array of cells in the puzzle
        /// </summary>
        /// <param name="possibleCandidates">the candidates collection</param>
        /// <param name="relativePosition">the relative position within the row, column or block</param>
        /// <param name="puzzleUnit">the puzzle unit type e.g. Row, Column or Block</param>
        /// <param name="unitNumber">the unit number e.g. or 0 to 8 for a row, column or block</param>
        /// <returns>the absolute position in the 9 x 9 matrix</returns>
        public static uint GetAbsolutePosition(FastBitArray[] possibleCandidates, uint relativePosition,
            PuzzleUnit puzzleUnit, int unitNumber)
        {
            uint absPos = 0;
            switch (puzzleUnit)
            {
                case PuzzleUnit.Row:
                    // The row length is taken from possibleCandidates.Length, so the caller must
                    // pass an array exactly one unit long, not all 81 cells. For example, length
                    // 9, row 2, relative position 4 gives 22.
                    absPos = (uint)possibleCandidates.Length * (uint)unitNumber + relativePosition;
                    break;
                case PuzzleUnit.Column:
                    absPos = (uint)possibleCandidates.Length * relativePosition + (uint)unitNumber;
                    break;
                case PuzzleUnit.Box:
                    // For any other puzzleUnit, the result stays 0.
                    absPos = PuzzleState.boxIndex[unitNumber, relativePosition];
                    break;
            }
            return absPos;
        }

        /// <summary>
        /// determines the sole candidate in the passed in container - values are: 1 to n
        /// where n = width of the box of cells e.g. 3 in a standard puzzle
        /// </summary>
        /// <param name="possibleCandidates">the container to test</param>
        /// <returns>the sole candidate number</returns>
        public static uint GetSoleCandidate(FastBitArray possibleCandidates)
        {
            // The method requires exactly one bit to be set, otherwise it throws. The value
            // returned is 1-based: bit 0 gives 1.
            if (possibleCandidates.CountSet != 1)
                throw new ArgumentOutOfRangeException("GetSoleCandidates");

            for (int i = 0; i < possibleCandidates.Length; i++)
            {
                if (possibleCandidates.Get(i) == true)
                    return (uint)i + 1;
            }
            throw new ArgumentOutOfRangeException("GetSoleCandidates");
        }
    }
}
