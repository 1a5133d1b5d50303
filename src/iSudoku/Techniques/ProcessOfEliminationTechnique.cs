/*
 * Looks for a digit that, within one box, row or column, has only one empty cell left where it can
 * go once the cells that other units rule out are removed, and then reports or places that digit.
 * Execute checks boxes, then rows, then columns. For each digit not yet in the unit, it gathers
 * the unit's empty cell indices and hands them to ProcessUnfilledNumbers. That method narrows the
 * list with any blurry-list entries and then with placed copies of the digit through
 * ProcessBasicElimination. Once a single cell remains, it records related actions in the message
 * and, when asked, writes the digit. Each call stops at the first success, so it yields at most
 * one placement.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using Syrobex.iSudoku.ElementType;
using Syrobex.iSudoku.Utilities;

namespace Syrobex.iSudoku.Techniques
{
    internal class ProcessOfEliminationTechnique : DirectTechnique
    {
        public override uint DifficultyLevel { get { return 2; } }

        public override string ToString()
        {
            return ResourceHelper.ProcessOfEliminationText;
        }

        /// <summary>
        /// Returns true at the first unit that narrows to one cell and false when no box, row or
        /// column does. message and doElimination are passed on unchanged, so the digit is written
        /// only when doElimination is true.
        /// </summary>
        public override bool Execute(PuzzleState state, SudokuMessage message,
            bool doElimination)
        {
            // One list is reused for every unit and digit and cleared before each scan; it holds
            // cell indices, not digits.
            var unfilledNumbers = new List<uint>();

            for (var box = 0; box < state.PuzzleSize; ++box)
            {
                Point boxMin = Point.Empty, boxMax = Point.Empty;

                state.GetBoxMinMaxPoint(box, ref boxMin, ref boxMax);

                // find unfilled numbers

                for (var number = 0; number < state.PuzzleSize; ++number)
                {
                    unfilledNumbers.Clear();

                    for (var i = 0; i < state.PuzzleSize; ++i)
                    {
                        // boxIndex maps a box and a position inside it to a cell index in the flat
                        // grid.
                        var index = PuzzleState.boxIndex[box, i];

                        if (!state[(int)index].HasValue)
                            unfilledNumbers.Add(index);
                        else if (state[(int)index].Value == number + 1)
                        {
                            // The digit (number + 1, because number is zero-based) already sits in
                            // this unit, so there is nothing to place; emptying the list makes the
                            // Count check below skip it.
                            unfilledNumbers.Clear();
                            break;
                        }
                    }

                    // A null blurry list means only placed digits are used to narrow the cells,
                    // and false for useAffectedCells keeps the plain message form.
                    if (unfilledNumbers.Count != 0 &&
                        ProcessUnfilledNumbers(state, unfilledNumbers, null, boxMin, boxMax,
                            PuzzleUnit.Box, number, message, doElimination, false))
                    {
                        return true;
                    }
                }
            }

            // Rows are stored one after another, so each row starts at a multiple of PuzzleSize.
            // In a 9x9 grid, startIndex 27 gives row 3 and the range (0,3) to (8,3), with X as
            // column and Y as row.
            for (var startIndex = 0; startIndex < state.CellNumber; startIndex += state.PuzzleSize)
            {
                var row = startIndex / state.PuzzleSize;
                var ptMin = new Point(0, row);
                var ptMax = new Point(state.PuzzleSize - 1, row);

                for (var number = 0; number < state.PuzzleSize; ++number)
                {
                    unfilledNumbers.Clear();

                    for (var index = startIndex; index < startIndex + state.PuzzleSize; ++index)
                    {
                        if (!state[(int)index].HasValue)
                            unfilledNumbers.Add((uint)index);
                        else if (state[(int)index].Value == number + 1)
                        {
                            unfilledNumbers.Clear();
                            break;
                        }
                    }

                    if (unfilledNumbers.Count != 0 &&
                        ProcessUnfilledNumbers(state, unfilledNumbers, null, ptMin, ptMax,
                            PuzzleUnit.Row, number, message, doElimination, false))
                    {
                        return true;
                    }
                }
            }

            for (var column = 0; column < state.PuzzleSize; ++column)
            {
                var ptMin = new Point(column, 0);
                var ptMax = new Point(column, state.PuzzleSize - 1);

                for (var number = 0; number < state.PuzzleSize; ++number)
                {
                    unfilledNumbers.Clear();

                    // Stepping by PuzzleSize walks down one column: for column 2 of a 9x9 grid the
                    // indices are 2, 11, 20 and so on up to 74.
                    for (var offset = 0; offset < state.CellNumber; offset += (int)state.PuzzleSize)
                    {
                        uint index = (uint)(offset + column);

                        if (!state[(int)index].HasValue)
                            unfilledNumbers.Add(index);
                        else if (state[(int)index].Value == number + 1)
                        {
                            unfilledNumbers.Clear();
                            break;
                        }
                    }

                    if (unfilledNumbers.Count != 0 &&
                        ProcessUnfilledNumbers(state, unfilledNumbers, null, ptMin, ptMax, 
                            PuzzleUnit.Column, number, message, doElimination, false))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Narrows unfilled, the empty cells of the unit from ptMin to ptMax where digit n + 1 may
        /// still go, and succeeds when exactly one cell is left. The helpers shrink this same list,
        /// which is why its Count is read again after each of them. n is zero-based; the value
        /// reported and written is n + 1.
        /// </summary>
        protected bool ProcessUnfilledNumbers(PuzzleState state, List<uint> unfilled, BlurryList blurryList, Point ptMin,
            Point ptMax, PuzzleUnit puzzleUnit, int n, SudokuMessage message, bool doElimination, bool useAffectedCells)
        {
            List<RelatedActions> collectionRA = null;
            ArrayList affectedCellList = null;

            // prepare blurry list

            if (blurryList != null && blurryList.Count != 0)
            {
                // duplicate related actions of the blurry list

                if (message != null && useAffectedCells)
                {
                    // With useAffectedCells, every blurry entry's related actions are copied up
                    // front, whether or not that entry narrows the cells.
                    if (collectionRA == null)
                        collectionRA = new List<RelatedActions>();

                    for (var i = 0; i < blurryList.Count; ++i)
                    {
                        for (var j = 0; j < blurryList[i].RABlurryList.Count; ++j)
                        {
                            collectionRA.Add(blurryList[i].RABlurryList[j].Clone());
                        } 
                    }
                }

                for (var i = 0; i < blurryList.Count; ++i)
                {
                    // Each blurry entry names one unit through its UNPair; only the matching one
                    // of row, column or box is set, and the other two stay -1.
                    int row = -1, column = -1, box = -1;

                    switch (blurryList[i].UNPair.puzzleUnit)
                    {
                        case PuzzleUnit.Row:
                            row = blurryList[i].UNPair.unitNumber;
                            break;
                        case PuzzleUnit.Column:
                            column = blurryList[i].UNPair.unitNumber;
                            break;
                        case PuzzleUnit.Box:
                            box = blurryList[i].UNPair.unitNumber;
                            break;
                    }

                    List<uint> reducedList = null;
                    PuzzleUnit pu = PuzzleUnit.Unknown;

                    // TryToReduceUnfilledNumber hands back reducedList and the unit type pu
                    // through its ref arguments; both feed the related action built below.
                    if (TryToReduceUnfilledNumber(state, unfilled, ptMin, ptMax, row, column, box, 
                        ref reducedList, ref pu))
                    {
                        // save the unfilled list and related actions
                        if (message != null)
                        {
                            if (collectionRA == null)
                                collectionRA = new List<RelatedActions>();

                            // Without useAffectedCells, only entries that actually narrowed the
                            // cells contribute their actions, and they are copied here.
                            if (!useAffectedCells)
                            {
                                for (var j = 0; j < blurryList[i].RABlurryList.Count; ++j)
                                {
                                    collectionRA.Add(blurryList[i].RABlurryList[j].Clone());
                                }
                            }

                            // The action pairs reducedList with a copy of the entry's cells, and
                            // the unit of the entry's first cell with the unit being tested.
                            var oldUnfilled = CloneUIGenericList(blurryList[i].UnfilledNumberList);
                            var ptPairOld = GetUnitNumberPair(state, pu, oldUnfilled[0]);
                            var ptPairNew = OnRangeGetUnitNumberPair(state, ptMin, ptMax);
                            var Ra = new RelatedActions(reducedList, oldUnfilled, ptPairOld, ptPairNew);

                            collectionRA.Add(Ra);
                        }
                    }

                    // Once one cell is left, further entries cannot change the outcome.
                    if (unfilled.Count == 1)
                        break;
                }
            }

            // process elimination

            List<RelatedActions> singleActionList = null;
            List<uint> unfilledBackup = null;

            // If only one cell is present from the start, no further elimination is needed, so no
            // backup is kept and RemoveExcessRelatedActions is skipped later.
            if (unfilled.Count != 1)
            {
                // The copy keeps the cells as they were before basic elimination, so the recorded
                // actions can be pruned against it afterwards.
                unfilledBackup = CloneUIGenericList(unfilled);

                ProcessBasicElimination(state, unfilled, ref singleActionList, ptMin, ptMax, n);
            }

            // Success only when exactly one cell remains. With two or more left, nothing is
            // recorded or written and false is returned.
            if (unfilled.Count == 1)
            {
                // save the message
                if (message != null)
                {
                    // remove excess actions
                    if (unfilledBackup != null)
                        RemoveExcessRelatedActions(state, unfilledBackup, ptMin, ptMax, ref singleActionList);

                    // Save unfilled list in affected cell list.
                    if (useAffectedCells)
                    {
                        // Affected cells are all cells of every blurry entry, collected whether or
                        // not that entry narrowed the list.
                        affectedCellList = new ArrayList();

                        if (blurryList != null)
                        {
                            for (var i = 0; i < blurryList.Count; ++i)
                            {
                                for (var j = 0; j < blurryList[i].UnfilledNumberList.Count; ++j)
                                    affectedCellList.Add(blurryList[i].UnfilledNumberList[j]);
                            }
                        }
                    }

                    // Save related actions
                    if (collectionRA != null)
                    {
                        // Blurry-list actions are placed after the basic elimination actions, each
                        // one as a clone.
                        for (int i = 0; i < collectionRA.Count; i++)
                        {
                            if (singleActionList == null)
                                singleActionList = new List<RelatedActions>();

                            singleActionList.Add(collectionRA[i].Clone());
                        }
                    }

                    var unfilledArray = new uint[1];
                    unfilledArray[0] = unfilled[0];
                    var affectedUnits = new PuzzleUnit[1];
                    affectedUnits[0] = puzzleUnit;

                    // The reported and placed digit is n + 1; for example, n = 4 reports cell
                    // unfilled[0] and, with doElimination, writes 5 into it.
                    TechniqueBase.SaveMessage(message, this, unfilledArray, affectedUnits, 
                        affectedCellList, n+1, singleActionList);
                }

                // do the elimination
                if (doElimination)
                {
                    state[(int)unfilled[0]] = new SudokuByte(((byte)(n + 1)));
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Scans the whole grid for cells already holding n + 1 and lets each one's row, column and
        /// box rule cells out of unfilled. It records one related action per placed digit that
        /// removed something, with that placed cell as the action's source. It stops once one cell
        /// is left, so later copies of the digit are not examined; raList is created on first use
        /// and stays null if nothing was removed.
        /// </summary>
        protected void ProcessBasicElimination(PuzzleState state, List<uint> unfilled,
            ref List<RelatedActions> raList, Point ptMin, Point ptMax, int n)
        {
            for (uint i = 0; i < state.CellNumber; ++i)
            {
                if (state[(int)i].HasValue && state[(int)i].Value == n + 1)
                {
                    var row = (int)state.GetRow(i);
                    var column = (int)state.GetColumn(i);
                    var box = state.GetBoxNumber(i);

                    List<uint> reducedList = null;
                    PuzzleUnit pu = PuzzleUnit.Unknown;
                    
                    if (TryToReduceUnfilledNumber(state, unfilled, ptMin, ptMax, row, column, box, 
                        ref reducedList, ref pu))
                    {
                        var newList = new List<uint>();

                        newList.Add(i);
                        var ptPairOld = GetUnitNumberPair(state, pu, i);
                        var ptPairNew = OnRangeGetUnitNumberPair(state, ptMin, ptMax);
                        var Ra = new RelatedActions(reducedList, newList, ptPairOld, ptPairNew);

                        if (raList == null)
                            raList = new List<RelatedActions>();

                        raList.Add(Ra);
                    }

                    if (unfilled.Count == 1)
                        break;
                }
            }
        }
    }
}
