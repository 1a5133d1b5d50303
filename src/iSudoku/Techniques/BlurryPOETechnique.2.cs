/*
 * Finds a single cell for a number by letting sets of still-open cells act like placed values. For
 * each number, Execute scans every unit of one kind and hands its open cells to
 * ReduceUnfilledNumbersToBlurryCellSets. That method narrows the cells against each placed copy of
 * the number through TryToReduceUnfilledNumber. When what is left lies in one line of one box (box
 * scan) or in one box (row and column scans), it stores the set in the shared _blurryList. Execute
 * then rescans the units that hold no stored set and passes them, with that list, to the inherited
 * ProcessUnfilledNumbers, which reports or places a cell when one candidate remains. Boxes, rows
 * and columns are tried in that order, each number from 1 upward, and the first success ends the
 * call.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;

using Syrobex.iSuDoKu;
using Syrobex.iSuDoKu.ElementType;

namespace Syrobex.iSuDoKu.Techniques
{
    /// <summary>
    /// Technique called Blurry Cell Set or Blurry Process of Elimination or Cell Sets
    /// </summary>
    /// <remarks>
    /// 1. Find some blurry cells. Don't know which one is the target.
    /// 2. Try to fill the target. Don't care which one it is.
    /// </remarks>
    internal class BlurryPOETechnique : ProcessOfEliminationTechnique, IDisposable
    {
        /// <summary>
        /// Blurry sets for the number and unit kind being scanned. It is created by Execute when
        /// null and emptied at the start of every number pass. Only
        /// ReduceUnfilledNumbersToBlurryCellSets adds to it, and ProcessUnfilledNumbers reads it.
        /// </summary>
        private BlurryList _blurryList;
        /// <summary>
        /// Releases the blurry list as Dispose(true) does and nulls the field, so a later Execute
        /// builds a new list.
        /// </summary>
        private void DisposeResource()
        {
            if (null != _blurryList)
            {
                ((IDisposable)_blurryList).Dispose();
                _blurryList = null;
            }
        }

        /// <summary>
        /// Ranks one level above the base elimination technique, whose DifficultyLevel is 2.
        /// </summary>
        public override uint DifficultyLevel
        {
            get { return 3; }
        }

        #region Implement Technique

        /// <summary>
        /// Returns true as soon as one cell is found, and fills it only when doElimination is set,
        /// so at most one cell is handled per call.
        /// </summary>
        public override bool Execute(PuzzleState state, SuDoKuMessage message, bool doElimination)
        {
            // Reused for every unit; it is cleared before each unit is collected, so no cells
            // carry over between units.
            List<uint> unfilled = new List<uint>();
            Point ptMin = Point.Empty, ptMax = Point.Empty;

            // Created lazily so Execute still works after Dispose has set the field to null.
            if (null == _blurryList)
            {
                _blurryList = new BlurryList();
            }

            // check all boxes
            for (int n = 0; n < state.PuzzleSize; n++)
            {
                // Sets are built per number, since a set for n says nothing about n + 1, so the
                // list starts empty on each pass.
                _blurryList.Clear();

                for (int currentBox = 0; currentBox < state.PuzzleSize; currentBox++)
                {
                    // The box bounds are the range that narrowing and the addressee unit are
                    // checked against.
                    state.GetBoxMinMaxPoint(currentBox, ref ptMin, ref ptMax);
                    unfilled.Clear();

                    for (int currentBlock = 0; currentBlock < state.PuzzleSize; currentBlock++)
                    {
                        // boxIndex maps a box number and a position inside it to a cell index.
                        uint cellIndex = PuzzleState.boxIndex[currentBox, currentBlock];
                        if (!state[(int)cellIndex].HasValue)
                        {
                            unfilled.Add(cellIndex);
                        }
                        else if (state[(int)cellIndex].Value == n + 1)
                        {
                            // A box that already holds n + 1 has no candidate cells for it;
                            // clearing leaves Count at 0, so the box is skipped.
                            unfilled.Clear();
                            break;
                        }
                    }

                    if (unfilled.Count != 0)
                    {
                        // With sameBlock true, only leftovers lying in one row or one column of
                        // this box become a set.
                        ReduceUnfilledNumbersToBlurryCellSets(state, unfilled, ptMin, ptMax, n, true);
                    }
                }

                // With no stored set, this second scan is skipped for the number.
                if (0 != _blurryList.Count)
                {
                    for (int currentBox = 0; currentBox < state.PuzzleSize; currentBox++)
                    {
                        // skip boxes that hold a blurry cell set
                        bool blurryUnit = false;
                        // Units are matched by the first cell of each set; a set from the box scan
                        // lies in one box, so that cell names its box.
                        for (int i = 0; i < _blurryList.Count; i++)
                        {
                            if (state.GetBoxNumber(_blurryList[i].UnfilledNumberList[0]) == currentBox)
                            {
                                blurryUnit = true;
                                break;
                            }
                        }
                        if (blurryUnit)
                        {
                            continue;
                        }

                        // The box's open cells are collected afresh, because the list was reused
                        // while building the sets.
                        state.GetBoxMinMaxPoint(currentBox, ref ptMin, ref ptMax);
                        unfilled.Clear();

                        for (int currentBlock = 0; currentBlock < state.PuzzleSize; currentBlock++)
                        {
                            uint cellIndex = PuzzleState.boxIndex[currentBox, currentBlock];
                            if (!state[(int)cellIndex].HasValue)
                            {
                                unfilled.Add(cellIndex);
                            }
                            else if (state[(int)cellIndex].Value == n + 1)
                            {
                                unfilled.Clear();
                                break;
                            }
                        }

                        // useAffectedCells is false, so only sets that narrow this box have their
                        // actions added to the message.
                        if (unfilled.Count != 0 &&
                            ProcessUnfilledNumbers(state, unfilled, _blurryList, ptMin, ptMax, PuzzleUnit.Box,
                                                   n, message, doElimination, false))
                        {
                            return true;
                        }
                    }
                }
            }

            // check all rows
            for (int n = 0; n < state.PuzzleSize; n++)
            {
                _blurryList.Clear();

                for (int row = 0; row < state.PuzzleSize; row++)
                {
                    // Point.X is the column and Y the row, so a row spans X from 0 to PuzzleSize -
                    // 1 at Y = row.
                    ptMin = new Point(0, row);
                    ptMax = new Point(state.PuzzleSize - 1, row);

                    unfilled.Clear();

                    // Cells are stored row by row: in a 9-size puzzle, row 2 is indices 18 to 26.
                    for (uint index = (uint)(row * state.PuzzleSize); index < (uint)((row + 1) * state.PuzzleSize); index++)
                    {
                        if (!state[(int)index].HasValue)
                        {
                            unfilled.Add(index);
                        }
                        else if (state[(int)index].Value == n + 1)
                        {
                            unfilled.Clear();
                            break;
                        }
                    }

                    if (unfilled.Count != 0)
                    {
                        // With sameBlock false, only leftovers of the row that lie in one box
                        // become a set.
                        ReduceUnfilledNumbersToBlurryCellSets(state, unfilled, ptMin, ptMax, n, false);
                    }
                }

                if (0 != _blurryList.Count)
                {
                    for (int row = 0; row < state.PuzzleSize; row++)
                    {
                        // skip rows that hold a blurry cell set
                        bool blurryUnit = false;
                        for (int i = 0; i < _blurryList.Count; i++)
                        {
                            // A row is skipped when it holds the first cell of any stored set.
                            if (row == (int)state.GetRow(_blurryList[i].UnfilledNumberList[0]))
                            {
                                blurryUnit = true;
                                break;
                            }
                        }
                        if (blurryUnit)
                        {
                            continue;
                        }

                        ptMin = new Point(0, row);
                        ptMax = new Point(state.PuzzleSize - 1, row);

                        unfilled.Clear();

                        for (uint index = (uint)(row * state.PuzzleSize); index < (uint)((row + 1) * state.PuzzleSize); index++)
                        {
                            if (!state[(int)index].HasValue)
                            {
                                unfilled.Add(index);
                            }
                            else if (state[(int)index].Value == n + 1)
                            {
                                unfilled.Clear();
                                break;
                            }
                        }

                        if (unfilled.Count != 0 &&
                            ProcessUnfilledNumbers(state, unfilled, _blurryList, ptMin, ptMax, PuzzleUnit.Row,
                                                    n, message, doElimination, false))
                        {
                            return true;
                        }
                    }
                }
            }

            // check all columns
            for (int n = 0; n < state.PuzzleSize; n++)
            {
                _blurryList.Clear();

                for (int column = 0; column < state.PuzzleSize; column++)
                {
                    ptMin = new Point(column, 0);
                    ptMax = new Point(column, state.PuzzleSize - 1);

                    unfilled.Clear();

                    // Column cells are every PuzzleSize-th index starting at the column: column 4
                    // of a 9-size puzzle is 4, 13, 22, up to 76.
                    for (int index = 0; index < state.CellNumber; index += (int)state.PuzzleSize)
                    {
                        uint cellIndex = (uint)index + (uint)column;
                        if (!state[(int)cellIndex].HasValue)
                        {
                            unfilled.Add(cellIndex);
                        }
                        else if (state[(int)cellIndex].Value == n + 1)
                        {
                            unfilled.Clear();
                            break;
                        }
                    }

                    if (unfilled.Count != 0)
                    {
                        // As for rows, only leftovers lying in one box become a set.
                        ReduceUnfilledNumbersToBlurryCellSets(state, unfilled, ptMin, ptMax, n, false);
                    }
                }

                if (0 != _blurryList.Count)
                {
                    for (int column = 0; column < state.PuzzleSize; column++)
                    {
                        // skip columns that hold a blurry cell set
                        bool blurryUnit = false;
                        for (int i = 0; i < _blurryList.Count; i++)
                        {
                            // A column is skipped when it holds the first cell of any stored set.
                            if (column == (int)state.GetColumn(_blurryList[i].UnfilledNumberList[0]))
                            {
                                blurryUnit = true;
                                break;
                            }
                        }
                        if (blurryUnit)
                        {
                            continue;
                        }

                        ptMin = new Point(column, 0);
                        ptMax = new Point(column, state.PuzzleSize - 1);

                        unfilled.Clear();

                        for (int index = 0; index < state.CellNumber; index += (int)state.PuzzleSize)
                        {
                            uint cellIndex = (uint)index + (uint)column;
                            if (!state[(int)cellIndex].HasValue)
                            {
                                unfilled.Add(cellIndex);
                            }
                            else if (state[(int)cellIndex].Value == n + 1)
                            {
                                unfilled.Clear();
                                break;
                            }
                        }

                        if (unfilled.Count != 0 &&
                            ProcessUnfilledNumbers(state, unfilled, _blurryList, ptMin, ptMax, PuzzleUnit.Column,
                                                      n, message, doElimination, false))
                        {
                            return true;
                        }
                    }
                }
            }

            // No unit, for any number, was narrowed to a single cell.
            return false;
        }

        #endregion

        #region Auxiliary functions
        /// <summary>
        /// True only when every listed cell shares both the first cell's row and its box. A
        /// one-cell list passes, and a null or empty list fails.
        /// </summary>
        public bool InSameRow(PuzzleState state, List<uint> unfilled)
        {
            if (null != unfilled && unfilled.Count != 0)
            {
                int rowIndex = (int)state.GetRow(unfilled[0]);
                int boxIndex = (int)state.GetBoxNumber(unfilled[0]);

                for (int i = 1; i < unfilled.Count; i++)
                {
                    if ((rowIndex != (int)state.GetRow(unfilled[i])) ||
                        (boxIndex != (int)state.GetBoxNumber(unfilled[i])))
                    {
                        return false;
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// True only when every listed cell shares both the first cell's column and its box. A
        /// one-cell list passes, and a null or empty list fails.
        /// </summary>
        public bool InSameColumn(PuzzleState state, List<uint> unfilled)
        {
            if (null != unfilled && unfilled.Count != 0)
            {
                int column = (int)state.GetColumn(unfilled[0]);
                int boxIndex = (int)state.GetBoxNumber(unfilled[0]);

                for (int i = 1; i < unfilled.Count; i++)
                {
                    if ((column != (int)state.GetColumn(unfilled[i])) ||
                        (boxIndex != (int)state.GetBoxNumber(unfilled[i])))
                    {
                        return false;
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// True only when every listed cell lies in the first cell's box. A one-cell list passes,
        /// and a null or empty list fails.
        /// </summary>
        public bool InSameBlock(PuzzleState state, List<uint> unfilled)
        {
            if (null != unfilled && unfilled.Count != 0)
            {
                int boxIndex = state.GetBoxNumber(unfilled[0]);

                for (int i = 1; i < unfilled.Count; i++)
                {
                    if (boxIndex != state.GetBoxNumber(unfilled[i]))
                    {
                        return false;
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Check unfilled cells to find out if two situations exist:
        /// 1. If all unfilled cells are in one single line within one single box (Blurry unit cells)
        /// 2. All unfilled cells are within the range of given boundary have same unit number in given unit. (Sourcing and targeting unit are the same)
        /// </summary>
        /// <remarks>
        /// Functionality is:
        ///     BlurryList.RABlurryList = RelatedActions.unit = this.unit (which belongs to unfilled.cells)
        ///     BlurryList.RABlurryList = RelatedActions.addresserCell = this.unfilledCell
        /// or, if blurryCell is true
        ///     BlurryList.RABlurryList = RelatedActions.unit = another blurry unit
        ///     BlurryList.RABlurryList = RelatedActions.addresserCell = this.unfilled.cells that related to the given blurry unit
        ///     BlurryList.RABlurryList = RelatedActions.relatedActions = link to the another blurry unit, of which RelatedActions.unit = this.unit and .addresserCell = this.unfilled.cells
        /// </remarks>
        public bool ReduceUnfilledNumbersToBlurryCellSets(PuzzleState state, List<uint> unfilled,
                                                         Point ptMin, Point ptMax,
                                                         int n, bool sameBlock)
        {
            // Holds one RelatedActions for each placed copy of n + 1 that
            // TryToReduceUnfilledNumber accepts; they are stored with the set for later messages.
            List<RelatedActions> raList = new List<RelatedActions>();
            // Stays Unknown unless the list lines up. Row and Column are set only when sameBlock
            // is true and Box only when it is false, so the final test amounts to checking for a
            // value other than Unknown.
            PuzzleUnit blurryCellPuzzleUnit = PuzzleUnit.Unknown;

            // Every cell holding n + 1 is tried in index order. If the number is placed nowhere,
            // no alignment check runs and the method returns false.
            for (int i = 0; i < state.CellNumber; i++)
            {
                if (state[i].HasValue && (state[i].Value == n + 1))
                {
                    int rowIndex = (int)state.GetRow((uint)i);
                    int columnIndex = (int)state.GetColumn((uint)i);
                    int boxIndex = (int)state.GetBoxNumber((uint)i);

                    List<uint> tmpUnfilledList = null;
                    PuzzleUnit tmpUnit = PuzzleUnit.Unknown;

                    // The same unfilled list is handed to TryToReduceUnfilledNumber, and the
                    // alignment checks below read it afterwards.
                    if (TryToReduceUnfilledNumber(state, unfilled, ptMin, ptMax, rowIndex, columnIndex, boxIndex,
                                                  ref tmpUnfilledList, ref tmpUnit))
                    {
                        List<uint> addresserCell = new List<uint>();
                        addresserCell.Add((uint)i);
                        UnitNumberPair addresserUnit = GetUnitNumberPair(state, tmpUnit, (uint)i);
                        UnitNumberPair addresseeUnit = new UnitNumberPair();
                        // The addressee is the scanned unit, read from the range: a range inside
                        // one box counts as a box; otherwise it is tested as a row, then as a
                        // column.
                        if (state.SameBox(ptMin, ptMax))
                        {
                            addresseeUnit.puzzleUnit = PuzzleUnit.Box;
                            addresseeUnit.unitNumber = state.GetBoxNumber(ptMin);
                        }
                        else if (state.SameRow(ptMin, ptMax))
                        {
                            addresseeUnit.puzzleUnit = PuzzleUnit.Row;
                            addresseeUnit.unitNumber = ptMin.Y;
                        }
                        else if (state.SameColumn(ptMin, ptMax))
                        {
                            addresseeUnit.puzzleUnit = PuzzleUnit.Column;
                            addresseeUnit.unitNumber = ptMin.X;
                        }

                        RelatedActions ra = new RelatedActions(tmpUnfilledList, addresserCell, addresserUnit, addresseeUnit);
                        raList.Add(ra);
                    }

                    // The check runs after each placed copy, so the scan stops at the first copy
                    // after which the list lines up; later copies are not tried.
                    if (sameBlock)
                    {
                        if (InSameRow(state, unfilled))
                        {
                            blurryCellPuzzleUnit = PuzzleUnit.Row;
                            break;
                        }
                        if (InSameColumn(state, unfilled))
                        {
                            blurryCellPuzzleUnit = PuzzleUnit.Column;
                            break;
                        }
                    }
                    else
                    {
                        if (InSameBlock(state, unfilled))
                        {
                            blurryCellPuzzleUnit = PuzzleUnit.Box;
                            break;
                        }
                    }
                }
            }

            if ( (sameBlock && (PuzzleUnit.Row == blurryCellPuzzleUnit || PuzzleUnit.Column == blurryCellPuzzleUnit))
                 ||
                 (PuzzleUnit.Box == blurryCellPuzzleUnit) )
            {
                // The set keeps its narrowing actions, its cells, and the unit they line up in,
                // taken from the first cell.
                BlurryStructure bs = new BlurryStructure();
                bs.RABlurryList = raList;
                bs.UnfilledNumberList = CloneUIGenericList(unfilled);
                UnitNumberPair unp = GetUnitNumberPair(state, blurryCellPuzzleUnit, unfilled[0]);
                bs.UNPair = unp;
                _blurryList.Add(bs);
                return true;
            }

            return false;
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Only managed state is released; with disposing false nothing is done.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (null != _blurryList)
                {
                    ((IDisposable)_blurryList).Dispose();
                    _blurryList = null;
                }
            }
        }

        /// <summary>
        /// Releases the list and tells the runtime that no finalization is needed for this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
