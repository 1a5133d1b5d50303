/*
 * Looks for a rectangle per digit: two rows whose candidates for the digit, after basic
 * elimination, sit in exactly two cells in the same two columns. The same search is then run with
 * columns and rows swapped. For each rectangle, PrepareBlurryList builds two BlurryStructure
 * entries, one per crossing line, in this class's own _blurryList. Every box holding none of the
 * four corners is then passed to ProcessUnfilledNumbers with that list, and the first success ends
 * Execute. The row pass finishes before the column pass starts, and the list is rebuilt for each
 * rectangle and released in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using Syrobex.iSuDoKu.ElementType;

namespace Syrobex.iSuDoKu.Techniques
{
    internal sealed class RectanglePOETechnique : CombinedPOETechnique
    {
        /// <summary>
        /// Separate from the base's private list of the same name. Only this class's Execute,
        /// PrepareBlurryList and Dispose use it.
        /// </summary>
        private BlurryList _blurryList;

        public override uint DifficultyLevel => 6;

        [return: MarshalAs(UnmanagedType.U1)]
    public sealed override bool Execute(PuzzleState state, SuDoKuMessage message, [MarshalAs(UnmanagedType.U1)] bool doElimination)
        {
            // unfilled1 holds the first line's candidate cells for the digit and unfilled2 those
            // of a later line. The RelatedActions lists start null and are passed to
            // ProcessBasicElimination by ref.
            List<uint> unfilled1 = new List<uint>();
            List<uint> unfilled2 = new List<uint>();
            List<RelatedActions> raList1 = (List<RelatedActions>) null;
            List<RelatedActions> raList2 = (List<RelatedActions>) null;
            Point minPoint = new Point();
            Point maxPoint = new Point();
            // index1 is the zero-based digit. Looping over digits on the outside makes lower
            // digits win.
            for (int index1 = 0; index1 < (int) state.PuzzleSize; ++index1)
            {
                for (int row = 0; row < (int) state.PuzzleSize; ++row)
                {
                    this.GetAllUnfilledNumbersInUnit(state, PuzzleUnit.Row, row, index1, unfilled1);
                    if (unfilled1.Count != 0)
                    {
                        // Bounds span this whole row, from column 0 to the last column, as (x, y)
                        // points.
                        minPoint = new Point(0, row);
                        maxPoint = new Point((int) state.PuzzleSize - 1, row);
                        // Cleared so that reductions recorded for an earlier row do not attach to
                        // this one.
                        if (raList1 != null)
                            raList1.Clear();
                        // A line with exactly two candidates is used as is. Otherwise basic
                        // elimination runs first, and the count is checked again because only a
                        // two-cell line can supply a corner pair.
                        if (unfilled1.Count != 2)
                            this.ProcessBasicElimination(state, unfilled1, ref raList1, minPoint, maxPoint, index1);
                        if (unfilled1.Count == 2)
                        {
                            // Sorting one row's cell indices orders them by column, so [0] is the
                            // left corner and [1] the right. The column match below depends on
                            // this.
                            unfilled1.Sort();
                            // Only later rows are paired, so each pair of rows is tried once.
                            for (int index3 = row + 1; index3 < (int) state.PuzzleSize; ++index3)
                            {
                                this.GetAllUnfilledNumbersInUnit(state, PuzzleUnit.Row, index3, index1, unfilled2);
                                if (unfilled2.Count != 0)
                                {
                                    Point maxPoint1 = new Point(0, index3);
                                    Point maxPoint2 = new Point((int) state.PuzzleSize - 1, index3);
                                    if (raList2 != null)
                                        raList2.Clear();
                                    if (unfilled2.Count != 2)
                                        this.ProcessBasicElimination(state, unfilled2, ref raList2, maxPoint1, maxPoint2, index1);
                                    if (unfilled2.Count == 2)
                                    {
                                        unfilled2.Sort();
                                        // The rectangle matches when both sorted pairs lie in the
                                        // same two columns. Example: row 1 with cells in columns 2
                                        // and 7, and row 5 also in columns 2 and 7.
                                        if ((int) state.GetColumn(unfilled2[0]) == (int) state.GetColumn(unfilled1[0]) && (int) state.GetColumn(unfilled2[1]) == (int) state.GetColumn(unfilled1[1]))
                                        {
                                            this.PrepareBlurryList(state, unfilled1, raList1, unfilled2, raList2, PuzzleUnit.Row);
                                            List<uint> unfilled3 = new List<uint>();
                                            for (int index4 = 0; index4 < (int) state.PuzzleSize; ++index4)
                                            {
                                                byte nIndex = (byte) index4;
                                                // Only boxes containing none of the four corner
                                                // cells are tested.
                                                if (!state.InBox(unfilled1[0], nIndex) && !state.InBox(unfilled1[1], nIndex) && !state.InBox(unfilled2[0], nIndex) && !state.InBox(unfilled2[1], nIndex))
                                                {
                                                    this.GetAllUnfilledNumbersInUnit(state, PuzzleUnit.Box, index4, index1, unfilled3);
                                                    if (unfilled3.Count != 0)
                                                    {
                                                        // minPoint and maxPoint now hold the box bounds; the
                                                        // next row iteration resets them before they are
                                                        // used again.
                                                        state.GetBoxMinMaxPoint(index4, ref minPoint, ref maxPoint);
                                                        // The final argument is true here, while
                                                        // CombinedPOETechnique passes false.
                                                        if (this.ProcessUnfilledNumbers(state, unfilled3, this._blurryList, minPoint, maxPoint, PuzzleUnit.Box, index1, message, doElimination, true))
                                                        {
                                                            return true;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Reset between passes so that leftovers from the row pass cannot reach the column
            // pass.
            unfilled1.Clear();
            unfilled2.Clear();
            if (raList1 != null)
                raList1.Clear();
            if (raList2 != null)
                raList2.Clear();
            // The column pass mirrors the row pass with rows and columns swapped.
            for (int index1 = 0; index1 < (int) state.PuzzleSize; ++index1)
            {
                for (int column = 0; column < (int) state.PuzzleSize; ++column)
                {
                    this.GetAllUnfilledNumbersInUnit(state, PuzzleUnit.Column, column, index1, unfilled1);
                    if (unfilled1.Count != 0)
                    {
                        minPoint = new Point(column, 0);
                        maxPoint = new Point(column, (int) state.PuzzleSize - 1);
                        if (raList1 != null)
                            raList1.Clear();
                        if (unfilled1.Count != 2)
                            this.ProcessBasicElimination(state, unfilled1, ref raList1, minPoint, maxPoint, index1);
                        if (unfilled1.Count == 2)
                        {
                            // Within one column, ascending cell indices mean ascending rows, so
                            // [0] is the top corner.
                            unfilled1.Sort();
                            for (int index3 = column + 1; index3 < (int) state.PuzzleSize; ++index3)
                            {
                                this.GetAllUnfilledNumbersInUnit(state, PuzzleUnit.Column, index3, index1, unfilled2);
                                if (unfilled2.Count != 0)
                                {
                                    Point maxPoint1 = new Point(index3, 0);
                                    Point maxPoint2 = new Point(index3, (int) state.PuzzleSize - 1);
                                    if (raList2 != null)
                                        raList2.Clear();
                                    if (unfilled2.Count != 2)
                                        this.ProcessBasicElimination(state, unfilled2, ref raList2, maxPoint1, maxPoint2, index1);
                                    if (unfilled2.Count == 2)
                                    {
                                        unfilled2.Sort();
                                        // Matches when both columns have their two candidates in
                                        // the same two rows.
                                        if ((int) state.GetRow(unfilled2[0]) == (int) state.GetRow(unfilled1[0]) && (int) state.GetRow(unfilled2[1]) == (int) state.GetRow(unfilled1[1]))
                                        {
                                            this.PrepareBlurryList(state, unfilled1, raList1, unfilled2, raList2, PuzzleUnit.Column);
                                            List<uint> unfilled3 = new List<uint>();
                                            for (int index4 = 0; index4 < (int) state.PuzzleSize; ++index4)
                                            {
                                                byte nIndex = (byte) index4;
                                                if (!state.InBox(unfilled1[0], nIndex) && !state.InBox(unfilled1[1], nIndex) && !state.InBox(unfilled2[0], nIndex) && !state.InBox(unfilled2[1], nIndex))
                                                {
                                                    this.GetAllUnfilledNumbersInUnit(state, PuzzleUnit.Box, index4, index1, unfilled3);
                                                    if (unfilled3.Count != 0)
                                                    {
                                                        state.GetBoxMinMaxPoint(index4, ref minPoint, ref maxPoint);
                                                        if (this.ProcessUnfilledNumbers(state, unfilled3, this._blurryList, minPoint, maxPoint, PuzzleUnit.Box, index1, message, doElimination, true))
                                                        {
                                                            return true;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // No rectangle in either direction led to a result.
            return false;
        }

        /// <summary>初始化blurryList。
        ///  </summary>
        public void PrepareBlurryList(
          PuzzleState state,
          List<uint> unfilled,
          List<RelatedActions> raList,
          List<uint> unfilled2,
          List<RelatedActions> raList2,
          PuzzleUnit unit)
        {
            // Reuses and clears the list if it exists, otherwise creates it. Either way it ends
            // with exactly two structures.
            BlurryList blurryList = this._blurryList;
            if (blurryList == null)
                this._blurryList = new BlurryList();
            else
                blurryList.Clear();
            // The first structure pairs the two [0] corners and carries the first line's
            // RelatedActions.
            BlurryStructure blurryStructure1 = new BlurryStructure();
            blurryStructure1.RABlurryList = raList;
            blurryStructure1.UnfilledNumberList = new List<uint>();
            blurryStructure1.UnfilledNumberList.Add(unfilled[0]);
            blurryStructure1.UnfilledNumberList.Add(unfilled2[0]);
            // The unit is the crossing direction: a row rectangle gives a Column pair and a column
            // rectangle gives a Row pair, numbered from the corner cell.
            if (unit == PuzzleUnit.Row)
            {
                blurryStructure1.UNPair.puzzleUnit = PuzzleUnit.Column;
                blurryStructure1.UNPair.unitNumber = (int) state.GetColumn(unfilled[0]);
            }
            else
            {
                blurryStructure1.UNPair.puzzleUnit = PuzzleUnit.Row;
                blurryStructure1.UNPair.unitNumber = (int) state.GetRow(unfilled[0]);
            }
            this._blurryList.Add(blurryStructure1);
            // The second structure does the same for the two [1] corners, with the second line's
            // RelatedActions.
            BlurryStructure blurryStructure2 = new BlurryStructure();
            blurryStructure2.RABlurryList = raList2;
            blurryStructure2.UnfilledNumberList = new List<uint>();
            blurryStructure2.UnfilledNumberList.Add(unfilled[1]);
            blurryStructure2.UnfilledNumberList.Add(unfilled2[1]);
            if (unit == PuzzleUnit.Row)
            {
                blurryStructure2.UNPair.puzzleUnit = PuzzleUnit.Column;
                blurryStructure2.UNPair.unitNumber = (int) state.GetColumn(unfilled[1]);
            }
            else
            {
                blurryStructure2.UNPair.puzzleUnit = PuzzleUnit.Row;
                blurryStructure2.UNPair.unitNumber = (int) state.GetRow(unfilled[1]);
            }
            this._blurryList.Add(blurryStructure2);
        }

        /// <summary>
        /// Releases this class's own list before the base releases its state.
        /// </summary>
        protected sealed override void Dispose([MarshalAs(UnmanagedType.U1)] bool b)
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

        private void DisposeBlurryList()
        {
            // Nulls the field after disposing, so repeated disposal does nothing.
            BlurryList blurryList = this._blurryList;
            if (blurryList == null)
                return;
            ((IDisposable) blurryList).Dispose();
            this._blurryList = (BlurryList) null;
        }
    }
}
