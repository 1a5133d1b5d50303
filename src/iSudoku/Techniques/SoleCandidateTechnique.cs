using System.Collections;
using Syrobex.iSudoku.Utilities;
using Syrobex.iSudoku.ElementType;

namespace Syrobex.iSudoku.Techniques
{
    /// <summary>
    /// This class describes a sole-candidate technique.
    /// </summary>
    internal sealed class SoleCandidateTechnique : DirectTechnique
    {
        // P'ublic members:
        /// <summary>
        /// Gets the difficulty level in the integer scale.
        /// </summary>
        /// <value>
        /// The difficulty level in the integer scale.
        /// </value>
        public override uint DifficultyLevel
        {
            get { return 4; }
        }
        /// <summary>
        /// Returns a string that represents this sole candidate technique.
        /// </summary>
        /// <returns>
        /// A string that represents this sole candidate technique.
        /// </returns>
        public sealed override string ToString()
        {
            return ResourceHelper.SoleCandidateText;
        }
        /// <summary>
        /// Executes the sole candidate technique.
        /// </summary>
        /// <param name="state">The state of a puzzle.</param>
        /// <param name="message">A reference to the SudokuMessage class.</param>
        /// <param name="doElimination">
        /// Determines a value that, if true, indicates that an elimination is called.
        /// Otherwise, elimination is not called and a value 0 is executed.
        /// </param>
        /// <returns>
        /// true if the sole candidate technique is completed; otherwise, false.
        /// </returns>
        public sealed override bool Execute(PuzzleState state, SudokuMessage message,
            bool doElimination)
        {
            int pos = 0;
            int unfCount = 0;
            int[] unfNum = new int[state.PuzzleSize];
            int unit = 0;

            for (int cell = 0; cell < state.CellNumber; ++cell)
            {
                if (state[cell].HasValue)
                    continue;

                {
                    for (int x = 0; x < unfNum.Length; )
                        unfNum[x++] = EMPTYCELL;
                }
                int row = (int)state.GetRow((uint)cell), column = (int)state.GetColumn((uint)cell);
                int box = state.GetBoxNumber((uint)cell);

                unfCount = state.PuzzleSize;

                for (int rowCount = 0; rowCount < state.PuzzleSize; ++rowCount)
                {
                    int temp = state.PuzzleSize * row + rowCount;
                    if (state[temp].HasValue)
                    {
                        if (unfNum[state[temp].Value - 1] == EMPTYCELL)
                        {
                            unfNum[state[temp].Value - 1] = temp;
                            --unfCount;
                        }
                    }
                }

                if (unfCount == 1)
                {
                    pos = cell;
                    break;
                }

                for (int columnCount = 0; columnCount < state.CellNumber; columnCount += state.PuzzleSize)
                {
                    int temp = columnCount + column;
                    if (state[temp].HasValue)
                    {
                        if (unfNum[state[temp].Value - 1] == EMPTYCELL)
                        {
                            unfNum[state[temp].Value - 1] = temp;
                            --unfCount;
                        }
                    }
                }

                if (unfCount == 1)
                {
                    pos = cell;
                    break;
                }

                for (int boxCount = 0; boxCount < state.PuzzleSize; ++boxCount)
                {
                    int temp = (int)PuzzleState.boxIndex[box, boxCount];
                    if (state[temp].HasValue)
                    {
                        if (unfNum[state[temp].Value - 1] == EMPTYCELL)
                        {
                            unfNum[state[temp].Value - 1] = temp;
                            --unfCount;
                        }
                    }
                }

                if (unfCount == 1)
                {
                    pos = cell;
                    break;
                }
            }

            unit = -1;

            if (unfCount == 1)
            {
                ArrayList affectedCells = null;

                for (int x = 0; x < state.PuzzleSize; ++x)
                {
                    int t = unfNum[x];

                    if (t == EMPTYCELL)
                        unit = x + 1;
                    else if (message != null)
                    {
                        if (affectedCells == null)
                            affectedCells = new ArrayList();

                        affectedCells.Add(t);
                    }
                }

                if (message != null)
                {
                    message.e = this;
                    message.positions = new uint[] { (uint)pos };
                    message.puzzleUnits = new PuzzleUnit[] { PuzzleUnit.All };
                    message.affectedCells = affectedCells;
                    message.value = unit;
                    message.additionalInfo = null;
                }

                if (doElimination)
                {
                    SudokuByte temp = new SudokuByte(((byte)unit));
                    state[pos] = temp;
                }

                return true;
            }

            return false;
        }

        #region Constants
        /// <summary>
        /// Represents an empty cell.
        /// </summary>
        private const int EMPTYCELL = -1;
        #endregion
    }
}
