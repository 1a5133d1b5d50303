/*
 * Fills one cell by finding the first unit that has exactly one empty cell and deriving the number
 * missing from it. The search runs in a fixed order: boxes first, then units of consecutive cell
 * indices, then units of indices spaced PuzzleSize apart, and it stops at the first hit. For each
 * unit it counts empty cells with an early exit, marks the present values in a fresh bool array
 * from PrepareNumberBooleanArray, and takes the first unmarked number. That result goes into the
 * message when one is given, and into the state when doElimination is set. Box cells are reached
 * through the static PuzzleState.boxIndex table, and all other cells through the state indexer.
 */
using Syrobex.iSuDoKu.ElementType;


namespace Syrobex.iSuDoKu.Techniques
{
    /// <summary>
    /// Sole Candididate technique
    /// </summary>
    class SoleCellTechnique : DirectTechnique
    {
        /// <summary>
        /// Level of difficulty for the puzzle technique (range 0.0 - 1.0). Not implemented for direct techniques.
        /// </summary>
        public override uint DifficultyLevel
        {
            // Fixed value for this technique, returned regardless of the puzzle.
            get { return 1; }
        }

        /// <summary>
        /// Sole Candididate technique
        /// Subtype of the overall "Direct Technique": only one candididate for a cell!
        /// Looks if there is only one cell left empty in a unit (box, column or row) -
        /// so the one remaining number is obligatory for this cell.
        /// </summary>
        /// <param name="state">PuzzleState (SuDoKu Board with the cells)</param>
        /// <param name="message">Contains information about that step, the technique accomplishes</param>
        /// <param name="doElimination">Has to do the actual elimination of "false candidates" in one step
        /// according to this technique</param>
        /// <returns>True on success, otherwise false</returns>
        public override bool Execute(PuzzleState state, SuDoKuMessage message, bool doElimination)
        {
            // Shared by all three scans; it always holds the empty cell of the unit that ends with
            // found still true, because it is set in the same step.
            uint pos = 0;

            for (int boxIndex = 0; boxIndex < state.PuzzleSize; boxIndex++)
            {
                bool found = false;
                for (byte i = 0; i < state.PuzzleSize; i++)
                {
                    // boxIndex[boxIndex, i] gives the state index of the i-th cell of box
                    // boxIndex.
                    if (!state[(int)PuzzleState.boxIndex[boxIndex, i]].HasValue)
                    {
                        // A second empty cell means the unit cannot be solved this way, so found
                        // is reset and the scan moves on to the next unit.
                        if (found) // already found?
                        {
                            found = false;
                            break;
                        }
                        found = true;
                        pos = PuzzleState.boxIndex[boxIndex, i];
                    }
                }
                if (found) // single find yes / no?
                {
                    // yes, box had single cell free - so get fill in puzzle
                    bool[] candidate = PrepareNumberBooleanArray(state);

                    // loop only over missing cells, then get the missing candidate
                    for (byte i = 0; i < state.PuzzleSize; i++)
                    {
                        int index = (int)PuzzleState.boxIndex[boxIndex, i];
                        if (state[index].HasValue)
                        {
                            // Values run from 1 to PuzzleSize, so value v marks slot v-1; a value
                            // outside that range would throw. Example on 9x9: a box holding 1 to 9
                            // except 7 leaves only candidate[6] false, so m is 6 and 7 is reported
                            // and written.
                            candidate[state[index].Value - 1] = true;
                        }
                    }

                    // characteristics about the finding
                    for (int m = 0; m < state.PuzzleSize; m++)
                    {
                        if (!candidate[m])
                        {
                            if (message != null)
                            {
                                message.e = this;
                                // Positions holds just the one cell; affectedCells and
                                // additionalInfo are set to null, so values from an earlier fill
                                // of the same message object do not remain.
                                message.positions = new uint[1] { pos };
                                message.puzzleUnit = PuzzleUnit.Box;
                                message.affectedCells = null;
                                message.value = m + 1;
                                message.additionalInfo = null;
                            }

                            // do the actual elimination
                            if (doElimination)
                            {
                                SuDoKuByte value = new SuDoKuByte((byte)(m + 1));
                                // Writes a new SuDoKuByte with the number into the empty cell;
                                // with doElimination false only the message is filled and the
                                // state stays unchanged.
                                state[(int)pos] = value;
                            }

                            break;
                        }
                    }

                    // Returns after the first unit found, so one call fills at most one cell;
                    // later steps need further calls.
                    return true;
                }
            }

            // check for sole candididate in column
            for (int cellCol = 0; cellCol < state.CellNumber; cellCol += state.PuzzleSize)
            {
                // Each unit here is the PuzzleSize consecutive indices starting at cellCol, which
                // steps in multiples of PuzzleSize; e.g. on 9x9 the second unit is cells 9 to 17.
                // A finding here is reported as PuzzleUnit.Row.
                bool found = false;
                // get the single index
                for (int cellRow = 0; cellRow < state.PuzzleSize; cellRow++)
                {
                    if (!state[cellCol + cellRow].HasValue)
                    {
                        if (found) // already found?
                        {
                            found = false;
                            break;
                        }
                        found = true;
                        pos = (uint)(cellCol + cellRow);
                    }
                }
                if (found) // single find yes / no?
                {
                    // yes, column had single cell free - so get fill in puzzle
                    bool[] candidate = PrepareNumberBooleanArray(state);

                    // get the remaining candididate numbers from the cells (cand. bits)
                    for (int cellIndex = cellCol; cellIndex < cellCol + state.PuzzleSize; cellIndex++)
                    {
                        if (state[cellIndex].HasValue)
                        {
                            candidate[state[cellIndex].Value - 1] = true;
                        }
                    }
                    // characteristics about the finding
                    for (byte m = 0; m < state.PuzzleSize; m++)
                    {
                        if (!candidate[m])
                        {
                            if (message != null)
                            {
                                message.e = this;
                                message.positions = new uint[1] { pos };
                                message.puzzleUnit = PuzzleUnit.Row;
                                message.affectedCells = null;
                                message.value = m + 1;
                                message.additionalInfo = null;
                            }

                            // do the actual elimination
                            if (doElimination)
                            {
                                SuDoKuByte value = new SuDoKuByte((byte)(m + 1));
                                state[(int)pos] = value;
                            }

                            break;
                        }
                    }

                    return true;
                }
            }

            // check for sole candididate in row
            for (int cellRow = 0; cellRow < state.PuzzleSize; cellRow++)
            {
                // Each unit here starts at index cellRow and steps by PuzzleSize up to CellNumber;
                // e.g. on 9x9 cellRow 2 covers cells 2, 11, 20 … 74. A finding here is reported as
                // PuzzleUnit.Column.
                bool found = false;
                for (int cellCol = 0; cellCol < state.CellNumber; cellCol += state.PuzzleSize)
                {
                    if (!state[cellCol + cellRow].HasValue)
                    {
                        if (found) // already found?
                        {
                            found = false;
                            break;
                        }
                        found = true;
                        pos = (uint)(cellCol + cellRow);
                    }
                }
                if (found) // single find yes / no?
                {
                    // yes, row had single cell free - so get fill in puzzle
                    bool[] candidate = PrepareNumberBooleanArray(state);

                    // get the remaining candididate numbers from the cells (cand. bits)
                    for (int cellIndex = cellRow; cellIndex < state.CellNumber; cellIndex += state.PuzzleSize)
                    {
                        if (state[cellIndex].HasValue)
                        {
                            candidate[state[cellIndex].Value - 1] = true;
                        }
                    }

                    // characteristics about the finding
                    for (byte m = 0; m < state.PuzzleSize; m++)
                    {
                        if (!candidate[m])
                        {
                            if (message != null)
                            {
                                message.e = this;
                                message.positions = new uint[1] { pos };
                                message.puzzleUnit = PuzzleUnit.Column;
                                message.affectedCells = null;
                                message.value = m + 1;
                                message.additionalInfo = null;
                            }

                            // do the actual elimination
                            if (doElimination)
                            {
                                SuDoKuByte value = new SuDoKuByte((byte)(m + 1));
                                state[(int)pos] = value;
                            }

                            break;
                        }
                    }

                    return true;
                }
            }
            // No box, and no unit of either index pattern, has exactly one empty cell; full units
            // and units with two or more empty cells are all passed over.
            return false;
        }

        /// <summary>
        /// Create a new instance of a boolean array with size of the puzzle size.
        /// At the moment: 9x9 or 16x16.
        /// </summary>
        /// <param name="state">SuDoKu board, holding all the cells</param>
        /// <returns>boolean array with the size of the current SuDoKu Board size</returns>
        public bool[] PrepareNumberBooleanArray(PuzzleState state)
        {
            int i;
            // One slot per number 1 to PuzzleSize, all false; each call returns a new array, so
            // units never share marks.
            bool[] isInBox = new bool[state.PuzzleSize];
            for (i = 0; i < isInBox.Length; i++)
            {
                isInBox[i] = false;
            }
            return isInBox;
        }
    }
}
