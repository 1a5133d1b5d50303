using System;
using System.Collections.Generic;
using Syrobex.iSuDoKu.ElementType;

namespace Syrobex.iSuDoKu.Techniques
{
    /// <summary>
    /// This is the base class for all Techniques that act directly upon the puzzle
    /// </summary>
    public abstract class DirectTechnique : TechniqueBase
    {
        /// <summary>
        /// an abstract method for executing the purpose of the the techique 
        /// </summary>
        /// <param name="state">the state of the puzzle</param>
        /// <param name="message">message storage facility</param>
        /// <param name="doElimination">true if we want to make changes else false</param>
        /// <returns>true if the technique successfully resulted in and or informed us of a sole candidate
        /// for a single cell</returns>
        public abstract bool Execute(PuzzleState state, SuDoKuMessage message, bool doElimination);

        /// <summary>
        /// generates a list where where the elements match the values of the passed in list 
        /// except that a completely new list is created
        /// </summary>
        /// <param name="list">the list to clone</param>
        /// <returns>the cloned list</returns>
        public List<uint> CloneUIGenericList(List<uint> list)
        {
            // A null list gives back null, not an empty list.
            if (list == null)
                return null;

            List<uint> cloneList = new List<uint>();

            for (int i = 0; i < list.Count; i++)
                cloneList.Add(list[i]);

            return cloneList;
        }

        /// <summary>
        /// reduce an unfilled number list
        /// </summary>
        /// <param name="state">the puzzle state</param>
        /// <param name="unfilled">a list of unfilled cells</param>
        /// <param name="ptMin">the min point of the cells</param>
        /// <param name="ptMax">the max point of the cells</param>
        /// <param name="row">the row of the puzzle</param>
        /// <param name="column">the column of the puzzle</param>
        /// <param name="block">the block of the puzzle</param>
        /// <param name="cellsKilled">the cells removed</param>
        /// <param name="puzzleUnit">the puzzle unit that was affected</param>
        /// <returns>true if removals were made else false</returns>
        public bool TryToReduceUnfilledNumber(PuzzleState state, List<uint> unfilled,
            System.Drawing.Point ptMin, System.Drawing.Point ptMax, int row, int column, int block,
            ref List<uint> cellsKilled, ref PuzzleUnit puzzleUnit)
        {
            // The caller's unfilled list is changed in place. Cells that are removed from it are
            // moved into cellsKilled.
            bool killed = false;

            //query whether all cells reside within the one block/box
            if (state.GetBoxNumber(ptMin) == state.GetBoxNumber(ptMax))
            {
                //if this row or column is what we are on - we are relaxed and ok about some removals
                if ((row >= ptMin.Y && row <= ptMax.Y) ||
                    (column >= ptMin.X && column <= ptMax.X))
                {
                    //ok now remove any cell that is on the row or column that we are sitting on
                    for (int i = 0; i < unfilled.Count; i++)
                    {
                        // The box case is checked first, because a range inside one box may also
                        // share a row or column, and the box test must win.
                        int unfilledRow = (int)state.GetRow(unfilled[i]);
                        int unfilledColumn = (int)state.GetColumn(unfilled[i]);
                        if (row == unfilledRow || column == unfilledColumn)
                        {
                            //ok stick the unit for killing purposes
                            if (puzzleUnit == PuzzleUnit.Unknown)
                                puzzleUnit = (row == unfilledRow) ? PuzzleUnit.Row : PuzzleUnit.Column;

                            // cellsKilled is created on first use and keeps building across calls
                            // when the caller passes the same list back in.
                            if (cellsKilled == null)
                                cellsKilled = new List<uint>();
                            cellsKilled.Add(unfilled[i]);
                            // Remove deletes the first matching value, and positions are unique,
                            // so this deletes the current element. The i-- step then makes the
                            // loop revisit the element that slid into this index.
                            unfilled.Remove(unfilled[i]);
                            i--;
                            killed = true;
                        }
                    }
                }
            }
            //ok now are all the cells in the same row?
            else if (state.SameRow(ptMin, ptMax))
            {
                //for each unfilled number ok let's remove cells that are in the same column or box according 
                //to certain criteria
                for (int i = 0; i < unfilled.Count; i++)
                {
                    // The range lies in one row, so a cell is cleared by the acting cell's column
                    // or its box.
                    int unfilledColumn = (int)state.GetColumn(unfilled[i]);
                    int unfilledBox = state.GetBoxNumber(unfilled[i]);

                    //remove ok condition 1 - if the cell is in the same column OR ANY OTHER cell
                    //is in the same box
                    if (column == unfilledColumn || block == unfilledBox)
                    {
                        //we could have either puzzleUnit.Column or puzzleUnit.Box
                        if (puzzleUnit == PuzzleUnit.Box)
                        {
                            //do nothing
                        }
                        else if (column == unfilledColumn)
                            puzzleUnit = PuzzleUnit.Column;
                        else
                            puzzleUnit = PuzzleUnit.Box;

                        //kosher to remove for this situation
                        if (cellsKilled == null)
                            cellsKilled = new List<uint>();
                        cellsKilled.Add(unfilled[i]);
                        unfilled.Remove(unfilled[i]);
                        i--;
                        killed = true;
                    }
                }
            }
            else if (state.SameColumn(ptMin, ptMax))
            {
                //for each unfilled number ok let's remove cells that are in the same row or box according 
                //to certain criteria
                for (int i = 0; i < unfilled.Count; i++)
                {
                    // The range lies in one column, so a cell is cleared by the acting cell's row
                    // or its box.
                    int unfilledRow = (int)state.GetRow(unfilled[i]);
                    int unfilledBox = state.GetBoxNumber(unfilled[i]);

                    //remove ok condition 1 - if the cell is in the same row OR any other cell
                    //is in the same box
                    if (row == unfilledRow || block == unfilledBox)
                    {
                        //we could have either puzzleUnit.Row or puzzleUnit.Box
                        if (puzzleUnit == PuzzleUnit.Box)
                        {
                            //do nothing but go with PuzzleUnit.Box
                        }
                        else if (row == unfilledRow)
                            puzzleUnit = PuzzleUnit.Row;
                        else
                            puzzleUnit = PuzzleUnit.Box;

                        //kosher to remove for this situation
                        if (cellsKilled == null)
                            cellsKilled = new List<uint>();

                        cellsKilled.Add(unfilled[i]);
                        unfilled.Remove(unfilled[i]);
                        i--;
                        killed = true;
                    }
                }
            }
            return killed;
        }

        /// <summary>
        /// should we have more than the optimal number of candidates - this should remove the excess
        /// relate actions - thereby rendering a more concise description
        /// </summary>
        /// <param name="state">the current state of the puzzle</param>
        /// <param name="unfilled">the number(s) not contained in the unit</param>
        /// <param name="ptMin">the minimum point of all cells in the afected units</param>
        /// <param name="ptMax">the maximum point of all cells in the affected units</param>
        /// <param name="raList">a list of related actions</param>
        public void RemoveExcessRelatedActions(PuzzleState state, List<uint> unfilled,
            System.Drawing.Point ptMin, System.Drawing.Point ptMax, ref List<RelatedActions> raList)
        {
            List<uint> cellsKilled = null;

            // removedUnfilled[i] scores related action i by how many unfilled cells share a row,
            // column or box with its first killing cell.
            int[] removedUnfilled = new int[raList.Count];
            for (int i = 0; i < raList.Count; i++)
            {
                // Only the first killing cell of each related action is looked at. Each
                // CellsKilling list must therefore be non-empty.
                uint relatedCellKilled = raList[i].CellsKilling[0];
                int oldRow = (int)state.GetRow(relatedCellKilled);
                int oldCol = (int)state.GetColumn(relatedCellKilled);
                int oldBox = state.GetBoxNumber(relatedCellKilled);
                removedUnfilled[i] = 0;

                //how many related cells has it killed?
                //we need to work our how many were killed in the hypothetical situation of being the last remaining to be eliminated
                //and therefore kill the most number of related cells
                for (int j = 0; j < unfilled.Count; j++)
                {
                    int deleteRow = (int)state.GetRow(unfilled[j]);
                    int deleteCol = (int)state.GetColumn(unfilled[j]);
                    int deleteBox = state.GetBoxNumber(unfilled[j]);
                    if (oldRow == deleteRow ||
                        oldCol == deleteCol ||
                        oldBox == deleteBox)
                    {
                        removedUnfilled[i]++;
                    }
                }
            }

            List<RelatedActions> tmpRaList = new List<RelatedActions>();
            // This loops until at most one unfilled cell is left. Each pass sets the chosen score
            // to 0, and when all scores are 0 no action is left that can remove a cell, so the
            // loop ends.
            while (unfilled.Count > 1)
            {
                int maxIndex = 0;
                for (int i = 1; i < removedUnfilled.Length; i++)
                {
                    if (removedUnfilled[i] > removedUnfilled[maxIndex])
                        maxIndex = i;
                }
                if (removedUnfilled[maxIndex] == 0)
                    break;

                // The chosen action's score is set to 0 so the next pass picks the next-highest
                // action.
                removedUnfilled[maxIndex] = 0;
                uint maxAction = raList[maxIndex].CellsKilling[0];
                PuzzleUnit puzzleUnit = PuzzleUnit.Unknown;
                // cellsKilled is null here, so this call starts a new list for this action.
                bool killed = TryToReduceUnfilledNumber(state, unfilled, ptMin, ptMax,
                    (int)state.GetRow(maxAction), (int)state.GetColumn(maxAction), state.GetBoxNumber(maxAction),
                    ref cellsKilled, ref puzzleUnit);

                if (!killed)
                {
                    if (cellsKilled != null)
                    {
                        if (cellsKilled is IDisposable)
                            ((IDisposable)cellsKilled).Dispose();
                        // When nothing was removed, the list is dropped so the next pass starts
                        // with a fresh one.
                        cellsKilled = null;
                    }
                    continue;
                }

                List<uint> maxActionKillingList = new List<uint>();
                maxActionKillingList.Add(maxAction);

                UnitNumberPair unitNumberPair = GetUnitNumberPair(state, puzzleUnit, maxAction);
                // A placeholder unit pair marks that no unique unit applies to this related
                // action.
                UnitNumberPair uniqueUnitNumberPair = new UnitNumberPair();
                uniqueUnitNumberPair.puzzleUnit = PuzzleUnit.Unknown;
                uniqueUnitNumberPair.unitNumber = -1;

                // Each action gets its own cellsKilled list, which is dropped after it is handed
                // over.
                RelatedActions ras = new RelatedActions(cellsKilled, maxActionKillingList,
                    unitNumberPair, uniqueUnitNumberPair);
                tmpRaList.Add(ras);
                cellsKilled = null;
            }

            if (raList is IDisposable)
                ((IDisposable)raList).Dispose();
            // The caller's list is replaced through ref by the reduced list.
            raList = tmpRaList;
        }

        /// <summary>
        /// gets the unit number pair that accurately describes the unit for the passed in range
        /// i.e. if the range is all witn a unit - the units are: row, column or block
        /// </summary>
        /// <param name="ptMin">the minimum point in the range</param>
        /// <param name="ptMax">the maximum point in the range</param>
        /// <returns>the unit number pair materialised from a row, column or block puzzle unit
        /// and unit number</returns>
        public UnitNumberPair OnRangeGetUnitNumberPair(PuzzleState state, System.Drawing.Point ptMin,
            System.Drawing.Point ptMax)
        {
            UnitNumberPair unitNumberPair = new UnitNumberPair();

            // The tests run in order box, row, column. If no test matches, the pair keeps its
            // constructor defaults.
            if (state.GetBoxNumber(ptMin) == state.GetBoxNumber(ptMax))
            {
                unitNumberPair.puzzleUnit = PuzzleUnit.Box;
                unitNumberPair.unitNumber = state.GetBoxNumber(ptMin);
            }
            else if (state.SameRow(ptMin, ptMax))
            {
                unitNumberPair.puzzleUnit = PuzzleUnit.Row;
                // Point.Y holds the row and Point.X holds the column, so in a single-row range
                // ptMin.Y is the row number.
                unitNumberPair.unitNumber = ptMin.Y;
            }
            else if (state.SameColumn(ptMin, ptMax))
            {
                unitNumberPair.puzzleUnit = PuzzleUnit.Column;
                unitNumberPair.unitNumber = ptMin.X;
            }
            return unitNumberPair;
        }

        /// <summary>
        /// helper method that determines all the numbers in a specific row or column
        /// that have not yet been set
        /// </summary>
        /// <param name="unit">the unit to test - a row or a column</param>
        /// <param name="number">a number within the range of the unit e.g. 0 to max</param>
        /// <param name="unfilled">a collectiin of numbers unfilled in accordance with
        /// General Sudoku Rules</param>
        public void GetAllUnfilledNumbersInUnit(PuzzleState state, PuzzleUnit unit, int number, int n,
            List<uint> unfilled)
        {
            uint pos = 0;
            // The list is cleared first, so its earlier contents never survive.
            unfilled.Clear();
            for (int i = 0; i < state.PuzzleSize; i++)
            {
                switch (unit)
                {
                    case PuzzleUnit.Row:
                        // The cell index is worked out as in GetAbsolutePosition, but PuzzleSize
                        // gives the row length here.
                        pos = (uint)state.PuzzleSize * (uint)number + (uint)i;
                        break;
                    case PuzzleUnit.Column:
                        pos = (uint)state.PuzzleSize * (uint)i + (uint)number;
                        break;
                    case PuzzleUnit.Box:
                        pos = PuzzleState.boxIndex[number, i];
                        break;
                    default:
                        break;
                }
                // The digit n is 0-based, so n + 1 is the value placed in the cell. If that value
                // is already in the unit, the result is an empty list.
                if (state[(int)pos].HasValue && state[(int)pos].Value == n + 1)
                {
                    unfilled.Clear();
                    return;
                }

                if (!state[(int)pos].HasValue)
                    unfilled.Add(pos);
            }
        }
    }
}
