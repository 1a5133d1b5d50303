/*
 * Formats candidate sets for debug tracing of Sudoku solving steps. The subset and X-wing routines
 * build a multi-line report with a StringBuilder and send it to Trace.WriteLine, while the last
 * method returns one cell's candidates as a string. Every method turns a FastBitArray into numbers
 * through GetSetBits and prints them space-separated. As the X-wing arithmetic shows, the
 * candidate array is indexed by cell in row-major order with width puzzleSize. The methods are
 * static and keep no state between calls.
 */
using System;
using System.Diagnostics;
using System.Text;
using Syrobex.iSudoku.ElementType;

namespace Syrobex.iSudoku.Utilities
{
    internal class TraceHelper
    {
        #region Public static Methods

        /// <summary>
        /// The heading pairs Hidden or Naked with Pair, Triplet or Quad for subset sizes 2 to 4;
        /// any other size adds no word, giving for example "Naked :".
        /// </summary>
        public static void DoTraceSubset(FastBitArray[] possibleCandidates,
                                         int[] combination, int[] foundLocations,
                                         int numLocations, int subsetSize,
                                         bool bHidden)
        {
            int i;
            int j;
            int k;

            var strBuilder = new StringBuilder();
            strBuilder.AppendFormat("{0} ", bHidden ? "Hidden" : "Naked");

            switch (subsetSize)
            {
                case 2:
                    strBuilder.Append("Pair");
                    break;
                case 3:
                    strBuilder.Append("Triplet");
                    break;
                case 4:
                    strBuilder.Append("Quad");
                    break;
            }

            strBuilder.AppendLine(":");

            strBuilder.Append("Locations: ");

            // Only the first numLocations entries of foundLocations are reported here and in the
            // values section, even if the array is longer.
            for (i = 0; i < numLocations; i++)
            {
                strBuilder.AppendFormat("{0} ", foundLocations[i]);
            }

            strBuilder.AppendLine();
            strBuilder.Append("Combinations: ");
            for (i = 0; i < combination.Length; i++)
            {
                // Combination entries are printed one higher, e.g. stored 0 and 3 appear as 1 and
                // 4.
                strBuilder.AppendFormat("{0} ", combination[i] + 1);
            }

            strBuilder.AppendLine();
            strBuilder.Append("Values: ");

            // Appends a bare line feed, whereas AppendLine uses Environment.NewLine.
            strBuilder.Append("\n");
            for (j = 0; j < numLocations; j++)
            {
                strBuilder.AppendFormat("possibleCandidates[{0}] = ", foundLocations[j]);

                // Entries of foundLocations index straight into possibleCandidates, so each must
                // be a valid cell position.
                int[] numValues = possibleCandidates[foundLocations[j]].GetSetBits();
                for (i = 0; i < numValues.Length; i++)
                {
                    strBuilder.AppendFormat("{0} ", numValues[i]);
                }

                strBuilder.AppendLine();
            }

            strBuilder.Append("Other Values: ");
            strBuilder.Append("\n");

            for (j = 0; j < possibleCandidates.Length; j++)
            {
                // Array.BinarySearch needs foundLocations sorted ascending and searches the whole
                // array, not just the first numLocations entries; every index it finds is skipped,
                // so only cells outside the subset are listed.
                if (Array.BinarySearch(foundLocations, j) >= 0)
                {
                    continue;
                }

                strBuilder.AppendFormat("possibleCandidates[{0}] = ", j);

                int[] values = possibleCandidates[j].GetSetBits();
                // A null result from GetSetBits is printed as the single digit 0.
                if (values != null)
                {
                    for (k = 0; k < values.Length; k++)
                    {
                        strBuilder.AppendFormat("{0} ", values[k]);
                    }
                }
                else
                {
                    strBuilder.Append("0");
                }

                strBuilder.AppendLine();
            }

            strBuilder.AppendLine();
            Trace.WriteLine(strBuilder.ToString());
        }

        /// <summary>
        /// Prints the four corner cells of an X-wing on the given candidate. Only foundLocations[0]
        /// and [1] are read for the cell values, so at least two entries are needed, though all
        /// entries are listed.
        /// </summary>
        public static void DoTraceXwing(FastBitArray[] possibleCandidates, uint puzzleSize, int[] foundLocations,
                                        int unit1, int unit2, int candidate, bool row)
        {
            var strBuilder = new StringBuilder();

            strBuilder.AppendFormat("Number: {0}\n", candidate);

            int rowIndex0;
            int rowIndex1;

            if (row)
            {
                // In row mode unit1 and unit2 are row numbers and foundLocations hold columns, so
                // a cell index is row * puzzleSize + column; with puzzleSize 9, row 2 and column 5
                // give 18 + 5 = 23.
                rowIndex0 = (int)puzzleSize * unit1;
                rowIndex1 = (int)puzzleSize * unit2;

                strBuilder.AppendFormat("Rows: {0} {1}\n", unit1, unit2);
                strBuilder.Append("Columns:");

                for (int i = 0; i < foundLocations.Length; i++)
                {
                    strBuilder.AppendFormat("{0} ", foundLocations[i]);
                }

                strBuilder.AppendLine();
                strBuilder.AppendLine("Values: ");
                strBuilder.AppendFormat("possibleCandidates[{0}, {1}] = ", unit1, foundLocations[0]);

                int[] values = possibleCandidates[foundLocations[0] + rowIndex0].GetSetBits();
                int j;
                for (j = 0; j < values.Length; j++)
                {
                    strBuilder.AppendFormat("{0} ", values[j]);
                }

                strBuilder.AppendLine();
                strBuilder.AppendFormat("possibleCandidates[{0}, {1}] = ", unit1, foundLocations[1]);

                values = possibleCandidates[foundLocations[1] + rowIndex0].GetSetBits();
                for (j = 0; j < values.Length; j++)
                {
                    strBuilder.AppendFormat("{0} ", values[j]);
                }

                strBuilder.AppendLine();
                strBuilder.AppendFormat("possibleCandidates[{0}, {1}] = ", unit2, foundLocations[0]);

                values = possibleCandidates[foundLocations[0] + rowIndex1].GetSetBits();
                for (j = 0; j < values.Length; j++)
                {
                    strBuilder.AppendFormat("{0} ", values[j]);
                }

                strBuilder.AppendLine();
                strBuilder.AppendFormat("possibleCandidates[{0}, {1}] = ", unit2, foundLocations[1]);

                values = possibleCandidates[foundLocations[1] + rowIndex1].GetSetBits();
                for (j = 0; j < values.Length; j++)
                {
                    strBuilder.AppendFormat("{0} ", values[j]);
                }

                strBuilder.AppendLine();
            }
            else
            {
                // In column mode foundLocations hold row-start offsets and unit1 and unit2 are
                // columns, so the cell is offset + column; with puzzleSize 9, offset 27 and column
                // 4 give index 31.
                rowIndex0 = foundLocations[0];
                rowIndex1 = foundLocations[1];

                strBuilder.AppendFormat("Columns: {0} {1}\n", unit1, unit2);
                strBuilder.Append("Rows:");

                for (int i = 0; i < foundLocations.Length; i++)
                {
                    // Dividing a row-start offset by puzzleSize yields its row, e.g. 27 / 9 = 3.
                    strBuilder.AppendFormat("{0} ", (uint)foundLocations[i] / puzzleSize);
                }

                strBuilder.AppendLine();
                strBuilder.AppendLine("Values: ");
                strBuilder.AppendFormat("possibleCandidates[{0}, {1}] = ", (uint)foundLocations[0] / puzzleSize, unit1);

                int[] values = possibleCandidates[rowIndex0 + unit1].GetSetBits();
                int j;
                for (j = 0; j < values.Length; j++)
                {
                    strBuilder.AppendFormat("{0} ", values[j]);
                }

                strBuilder.AppendLine();
                strBuilder.AppendFormat("possibleCandidates[{0}, {1}] = ", (uint)foundLocations[0] / puzzleSize, unit2);

                values = possibleCandidates[rowIndex0 + unit2].GetSetBits();
                for (j = 0; j < values.Length; j++)
                {
                    strBuilder.AppendFormat("{0} ", values[j]);
                }

                strBuilder.AppendLine();
                strBuilder.AppendFormat("possibleCandidates[{0}, {1}] = ", (uint)foundLocations[1] / puzzleSize, unit1);

                values = possibleCandidates[rowIndex1 + unit1].GetSetBits();
                for (j = 0; j < values.Length; j++)
                {
                    strBuilder.AppendFormat("{0} ", values[j]);
                }

                strBuilder.AppendLine();
                strBuilder.AppendFormat("possibleCandidates[{0}, {1}] = ", (uint)foundLocations[1] / puzzleSize, unit2);

                values = possibleCandidates[rowIndex1 + unit2].GetSetBits();
                for (j = 0; j < values.Length; j++)
                {
                    strBuilder.AppendFormat("{0} ", values[j]);
                }

                strBuilder.AppendLine();
            }

            Trace.WriteLine(strBuilder.ToString());
        }

        /// <summary>
        /// Returns the numbers set in one candidate array, separated by spaces and ended by
        /// Environment.NewLine, e.g. bits 1, 5 and 9 give "1 5 9 " plus the newline; a null from
        /// GetSetBits yields "0".
        /// </summary>
        public static string GetPossibleCandidates(FastBitArray possibleCandidates)
        {
            int i;

            var strBuilder = new StringBuilder();
            int[] nums = possibleCandidates.GetSetBits();
            if (nums != null)
            {
                for (i = 0; i < nums.Length; i++)
                {
                    strBuilder.AppendFormat("{0} ", nums[i]);
                }
            }
            else
            {
                strBuilder.Append("0");
            }

            strBuilder.AppendLine();
            return strBuilder.ToString();
        }

        #endregion
    }
}
