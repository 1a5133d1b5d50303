/*
 * Finds a cell that is the only place left for a number in a box, row or column. Execute walks
 * every box, then every row, then every column; for each number not yet in the unit it collects
 * the unit's empty cells and calls ProcessUnfilledNumbers. That method first narrows the list with
 * any blurry sets it is given, then with each placed copy of the number through
 * ProcessBasicElimination. When exactly one cell remains, it records a message with the related
 * actions and, if asked, writes the value. Narrowing goes through TryToReduceUnfilledNumber on the
 * same list, so its count is re-read after each call, and the first cell found ends the whole
 * search.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;

using Syrobex.iSuDoKu;
using Syrobex.iSuDoKu.ElementType;

namespace Syrobex.iSuDoKu.Techniques
{
    /// <summary>
    /// Technique called Process of Elimination.
    /// </summary>
    internal class ProcessOfEliminationTechnique : DirectTechnique
    {
        /// <summary>
        /// Base ranking; the blurry subclass returns 3.
        /// </summary>
        public override uint DifficultyLevel
        {
            get { return 2; }
        }

        #region Implement Technique

        /// <summary>
        /// Here the outer loop is the unit and the inner loop the number, so each box tries every
        /// number before the next box is visited.
        /// </summary>
        public override bool Execute(PuzzleState state, SuDoKuMessage message, bool doElimination)
        {
            List<uint> unfilled = new List<uint>();

            Point ptMin = Point.Empty, ptMax = Point.Empty;

            // check box by box
            for (int boxNum = 0; boxNum < state.PuzzleSize; boxNum++)
            {
                // Box bounds depend only on the box, so they are fetched once per box.
                state.GetBoxMinMaxPoint(boxNum, ref ptMin, ref ptMax);

                for (int n = 0; n < state.PuzzleSize; n++)
                {
                    unfilled.Clear();

                    // check unfilled cells in a box
                    for (int index = 0; index < state.PuzzleSize; index++)
                    {
                        uint cellIndex = PuzzleState.boxIndex[boxNum, index];
                        if (!state[(int)cellIndex].HasValue)
                        {
                            unfilled.Add(cellIndex);
                        }
                        else if (state[(int)cellIndex].Value == n + 1)
                        {
                            // A number already in the unit needs no search; clearing the list
                            // leaves it empty, so the number is skipped.
                            unfilled.Clear();
                            break;
                        }
                    }

                    if (unfilled.Count != 0)
                    {
                        // No blurry sets are passed, so only placed copies of the number narrow
                        // the list.
                        if (ProcessUnfilledNumbers(state, unfilled, null, ptMin, ptMax, PuzzleUnit.Box,
                                                   n, message, doElimination, false))
                        {
                            return true;
                        }
                    }
                }
            }

            // check all rows
            for (int row = 0; row < state.PuzzleSize; row++)
            {
                // The range covers the whole row: X from 0 to PuzzleSize - 1 at Y = row.
                ptMin = new Point(0, row);
                ptMax = new Point(state.PuzzleSize - 1, row);

                for (int n = 0; n < state.PuzzleSize; n++)
                {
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

                    if (unfilled.Count != 0)
                    {
                        if (ProcessUnfilledNumbers(state, unfilled, null, ptMin, ptMax, PuzzleUnit.Row,
                                                   n, message, doElimination, false))
                        {
                            return true;
                        }
                    }
                }
            }

            // check all columns
            for (int column = 0; column < state.PuzzleSize; column++)
            {
                // The range covers the whole column: Y from 0 to PuzzleSize - 1 at X = column.
                ptMin = new Point(column, 0);
                ptMax = new Point(column, state.PuzzleSize - 1);

                for (int n = 0; n < state.PuzzleSize; n++)
                {
                    unfilled.Clear();

                    // Steps by PuzzleSize, so the indices visited are column, column + PuzzleSize,
                    // and so on below CellNumber.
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
                        if (ProcessUnfilledNumbers(state, unfilled, null, ptMin, ptMax, PuzzleUnit.Column,
                                                   n, message, doElimination, false))
                        {
                            return true;
                        }
                    }
                }
            }

            // No unit holds a number with exactly one cell left.
            return false;
        }

        #endregion

        /// <summary>
        /// Process unfilled cells in a unit to find single numbers. 
        /// </summary>
        /// <returns>True if a single number found. False if no single numbers found.</returns>
        protected bool ProcessUnfilledNumbers(PuzzleState state, List<uint> unfilled, BlurryList blurryList,
                                              Point ptMin, Point ptMax, 
                                              PuzzleUnit puzzleUnit, int n, 
                                              SuDoKuMessage message, bool doElimination, bool useAffectedCells)
        {
            // Actions from blurry sets are kept apart from those of basic elimination and are
            // appended to them only when a cell is found.
            List<RelatedActions> raList_blurryCell = null;
            List<RelatedActions> raList_eliminationCell = null;
            // Stays null unless useAffectedCells is set and a message is wanted.
            ArrayList affectedCells = null;

            if (null != blurryList && blurryList.Count != 0)
            {
                // With useAffectedCells, every blurry set's actions are copied up front, whether
                // or not the set narrows this unit; otherwise only sets that narrow it are copied
                // below.
                if (null != message && useAffectedCells)
                {
                    if (null == raList_blurryCell)
                    {
                        raList_blurryCell = new List<RelatedActions>();
                    }

                    for (int i = 0; i < blurryList.Count; i++)
                    {
                        for (int j = 0; j < blurryList[i].RABlurryList.Count; j++)
                        {
                            raList_blurryCell.Add(blurryList[i].RABlurryList[j].Clone());
                        }
                    }
                }

                for (int i = 0; i < blurryList.Count; i++)
                {
                    List<uint> unfilled_blurryToBlurry = null;
                    PuzzleUnit puzzleUnit_blurryToBlurry = PuzzleUnit.Unknown;

                    // The two unit kinds the set does not belong to stay -1, so
                    // TryToReduceUnfilledNumber is given only the set's own unit.
                    int rowIndex_newRange = -1;
                    int columnIndex_newRange = -1;
                    int boxIndex_newRange = -1;
                    // convert unit to int index value
                    switch (blurryList[i].UNPair.puzzleUnit)
                    {
                        case PuzzleUnit.Row: rowIndex_newRange = (int)blurryList[i].UNPair.unitNumber; break;
                        case PuzzleUnit.Column: columnIndex_newRange = (int)blurryList[i].UNPair.unitNumber; break;
                        case PuzzleUnit.Box: boxIndex_newRange = (int)blurryList[i].UNPair.unitNumber; break;
                        case PuzzleUnit.Unknown:
                        default:
                            break;
                    }

                    // The blurry set stands in for a placed value: its row, column or box narrows
                    // the list as a placed copy would.
                    if (TryToReduceUnfilledNumber(state, unfilled, ptMin, ptMax, rowIndex_newRange, columnIndex_newRange, boxIndex_newRange,
                                              ref unfilled_blurryToBlurry, ref puzzleUnit_blurryToBlurry))
                    {
                        if (null != message)
                        {
                            if (null == raList_blurryCell)
                            {
                                raList_blurryCell = new List<RelatedActions>();
                            }

                            if (!useAffectedCells)
                            {
                                for (int j = 0; j < blurryList[i].RABlurryList.Count; j++)
                                {
                                    raList_blurryCell.Add(blurryList[i].RABlurryList[j].Clone());
                                }
                            }

                            List<uint> tmpUnfilledList = CloneUIGenericList(blurryList[i].UnfilledNumberList);
                            UnitNumberPair addresserUnit = GetUnitNumberPair(state, puzzleUnit_blurryToBlurry, tmpUnfilledList[0]);
                            // The blurry set is the addresser and the scanned range the addressee;
                            // the addresser's unit kind comes from the reduction.
                            UnitNumberPair addresseeUnit = OnRangeGetUnitNumberPair(state, ptMin, ptMax);
                            RelatedActions raList = new RelatedActions(unfilled_blurryToBlurry, tmpUnfilledList, addresserUnit, addresseeUnit);
                            raList_blurryCell.Add(raList);
                        }
                    }

                    // Stops once the blurry sets have left a single cell; the remaining sets are
                    // not tried.
                    if (1 == unfilled.Count)
                    {
                        break;
                    }
                }
            }

            // Holds the list as it was before basic elimination, for pruning unneeded actions. It
            // stays null when the blurry sets alone left one cell, and then no pruning is done.
            List<uint> tmp_unfilled = null;
            if (1 != unfilled.Count)
            {
                tmp_unfilled = CloneUIGenericList(unfilled);
                ProcessBasicElimination(state, unfilled, ref raList_eliminationCell, ptMin, ptMax, n);
            }

            // A list left with no cells, or with more than one, means no single was found, and
            // false is returned.
            if (1 == unfilled.Count)
            {
                if (null != message)
                {
                    if (null != tmp_unfilled)
                    {
                        RemoveExcessRelatedActions(state, tmp_unfilled, ptMin, ptMax, ref raList_eliminationCell);
                    }

                    // Every cell of every blurry set is reported as affected, whether or not that
                    // set narrowed this unit.
                    if (useAffectedCells)
                    {
                        affectedCells = new ArrayList();

                        if (null != blurryList)
                        {
                            for (int i = 0; i < blurryList.Count; i++)
                            {
                                for (int j =0; j < blurryList[i].UnfilledNumberList.Count; j++)
                                {
                                    affectedCells.Add(blurryList[i].UnfilledNumberList[j]);
                                }
                            }
                        }
                    }

                    // Blurry actions are appended after the basic-elimination actions, so the
                    // combined list is in that order.
                    if (null != raList_blurryCell)
                    {
                        for (int i = 0; i < raList_blurryCell.Count; i++)
                        {
                            if (null == raList_eliminationCell)
                            {
                                raList_eliminationCell = new List<RelatedActions>();
                            }
                            raList_eliminationCell.Add(raList_blurryCell[i].Clone());
                        }
                    }

                    // The message names only the single remaining cell, with the value n + 1.
                    uint[] unfilledArray = new uint[]{unfilled[0]};
                    SaveMessage(message, this, unfilledArray, puzzleUnit,
                                affectedCells, n + 1, raList_eliminationCell);
                }

                if (doElimination)
                {
                    // n is zero-based, so the value written ranges from 1 to PuzzleSize.
                    state[(int)unfilled[0]] = new SuDoKuByte((byte)(n + 1)); // count from 0, the same as cell value
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Narrows unfilled against every cell holding n + 1 and records one RelatedActions for
        /// each cell for which TryToReduceUnfilledNumber succeeds. raList is created only when the
        /// first action is recorded, so it can stay null.
        /// </summary>
        protected void ProcessBasicElimination(PuzzleState state, List<uint> unfilled, ref List<RelatedActions> raList,
                                               Point ptMin, Point ptMax, int n)
        {
            for (int i = 0; i < state.CellNumber; i++)
            {
                if (state[i].HasValue && (state[i].Value == n + 1))
                {
                    int row = (int)state.GetRow((uint)i);
                    int column = (int)state.GetColumn((uint)i);
                    int boxNum = (int)state.GetBoxNumber((uint)i);

                    List<uint> tmpUnfilledList = null;
                    PuzzleUnit tmpUnit = PuzzleUnit.Unknown;

                    if (TryToReduceUnfilledNumber(state, unfilled, ptMin, ptMax, row, column, boxNum,
                                                  ref tmpUnfilledList, ref tmpUnit))
                    {
                        List<uint> addresserCell = new List<uint>();
                        addresserCell.Add((uint)i);
                        UnitNumberPair addresserUnit = GetUnitNumberPair(state, tmpUnit, (uint)i);
                        // The addressee unit is derived from the scanned range.
                        UnitNumberPair addresseeUnit = OnRangeGetUnitNumberPair(state, ptMin, ptMax);

                        RelatedActions ra = new RelatedActions(tmpUnfilledList, addresserCell, addresserUnit, addresseeUnit);
                        if (null == raList)
                        {
                            raList = new List<RelatedActions>();
                        }
                        raList.Add(ra);
                    }

                    // Placed copies after the list is down to one cell are not tried, so the
                    // record holds only the actions up to that point.
                    if (1 == unfilled.Count)
                    {
                        break;
                    }
                }
            }
        }
    }
}
