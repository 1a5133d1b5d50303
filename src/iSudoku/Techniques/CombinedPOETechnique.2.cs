/*
 * Finds where a digit's candidates in a box are forced by the box's partner boxes. For each digit,
 * box and direction, it looks at the other boxes in the same band (rows) or stack (columns). It
 * passes each placed copy of the digit to TryToReduceUnfilledNumber for those boxes, then asks
 * IsCombined whether the remaining candidates of the partner boxes span at least two, but no more,
 * rows or columns than there are boxes holding candidates. On success,
 * ReduceUnfilledNumbersToCombinedCellSets stores one BlurryStructure per reduced partner box in
 * _blurryList, and Execute hands that list to the inherited ProcessUnfilledNumbers for the box
 * itself. _blurryList is shared state: it is rebuilt before every attempt and released in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using Syrobex.iSuDoKu.ElementType;

namespace Syrobex.iSuDoKu.Techniques
{
    internal class CombinedPOETechnique : BlurryPOETechnique
    {
        /// <summary>
        /// Created lazily in Execute, cleared before each box and direction attempt, and disposed
        /// and nulled in Dispose. Because it is private, derived techniques keep their own list.
        /// </summary>
        private BlurryList _blurryList;

        public override uint DifficultyLevel => 5;

        public override bool Execute(PuzzleState state, SuDoKuMessage message, bool doElimination)
        {
            // Holds cell indices of the digit's remaining candidate positions in the current box,
            // refilled by GetAllUnfilledNumbersInUnit on each attempt.
            List<uint> unfilled = new List<uint>();
            if (this._blurryList == null)
                this._blurryList = new BlurryList();
            Point boxMinPoint = new Point();
            Point boxMaxPoint = new Point();
            // index is the zero-based digit, since ReduceUnfilledNumbersToCombinedCellSets
            // compares placed values against index + 1. Digits are the outer loop, so the lowest
            // digit that yields a result wins.
            for (int index = 0; index < (int) state.PuzzleSize; ++index)
            {
                for (int box = 0; box < (int) state.PuzzleSize; ++box)
                {
                    // Cleared first so that structures from an earlier box or digit cannot reach
                    // this attempt.
                    this._blurryList.Clear();
                    state.GetBoxMinMaxPoint(box, ref boxMinPoint, ref boxMaxPoint);
                    this.GetAllUnfilledNumbersInUnit(state, PuzzleUnit.Box, box, index, unfilled);
                    // The short-circuit order matters. The reduction fills _blurryList, so
                    // ProcessUnfilledNumbers only runs with a list built for this box and digit,
                    // and only if the box still has candidates. Passing true picks the partner
                    // boxes that share this box's rows.
                    if (unfilled.Count != 0 && this.ReduceUnfilledNumbersToCombinedCellSets(state, box, index, true) && this.ProcessUnfilledNumbers(state, unfilled, this._blurryList, boxMinPoint, boxMaxPoint, PuzzleUnit.Box, index, message, doElimination, false))
                    {
                        return true;
                    }
                    this._blurryList.Clear();
                    // The rows' attempt may have shortened the list, so the columns start afresh.
                    this.GetAllUnfilledNumbersInUnit(state, PuzzleUnit.Box, box, index, unfilled);
                    // Same attempt, this time with the partner boxes that share this box's
                    // columns.
                    if (unfilled.Count != 0 && this.ReduceUnfilledNumbersToCombinedCellSets(state, box, index, false) && this.ProcessUnfilledNumbers(state, unfilled, this._blurryList, boxMinPoint, boxMaxPoint, PuzzleUnit.Box, index, message, doElimination, false))
                    {
                        return true;
                    }
                }
            }
            // No digit, box or direction led to a result.
            return false;
        }

        /// <summary>关联块中相同位置的候选数形成组合关系，以此消去候选数。
        ///  </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool ReduceUnfilledNumbersToCombinedCellSets(
            PuzzleState state,
            int box,
            int n,
            [MarshalAs(UnmanagedType.U1)] bool sameRow)
        {
            // One slot per partner box in the two arrays below, both indexed alike.
            int[] partnerBlocks = this.GetPartnerBlocks(state, box, sameRow);
            int length1 = partnerBlocks.Length;
            List<RelatedActions>[] raListArray = new List<RelatedActions>[length1];
            List<uint>[] unfilledArray = new List<uint>[length1];
            int index1 = 0;
            // With only one box per band, the partner array is empty and the loop is skipped.
            if (0 < length1)
            {
                do
                {
                    List<RelatedActions> raList = new List<RelatedActions>();
                    List<uint> unfilled = new List<uint>();
                    this.GetAllUnfilledNumbersInUnit(state, PuzzleUnit.Box, partnerBlocks[index1], n, unfilled);
                    Point boxMinPoint1 = new Point();
                    Point boxMaxPoint1 = new Point();
                    state.GetBoxMinMaxPoint(partnerBlocks[index1], ref boxMinPoint1, ref boxMaxPoint1);
                    // A partner box with no candidates for the digit gets null in both arrays.
                    // Later loops and IsCombined skip null slots, and such a box does not count
                    // toward IsCombined's line limit.
                    if (unfilled.Count == 0)
                    {
                        unfilledArray[index1] = (List<uint>) null;
                        raListArray[index1] = (List<RelatedActions>) null;
                    }
                    else
                    {
                        // Each cell holding the digit (value n + 1) is tried against this partner
                        // box. Every success becomes one RelatedActions entry holding the cells
                        // returned, the placed cell, the unit reported for that cell, and a unit
                        // describing the partner box's extent.
                        for (int index2 = 0; index2 < (int) state.CellNumber; ++index2)
                        {
                            if (state[index2].HasValue)
                            {
                                if (state[index2].Value == n + 1)
                                {
                                    int row = (int) state.GetRow((uint) index2);
                                    int column = (int) state.GetColumn((uint) index2);
                                    int boxNumber = state.GetBoxNumber((uint) index2);
                                    List<uint> cellList = (List<uint>) null;
                                    PuzzleUnit unit = PuzzleUnit.Unknown;
                                    if (this.TryToReduceUnfilledNumber(state, unfilled, boxMinPoint1, boxMaxPoint1, row, column, boxNumber, ref cellList, ref unit))
                                    {
                                        List<uint> list = new List<uint>();
                                        list.Add((uint) index2);
                                        UnitNumberPair unitNumberPair1 = TechniqueBase.GetUnitNumberPair(state, unit, (uint) index2);
                                        UnitNumberPair unitNumberPair2 = new UnitNumberPair();
                                        // The extent is classified from its corner points, testing
                                        // box, then row, then column. If none matches, the pair
                                        // keeps its default value.
                                        if (state.SameBox(boxMinPoint1, boxMaxPoint1))
                                        {
                                            unitNumberPair2.puzzleUnit = PuzzleUnit.Box;
                                            unitNumberPair2.unitNumber = state.GetBoxNumber(boxMinPoint1);
                                        }
                                        else if (state.SameRow(boxMinPoint1, boxMaxPoint1))
                                        {
                                            unitNumberPair2.puzzleUnit = PuzzleUnit.Row;
                                            unitNumberPair2.unitNumber = (int) boxMinPoint1.Y;
                                        }
                                        else if (state.SameColumn(boxMinPoint1, boxMaxPoint1))
                                        {
                                            unitNumberPair2.puzzleUnit = PuzzleUnit.Column;
                                            unitNumberPair2.unitNumber = (int) boxMinPoint1.X;
                                        }
                                        RelatedActions relatedActions = new RelatedActions(cellList, list, unitNumberPair1, unitNumberPair2);
                                        raList.Add(relatedActions);
                                    }
                                }
                            }
                        }
                        // Stored even when empty; the count below only counts lists that have
                        // entries.
                        raListArray[index1] = raList;
                        unfilledArray[index1] = unfilled;
                    }
                    ++index1;
                }
                while (index1 < partnerBlocks.Length);
            }
            // num counts the partner boxes where at least one placed digit produced a reduction.
            // The combination is only tried when two or more did.
            int num = 0;
            int index3 = 0;
            if (0 < raListArray.Length)
            {
                do
                {
                    if (raListArray[index3] != null && raListArray[index3].Count != 0)
                        ++num;
                    ++index3;
                }
                while (index3 < raListArray.Length);
                if (num > 1)
                {
                    // IsCombined looks at every non-null candidate list, including boxes without
                    // reductions, and returns one pair per distinct row or column, or null.
                    List<UnitNumberPair> unitNumberPairList = this.IsCombined(state, unfilledArray, sameRow);
                    if (unitNumberPairList != null)
                    {
                        int index2 = 0;
                        int index4 = 0;
                        if (0 < raListArray.Length)
                        {
                            // Each reduced partner box takes the next line pair in order. Once the
                            // pairs run out, index2 stays pinned to the last one. Example: pairs
                            // for rows 1 and 2 and three reduced boxes give rows 1, 2, 2.
                            do
                            {
                                if (raListArray[index4] != null && raListArray[index4].Count != 0)
                                {
                                    BlurryStructure blurryStructure = new BlurryStructure();
                                    blurryStructure.RABlurryList = raListArray[index4];
                                    // Cloned so that the structure owns its own list; the array
                                    // slots are nulled just below.
                                    blurryStructure.UnfilledNumberList = this.CloneUIGenericList(unfilledArray[index4]);
                                    UnitNumberPair unitNumberPair = unitNumberPairList[index2];
                                    ++index2;
                                    blurryStructure.UNPair = unitNumberPair;
                                    this._blurryList.Add(blurryStructure);
                                    if (index2 >= unitNumberPairList.Count)
                                        index2 = unitNumberPairList.Count - 1;
                                }
                                ++index4;
                            }
                            while (index4 < raListArray.Length);
                        }
                        // On success only the candidate arrays are cleared. The RelatedActions
                        // lists are now referenced by the structures in _blurryList, so
                        // raListArray is left intact.
                        this.ClearUIListArray(unfilledArray);
                        return true;
                    }
                }
            }
            // On failure nothing was handed to _blurryList, so both arrays are cleared.
            this.ClearUIListArray(unfilledArray);
            this.ClearRAListArray(raListArray);
            return false;
        }

        /// <summary>获得参考块的伙伴块数组。
        ///  </summary>
        public int[] GetPartnerBlocks(
          PuzzleState state,
          int block,
          [MarshalAs(UnmanagedType.U1)] bool sameRow)
        {
            int[] partnerBlocks;
            if (sameRow)
            {
                var boxSize = state.BoxSize;
                // width is the number of boxes across a band (puzzle size divided by box width).
                // Boxes are taken as numbered row by row, so block / width is the band. Example:
                // in a 9x9 grid with 3-wide boxes, block 4 is in band 1, with partners 3 and 5.
                int width = (int) state.PuzzleSize / boxSize.Width;
                partnerBlocks = new int[width - 1];
                int num1 = block / width;
                int index = 0;
                int num2 = 0;
                if (0U < state.PuzzleSize)
                {
                    do
                    {
                        if (num2 / width == num1 && num2 != block)
                        {
                            partnerBlocks[index] = num2;
                            ++index;
                        }
                        // Stops once the array is full, so at most width - 1 boxes are written.
                        if (index == partnerBlocks.Length)
                            break;
                        ++num2;
                    }
                    while ((int) num2 < (int) state.PuzzleSize);
                }
            }
            else
            {
                var boxSize = state.BoxSize;
                // The size is the number of boxes down one stack, minus one, and block % width is
                // the stack. Example: in a 9x9 grid with 3x3 boxes, block 4 is in stack 1, with
                // partners 1 and 7.
                partnerBlocks = new int[(int) state.PuzzleSize / boxSize.Height - 1];
                boxSize = state.BoxSize;
                int width = (int) state.PuzzleSize / boxSize.Width;
                int num1 = block % width;
                int index = 0;
                int num2 = 0;
                if (0U < state.PuzzleSize)
                {
                    do
                    {
                        if (num2 % width == num1 && num2 != block)
                        {
                            partnerBlocks[index] = num2;
                            ++index;
                        }
                        if (index == partnerBlocks.Length)
                            break;
                        ++num2;
                    }
                    while ((int) num2 < (int) state.PuzzleSize);
                }
            }
            return partnerBlocks;
        }

        /// <summary>检查从给定块传入的候选数列表数组是否可以联合，以便能够进行置顶致删操作。
        ///  </summary>
        public List<UnitNumberPair> IsCombined(
          PuzzleState state,
          List<uint>[] unfilledArray,
          [MarshalAs(UnmanagedType.U1)] bool checkRow)
        {
            List<uint> numList = new List<uint>();
            // boxCount is the number of partner boxes with any candidates. It is the most distinct
            // lines their candidates may occupy.
            int boxCount = 0;
            foreach (List<uint> boxUnfilled in unfilledArray)
            {
                if (boxUnfilled != null)
                    ++boxCount;
            }
            int index1 = 0;
            if (0 < unfilledArray.Length)
            {
                do
                {
                    List<uint> unfilled = unfilledArray[index1];
                    if (unfilled != null)
                    {
                        int index2 = 0;
                        if (0 < unfilled.Count)
                        {
                            do
                            {
                                int num;
                                if (checkRow)
                                    num = (int) state.GetRow(unfilled[index2]);
                                else
                                    num = (int) state.GetColumn(unfilled[index2]);
                                // Collects each distinct row (checkRow) or column of the candidate
                                // cells, and returns null as soon as they span more lines than
                                // boxCount. Example: two boxes with candidates only in rows 1 and
                                // 2 pass; a candidate in a third row fails.
                                if (numList.IndexOf((uint) num) == -1)
                                    numList.Add((uint) num);
                                if (numList.Count > boxCount)
                                    return (List<UnitNumberPair>) null;
                                ++index2;
                            }
                            while (index2 < unfilled.Count);
                        }
                    }
                    ++index1;
                }
                while (index1 < unfilledArray.Length);
            }
            // A single line is rejected. Two or more lines give one pair each, in the order first
            // met, all of one unit kind.
            if (numList.Count > 1)
            {
                UnitNumberPair unitNumberPair = new UnitNumberPair();
                unitNumberPair.puzzleUnit = !checkRow ? PuzzleUnit.Column : PuzzleUnit.Row;
                List<UnitNumberPair> unitNumberPairList = new List<UnitNumberPair>();
                int index2 = 0;
                if (0 < numList.Count)
                {
                    do
                    {
                        unitNumberPair.unitNumber = (int) numList[index2];
                        unitNumberPairList.Add(unitNumberPair);
                        ++index2;
                    }
                    while (index2 < numList.Count);
                }
                return unitNumberPairList;
            }
            return (List<UnitNumberPair>) null;
        }

        /// <summary>
        /// With b set, the list is released first and base.Dispose(true) runs in finally even if
        /// that throws. Otherwise only the base is called.
        /// </summary>
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool b)
        {
            if (!b)
            {
                base.Dispose(false);
            }
            else
            {
                try
                {
                    this.DisposeBlurryList();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Nulls the field after disposing, so a second call does nothing.
        /// </summary>
        private void DisposeBlurryList()
        {
            if (this._blurryList == null)
                return;
            ((IDisposable) this._blurryList).Dispose();
            this._blurryList = (BlurryList) null;
        }

        /// <summary>
        /// Nulls every slot, first disposing any element that is IDisposable. A null or empty array
        /// returns at once.
        /// </summary>
        private void ClearUIListArray(List<uint>[] uiListArray)
        {
            if (uiListArray == null)
                return;
            int length = uiListArray.Length;
            if (length == 0)
                return;
            int index = 0;
            if (0 >= length)
                return;
            do
            {
                IDisposable disposable = uiListArray[index] as IDisposable;
                if (disposable != null)
                    disposable.Dispose();
                uiListArray[index] = (List<uint>) null;
                ++index;
            }
            while (index < uiListArray.Length);
        }

        /// <summary>
        /// Same as ClearUIListArray, for RelatedActions lists. It is called only on failure,
        /// because on success those lists live on in _blurryList.
        /// </summary>
        private void ClearRAListArray(List<RelatedActions>[] raListArray)
        {
            if (raListArray == null)
                return;
            int length = raListArray.Length;
            if (length == 0)
                return;
            int index = 0;
            if (0 >= length)
                return;
            do
            {
                IDisposable disposable = raListArray[index] as IDisposable;
                if (disposable != null)
                    disposable.Dispose();
                raListArray[index] = (List<RelatedActions>) null;
                ++index;
            }
            while (index < raListArray.Length);
        }
    }
}
