/*
 * Base for techniques that read placed values straight from PuzzleState rather than from candidate
 * sets. For one digit, GetAllUnfilledNumbersInUnit lists the empty cells of a row, column or box.
 * TryToReduceUnfilledNumber removes from that list the cells excluded by a given row, column and
 * block; which of these it checks depends on whether the range ptMin..ptMax lies in one box, one
 * row or one column. RemoveExcessRelatedActions replays that removal greedily over a list of
 * RelatedActions and keeps only the entries that still remove something. OnRangeGetUnitNumberPair
 * names the unit that holds the range.
 */
using System.Collections.Generic;
using System.Drawing;
using Syrobex.iSudoku.ElementType;

namespace Syrobex.iSudoku.Techniques
{
    public abstract class DirectTechnique : TechniqueBase
    {
        public abstract bool Execute(PuzzleState state, SudokuMessage message, bool doElimination);

        public List<uint> CloneUIGenericList(List<uint> list)
        {
            if (list == null)
                return null;

            List<uint> clonedList = new List<uint>();
            for (int jj = 0; jj < list.Count; ++jj)
                clonedList.Add(list[jj]);

            return clonedList;
        }

        /// <summary>
        /// Removes from unfilled, and appends to cellsKilled, every cell excluded by the given row,
        /// column and block, then reports whether any cell was removed. Which lines count depends
        /// on the range: inside one box, the row or the column; along one row, the column or the
        /// box; along one column, the row or the box. A range that fits none of these removes
        /// nothing and returns false.
        /// </summary>
        public bool TryToReduceUnfilledNumber(PuzzleState state, List<uint> unfilled, 
            Point ptMin, Point ptMax, int row, int column, int block, 
            ref List<uint> cellsKilled, ref PuzzleUnit puzzleUnit)
        {
            int jj;
            bool killed = false;
            int idxRow, idxColumn, idxRegion;

            // The single-box test runs first, so a range inside one box that also lies in one row
            // is handled here and not by the row branch.
            if (state.GetBoxNumber(ptMin) == state.GetBoxNumber(ptMax))
            {
                // If it is in the same region as match (before moving up a level) then it dies
                if (((row >= ptMin.Y) && (row <= ptMax.Y)) ||
                    ((column >= ptMin.X) && (column <= ptMax.X)))
                {
                    for (jj = 0; jj < unfilled.Count; ++jj)
                    {
                        // Get it's row
                        idxRow = (int)state.GetRow(unfilled[jj]);
                        // Get it's column
                        idxColumn = (int)state.GetColumn(unfilled[jj]);

                        if ((row == idxRow) || (column == idxColumn))
                        {
                            // Only the first removal sets the unit; later removals leave it
                            // unchanged.
                            if (puzzleUnit == PuzzleUnit.Unknown)
                                puzzleUnit = ((row == idxRow) ? PuzzleUnit.Row : PuzzleUnit.Column);

                            // cellsKilled is created on the first removal, so it stays null when
                            // nothing is removed and the caller passed null.
                            if (cellsKilled == null)
                                cellsKilled = new List<uint>();
                            cellsKilled.Add(unfilled[jj]);
                            // Stepping jj back makes the loop revisit the slot that the following
                            // cell shifts into after the removal.
                            unfilled.Remove(unfilled[jj]); --jj;
                            killed = true;
                        }
                    }
                }
            }
            else if (state.SameRow(ptMin, ptMax))
            {
                // Check whether and unfilled number occupy the same column or box
                for (jj = 0; jj < unfilled.Count; ++jj)
                {
                    // Get it's column
                    idxColumn = (int)state.GetColumn(unfilled[jj]);
                    // Get it's region number
                    idxRegion = state.GetBoxNumber(unfilled[jj]);

                    if ((column == idxColumn) || (block == idxRegion))
                    {
                        // Once the unit is Box it is never replaced; otherwise the latest removal
                        // decides between Column and Box.
                        if (puzzleUnit != PuzzleUnit.Box)
                            puzzleUnit = ((column == idxColumn) ? PuzzleUnit.Column : PuzzleUnit.Box);

                        if (cellsKilled == null)
                            cellsKilled = new List<uint>();
                        cellsKilled.Add(unfilled[jj]);
                        unfilled.Remove(unfilled[jj]); --jj;
                        killed = true;
                    }
                }
            }
            else if (state.SameColumn(ptMin, ptMax))
            {
                // Check whether and unfilled number occupy the same row or box
                for (jj = 0; jj < unfilled.Count; ++jj)
                {
                    // Get it's row
                    idxRow = (int)state.GetRow(unfilled[jj]);
                    // Get it's region number
                    idxRegion = state.GetBoxNumber(unfilled[jj]);

                    if ((row == idxRow) || (block == idxRegion))
                    {
                        // Same rule as in the row case: Box is kept once set; otherwise the latest
                        // removal decides between Row and Box.
                        if (puzzleUnit != PuzzleUnit.Box)
                            puzzleUnit = ((row == idxRow) ? PuzzleUnit.Row : PuzzleUnit.Box);

                        if (cellsKilled == null)
                            cellsKilled = new List<uint>();
                        cellsKilled.Add(unfilled[jj]);
                        unfilled.Remove(unfilled[jj]); --jj;
                        killed = true;
                    }
                }
            }

            return killed;
        }

        /// <summary>
        /// Rebuilds raList so that it keeps only the entries whose killing cell, taken in greedy
        /// order, still removes cells from unfilled. It stops once at most one unfilled cell
        /// remains, drops any entries not reached by then, and leaves unfilled reduced.
        /// </summary>
        public void RemoveExcessRelatedActions(PuzzleState state, List<uint> unfilled, Point ptMin, Point ptMax,
            ref List<RelatedActions> raList)
        {
            int jj;
            int[] killZones = new int[raList.Count];
            List<uint> newlyKilled = null;

            for (jj = 0; jj < raList.Count; ++jj)
            {
                // Get the cell which was killed
                uint cell = raList[jj].CellsKilling[0];
                //=========================
                // Find unfilled cells which kill this one
                //=========================
                int cellRow = (int)state.GetRow(cell);
                int cellColumn = (int)state.GetColumn(cell);
                int cellRegion = state.GetBoxNumber(cell);

                // killZones[jj] counts the unfilled cells that share a row, column or box with the
                // cell of entry jj. The counts are computed once here and are not updated as cells
                // are removed.
                killZones[jj] = 0;
                for (int kk = 0; kk < unfilled.Count; ++kk)
                {
                    int idxRow = (int)state.GetRow(unfilled[kk]);
                    int idxColumn = (int)state.GetColumn(unfilled[kk]);
                    int idxRegion = (int)state.GetBoxNumber(unfilled[kk]);
                    if ((idxRow == cellRow) || (idxColumn == cellColumn) || (idxRegion == cellRegion))
                        ++killZones[jj];
                }
            }

            List<RelatedActions> newSet = new List<RelatedActions>();
            while (unfilled.Count > 1)
            {
                int worstOne, jj2;

                // Picks the highest count, taking the lowest index on ties: counts {2,3,3} pick
                // entry 1.
                for (worstOne = 0, jj2 = 1; jj2 < killZones.Length; ++jj2)
                {
                    if (killZones[jj2] > killZones[worstOne])
                        worstOne = jj2;
                }

                // Used entries are set to -1, so a maximum of -1 means every entry has been tried.
                if (killZones[worstOne] < 0)
                    break;
                killZones[worstOne] = -1;
                uint cell = raList[worstOne].CellsKilling[0];
                PuzzleUnit unit = PuzzleUnit.Unknown;
                {
                    //=========================
                    // Find unfilled cells which kill this one
                    //=========================
                    int idxRow = (int)state.GetRow(cell);
                    int idxColumn = (int)state.GetColumn(cell);
                    int idxRegion = state.GetBoxNumber(cell);

                    newlyKilled = null;
                    TryToReduceUnfilledNumber(state, unfilled, ptMin, ptMax, idxRow, idxColumn, idxRegion,
                        ref newlyKilled, ref unit);
                    // The unit starts as Unknown on each pass and is set by any removal. Unknown
                    // therefore means this cell removed nothing, and its entry is dropped.
                    if (unit == PuzzleUnit.Unknown)
                    {
                        if (newlyKilled != null)
                        {
                            newlyKilled = null;
                        }
                        continue;
                    }
                    List<uint> uiCellsKilling = new List<uint>();
                    uiCellsKilling.Add(cell);

                    // The new entry records this cell as the killer, the cells it removed, and the
                    // unit reported by TryToReduceUnfilledNumber; the killing group is left as
                    // Unknown with number -1.
                    UnitNumberPair cellWasKilledBy = GetUnitNumberPair(state, unit, cell);
                    UnitNumberPair killingGroup = new UnitNumberPair();
                    killingGroup.puzzleUnit = PuzzleUnit.Unknown;
                    killingGroup.unitNumber = -1;
                    RelatedActions relatedActions = new RelatedActions(newlyKilled, uiCellsKilling, cellWasKilledBy, killingGroup);
                    newSet.Add(relatedActions);
                }
            }
            // The ref parameter lets the caller see the rebuilt list.
            raList = newSet;
        }

        /// <summary>
        /// Names the single unit that contains both corners, checking box before row and before
        /// column. A range in none of them yields Unknown with number 0. The points hold the column
        /// in X and the row in Y.
        /// </summary>
        public UnitNumberPair OnRangeGetUnitNumberPair(PuzzleState state, Point ptMin, Point ptMax)
        {
            UnitNumberPair pmClue = new UnitNumberPair();
            pmClue.puzzleUnit = PuzzleUnit.Unknown;
            pmClue.unitNumber = 0;

            if (state.GetBoxNumber(ptMin) == state.GetBoxNumber(ptMax))
            {
                // Tell the message they are all in the same box
                pmClue.puzzleUnit = PuzzleUnit.Box;
                pmClue.unitNumber = state.GetBoxNumber(ptMin);
            }
            else if (state.SameRow(ptMin, ptMax))
            {
                // Tell the message they are all in the same row
                pmClue.puzzleUnit = PuzzleUnit.Row;
                pmClue.unitNumber = ptMin.Y;
            }
            else if (state.SameColumn(ptMin, ptMax))
            {
                // Tell the message they are all in the same column
                pmClue.puzzleUnit = PuzzleUnit.Column;
                pmClue.unitNumber = ptMin.X;
            }
            return pmClue;
        }

        /// <summary>
        /// Fills unfilled with the empty cells of the given row, column or box for the digit n+1,
        /// where n is zero-based. If that digit is already placed in the unit, the list is cleared
        /// and the scan stops. The result is therefore empty either when the digit is placed or
        /// when the unit has no empty cells.
        /// </summary>
        public void GetAllUnfilledNumbersInUnit(PuzzleState state, PuzzleUnit unit, int number, 
            int n, List<uint> unfilled)
        {
            //Empty the list
            unfilled.Clear();
            uint idx = 0;
            for (int jj = 0; jj < state.PuzzleSize; ++jj)
            {
                switch (unit)
                {
                    // With size 9, row 1 visits cells 9 to 17, and column 2 visits cells 2, 11, 20
                    // and so on.
                    case PuzzleUnit.Row:
                        // Absolute position is row number, relativePosition is column
                        // puzzle size is the number of states ber row
                        // The first cell in the unit will be puzzleSize * unitNumber
                        idx = (uint)(state.PuzzleSize * number + jj);
                        break;
                    case PuzzleUnit.Column:
                        // Absolute position is column number, relativePosition is row number
                        // puzzle size is the number of relative positions ber column
                        // The first cell in the unit will be in position unitNumber. All others
                        // will be relativePosition * puzzleSize beyond that
                        idx = (uint)(state.PuzzleSize * jj + number);
                        break;
                    case PuzzleUnit.Box:
                        // Get the box position
                        idx = PuzzleState.boxIndex[number, jj];
                        break;
                    default:
                        break;
                }
                if (state[(int)idx].HasValue)
                {
                    if (state[(int)idx].Value == (n + 1))
                    {
                        // Clearing discards any cells collected before the placed digit was found.
                        unfilled.Clear();
                        break;
                    }
                }
                else
                {
                    unfilled.Add(idx);
                }
            }
        }
    }
}
