using System;
using System.Collections.Generic;
using System.Drawing;
using Syrobex.iSudoku.Utilities;
using Syrobex.iSudoku.ElementType;

namespace Syrobex.iSudoku.Techniques
{
    /// <summary>
    /// This class describes a combined pointing-out technique 
    /// that is derived from pointing-out technique.
    /// </summary>
    internal class CombinedPOETechnique : BlurryPOETechnique
    {
        // P'ublic members:
        /// <summary>
        /// Gets the difficulty level.
        /// </summary>
        /// <value>
        /// The difficulty level.
        /// </value>
        public override uint DifficultyLevel
        {
            get { return 5; }
        }
        /// <summary>
        /// Returns a string that represents this combined pointing-out technique.
        /// </summary>
        /// <returns>
        /// A string that represents this combined pointing-out technique.
        /// </returns>
        public override string ToString()
        {
            return ResourceHelper.CombinedPOEText;
        }
        /// <summary>
        /// Executes the combined pointing-out technique.
        /// </summary>
        /// <param name="state">The state of a puzzle.</param>
        /// <param name="message">A reference to the SudokuMessage class.</param>
        /// <param name="doElimination">
        /// Determines a value that, if true, indicates that an elimination is called.
        /// Otherwise, elimination is not called and a value 0 is executed.
        /// </param>
        /// <returns>
        /// true if the combined pointing-out technique is completed; otherwise, false.
        /// </returns>
        public override bool Execute(PuzzleState state, SudokuMessage message,
            bool doElimination)
        {
            int box, num;
            List<uint> unfListRef = new List<uint>();

            if (_blurryList == null)
                _blurryList = new BlurryList();

            for (num = 0; num < state.PuzzleSize; ++num)
            {
                for (box = 0; box < state.PuzzleSize; ++box)
                {
                    _blurryList.Clear();

                    Point boxLower = default(Point);
                    Point boxUpper = default(Point);

                    state.GetBoxMinMaxPoint(box, ref boxLower, ref boxUpper);

                    GetAllUnfilledNumbersInUnit(state, PuzzleUnit.Box, box, num, unfListRef);

                    if (unfListRef.Count != 0)
                    {
                        bool r = ReduceUnfilledNumbersToCombinedCellSets(state, box, num, true)
                            && ProcessUnfilledNumbers
                            (state, unfListRef, _blurryList, boxLower, boxUpper,
                            PuzzleUnit.Box, num, message, doElimination, false);

                        if (!r)
                        {
                            // Rows that give no step leave the columns to try, on a fresh list.
                            _blurryList.Clear();
                            GetAllUnfilledNumbersInUnit(state, PuzzleUnit.Box, box, num, unfListRef);
                            r = ReduceUnfilledNumbersToCombinedCellSets(state, box, num, false)
                                && ProcessUnfilledNumbers
                                (state, unfListRef, _blurryList, boxLower, boxUpper,
                                PuzzleUnit.Box, num, message, doElimination, false);

                            if (!r)
                                continue;
                        }

                        IDisposable listHandler = unfListRef as IDisposable;

                        if (listHandler != null)
                            listHandler.Dispose();

                        return true;
                    }
                }
            }

            IDisposable handler = unfListRef as IDisposable;

            if (handler != null)
                handler.Dispose();

            return false;
        }
        /// <summary>
        /// Tries to reduce the UnfilledNumberList to combined cell sets by analysing 
        /// the relationship between the list and the usable-number-list or actions in 
        /// a cell. If the UnfilledNumberList is successfully reduced, return true; 
        /// Otherwise, false.
        /// </summary>
        /// <remarks>
        /// The algorithm is different from its original version. It avoids saving duplicate 
        /// lists in a list array.
        /// </remarks>
        /// <param name="state">The state of a puzzle.</param>
        /// <param name="box">The number of a box.</param>
        /// <param name="n">A number.</param>
        /// <param name="sameRow">
        /// Determines a value that indicates whether a row is considered as
        /// a reduction. If it's false, a column will be considered.
        /// </param>
        /// <returns>
        /// true if the UnfilledNumberList is successfully reduced; 
        /// otherwise, false.
        /// </returns>
        /// <seealso cref="GetPartnerBlocks"/>
        /// <seealso cref="GetAllUnfilledNumbersInUnit"/>
        /// <seealso cref="TryToReduceUnfilledNumber"/>
        /// <seealso cref="IsCombined"/>
        /// <seealso cref="CloneUIGenericList"/>
        /// <seealso cref="ClearRAListArray"/>
        /// <seealso cref="ClearUIListArray"/>
        public bool ReduceUnfilledNumbersToCombinedCellSets(
            PuzzleState state, int box, int n, bool sameRow)
        {
            int[] parArray = GetPartnerBlocks(state, box, sameRow);
            List<RelatedActions>[] list = new List<RelatedActions>[parArray.Length];
            List<uint>[] listCur = new List<uint>[parArray.Length];
            int i = 0;

            for (; i < parArray.Length; ++i)
            {
                List<RelatedActions> t = new List<RelatedActions>();
                List<uint> tuf = new List<uint>();

                GetAllUnfilledNumbersInUnit
                    (state, PuzzleUnit.Box, parArray[i], n, tuf);

                Point boxLower = default(Point);
                Point boxUpper = default(Point);

                state.GetBoxMinMaxPoint(parArray[i], ref boxLower, ref boxUpper);

                if (tuf.Count == 0)
                {
                    listCur[i] = null;
                    list[i] = null;
                    continue;
                }

                for (int cell = 0; cell < state.CellNumber; ++cell)
                {
                    if (state[cell].HasValue && state[cell].Value == (n + 1))
                    {
                        int row = (int)state.GetRow((uint)cell);
                        int column = (int)state.GetColumn((uint)cell);
                        int boxNum = state.GetBoxNumber((uint)cell);

                        List<uint> resReference = null;
                        PuzzleUnit foundUnit = PuzzleUnit.Unknown;

                        bool r = TryToReduceUnfilledNumber(state, tuf,
                            boxLower, boxUpper, row, column, boxNum,
                            ref resReference, ref foundUnit);

                        if (r == false)
                            continue;

                        List<uint> cellList = new List<uint>();

                        // Adds a cell that contains the usable number.
                        cellList.Add((uint)cell);

                        // Gets an unit-and-number pair that is in the state.
                        UnitNumberPair a = GetUnitNumberPair(state, foundUnit, (uint)cell);
                        UnitNumberPair b = default(UnitNumberPair);

                        if (state.SameBox(boxLower, boxUpper))
                        {
                            // A box that contains the usable number.
                            b.puzzleUnit = PuzzleUnit.Box;
                            b.unitNumber = state.GetBoxNumber(boxLower);
                        }
                        else if (state.SameRow(boxLower, boxUpper))
                        {
                            // A row that contains the usable number.
                            b.puzzleUnit = PuzzleUnit.Row;
                            b.unitNumber = boxLower.Y;
                        }
                        else if (state.SameColumn(boxLower, boxUpper))
                        {
                            // A column that contains the usable number.
                            b.puzzleUnit = PuzzleUnit.Column;
                            b.unitNumber = boxLower.X;
                        }

                        RelatedActions ra = new RelatedActions(resReference, cellList, a, b);

                        t.Add(ra);
                    }
                }

                list[i] = t;
                listCur[i] = tuf;
            }

            int count = 0;
            for (int x = 0; x < list.Length; ++x)
            {
                if (list[x] != null && list[x].Count != 0)
                    ++count;
            }

            if (count > 1)
            {
                List<UnitNumberPair> nextNode = IsCombined(state, listCur, sameRow);
                if (nextNode != null)
                {
                    count = 0;
                    for (int x = 0; x < list.Length; ++x)
                    {
                        if (list[x] != null && list[x].Count != 0)
                        {
                            BlurryStructure temp = new BlurryStructure();

                            temp.RABlurryList = list[x];
                            temp.UnfilledNumberList = CloneUIGenericList(listCur[x]);

                            UnitNumberPair t = nextNode[count++];

                            temp.UNPair = t;

                            _blurryList.Add(temp);

                            if (count >= nextNode.Count)
                                count = nextNode.Count - 1;
                        }
                    }

                    ClearUIListArray(listCur);

                    return true;
                }
            }

            ClearUIListArray(listCur);
            ClearRAListArray(list);
            return false;
        }
        /// <summary>
        /// Gets all partner boxes that the specified block will combine with horizontally 
        /// or vertically.
        /// </summary>
        /// <param name="state">The state of a puzzle.</param>
        /// <param name="block">The number of a block.</param>
        /// <param name="sameRow">
        /// Determines a value that indicates whether a row is considered as
        /// a reduction. If it's false, a column will be considered.
        /// </param>
        /// <returns>
        /// An integer array that contains all partner boxes.
        /// </returns>
        public int[] GetPartnerBlocks(PuzzleState state, int block, bool sameRow)
        {
            int[] arrayRef;

            if (sameRow)
            {
                // Calculates how many horizontal partners the specified block has.
                int hP = state.PuzzleSize / state.BoxSize.Width;
                // Declares an array to save all candidate blocks.
                arrayRef = new int[hP - 1];
                // Gets the row number of the block.
                int row = block / hP;
                int tempCount = 0;

                for (int x = 0; x < state.PuzzleSize; ++x)
                {
                    if (x / hP == row && x != block)
                    {
                        arrayRef[tempCount++] = x;
                        if (tempCount == arrayRef.Length)
                            break;
                    }
                }
            }
            else
            {
                // Calculates how many vertical partners the specified block has.
                int vP = state.PuzzleSize / state.BoxSize.Height;
                // Declares an array to save all candidate blocks.
                arrayRef = new int[vP - 1];
                // Calculates how many blocks a block row holds.
                int hP = state.PuzzleSize / state.BoxSize.Width;
                // Gets the column number of the block.
                int column = block % hP;
                int tempCount = 0;

                for (int x = 0; x < state.PuzzleSize; ++x)
                {
                    if (x % hP == column && x != block)
                    {
                        arrayRef[tempCount++] = x;
                        if (tempCount == arrayRef.Length)
                            break;
                    }
                }
            }

            return arrayRef;
        }
        /// <summary>
        /// Determines whether the list of UnfilledNumberList through analysing  
        /// the unfilledArray are in the same row or in the same column. If it's true, 
        /// the function returns a new list that contains row or column numbers;
        /// Otherwise, null.
        /// </summary>
        /// <param name="state">The state of a puzzle.</param>
        /// <param name="unfilledArray">
        /// An UnfilledNumberList array that will be analysed.
        /// </param>
        /// <param name="checkRow">
        /// Determines a value that indicates whether a row is considered as
        /// a reduction. If it's false, a column will be considered.
        /// </param>
        /// <returns>
        /// A new list that contains row or column numbers, or null.
        /// </returns>
        public List<UnitNumberPair> IsCombined(
            PuzzleState state, List<uint>[] unfilledArray, bool checkRow)
        {
            List<uint> indexList = new List<uint>();
            IDisposable handler;
            // Only the boxes that still have cells for the number take lines.
            int boxCount = 0;
            for (int x = 0; x < unfilledArray.Length; ++x)
            {
                if (unfilledArray[x] != null)
                    ++boxCount;
            }

            for (int x = 0; x < unfilledArray.Length; ++x)
            {
                List<uint> temp = unfilledArray[x];

                if (temp != null)
                {
                    for (int y = 0; y < temp.Count; ++y)
                    {
                        int nextValue;

                        if (checkRow)
                            nextValue = (int)state.GetRow(temp[y]);
                        else
                            nextValue = (int)state.GetColumn(temp[y]);

                        // If the UnitNumber is not in the IndexList, add it to the list.
                        if (indexList.IndexOf((uint)nextValue) == -1)
                            indexList.Add((uint)nextValue);

                        // When a row or column is found and its number is more than 
                        // the boxes in unfilledArray, the array is not connected.
                        if (indexList.Count > boxCount)
                        {
                            handler = indexList as IDisposable;

                            if (handler != null)
                                handler.Dispose();

                            return null;
                        }
                    }
                }
            }

            // The condition is strange that Count can be zero only under a certain condition 
            // that a cell reduction has been happened.
            // Example: 2x2-box
            // 1 .
            // . 4
            // Count is one when checking a column.
            if (indexList.Count > 1)
            {
                UnitNumberPair tempValue = new UnitNumberPair();

                if (!checkRow)
                    tempValue.puzzleUnit = PuzzleUnit.Column;
                else
                    tempValue.puzzleUnit = PuzzleUnit.Row;

                List<UnitNumberPair> result = new List<UnitNumberPair>();

                for (int x = 0; x < indexList.Count; ++x)
                {
                    tempValue.unitNumber = (int)indexList[x];
                    result.Add(tempValue);
                }

                handler = indexList as IDisposable;

                if (handler != null)
                    handler.Dispose();

                return result;
            }

            handler = indexList as IDisposable;

            if (handler != null)
                handler.Dispose();

            return null;
        }
        // P'rotected members:
        /// <summary>
        /// Invoked when this instance is being removed from memory by the garbage collector.
        /// </summary>
        /// <param name="b">true to release both managed and unmanaged resources; 
        /// false to release only unmanaged resources.</param>
        protected override void Dispose(bool b)
        {
            if (b)
            {
                try { ClearBlurryListObj(); }
                finally { base.Dispose(true); }
            }
            else
                base.Dispose(false);
        }
        // Private members:
        /// <summary>
        /// Clears the memory of the _blurryList member.
        /// </summary>
        private void ClearBlurryListObj()
        {
            BlurryList tempRef = _blurryList;
            if (tempRef != null)
            {
                (tempRef as IDisposable).Dispose();
                _blurryList = null;
            }
        }

        /// <summary>
        /// Clears the memory of the unfilled array.
        /// </summary>
        /// <param name="uiListArray">
        /// An UnfilledNumberList array that will be analysed.
        /// </param>
        private void ClearUIListArray(List<uint>[] uiListArray)
        {
            if (uiListArray != null)
            {
                int size = uiListArray.Length;

                if (size != 0)
                {
                    for (int x = 0; x < size; ++x)
                    {
                        IDisposable handler = uiListArray[x] as IDisposable;

                        if (handler != null)
                            handler.Dispose();

                        uiListArray[x] = null;
                    }
                }
            }
        }
        /// <summary>
        /// Clears the memory of the RelatedActions Array.
        /// </summary>
        /// <param name="raListArray">A RelatedActions array.</param>
        private void ClearRAListArray(List<RelatedActions>[] raListArray)
        {
            if (raListArray != null)
            {
                int size = raListArray.Length;

                if (size != 0)
                {
                    for (int x = 0; x < size; ++x)
                    {
                        IDisposable handler = raListArray[x] as IDisposable;

                        if (handler != null)
                            handler.Dispose();

                        raListArray[x] = null;
                    }
                }
            }
        }
        // F#ields:
        /// <summary>
        /// A reference to the blurry list.
        /// </summary>
        private BlurryList _blurryList = null;
    }
}
