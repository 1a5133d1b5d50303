/*
 * Finds, for each digit, units whose empty cells line up in a single row or column segment or
 * inside a single box, records each such group, then tests the other units against those groups to
 * rule out candidates or place the digit. Execute runs three passes in a fixed order: boxes, then
 * rows, then columns. It stops at the first unit where ProcessUnfilledNumbers reports a step, so
 * each call finds at most one step. For each digit and pass, the shared _blurryList is cleared,
 * filled by ReduceUnfilledNumbersToBlurryCellSets, and only then read by the target loop. The
 * InSame helpers decide whether a cell list counts as aligned.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Syrobex.iSudoku.Utilities;
using ET = Syrobex.iSudoku.ElementType;

namespace Syrobex.iSudoku.Techniques
{
    /// <summary>
    /// Keeps one BlurryList across calls. It is created on the first Execute and reused for every
    /// digit and pass, and disposing the technique disposes that list.
    /// </summary>
    internal class BlurryPOETechnique : ProcessOfEliminationTechnique, IDisposable
    {
        #region Private Fields
        /// <summary>
        /// Groups found for the current digit and pass. They are meaningful only between the Clear
        /// at the top of a digit's loop and the end of that loop, and they are left in place when
        /// Execute returns early.
        /// </summary>
        private BlurryList _blurryList;
        #endregion
        #region Private Methods
        /// <summary>
        /// Disposes the list and nulls the field, so the next Execute builds a new one. A second
        /// call does nothing because of the null check.
        /// </summary>
        private void ReleaseBlurryList()
        {
            if (this._blurryList != null)
            {
                this._blurryList.Dispose();
                this._blurryList = null;
            }
        }
        #endregion
        #region Public Properties
        public override uint DifficultyLevel
        {
            get
            {
                return 3;
            }
        }
        #endregion
        #region Public Methods
        public override string ToString()
        {
            return ResourceHelper.BlurryPOEText;
        }

        /// <summary>
        /// Digit n is tested as the value n+1, so n runs from 0 to PuzzleSize-1. message and
        /// doElimination go straight to ProcessUnfilledNumbers. Returns true as soon as one unit
        /// yields a step, and false only after all three passes find nothing.
        /// </summary>
        public override bool Execute(PuzzleState state, ET.SudokuMessage message, bool doElimination)
        {
            // One list serves every unit scan and is cleared before each, so its contents describe
            // only the unit scanned last.
            List<uint> unfilled = new List<uint>();
            Point pt2;
            Point pt;
            // pt and pt2 hold the lowest and highest corner of the current unit, with X as column
            // and Y as row.
            pt2 = new Point();
            pt = new Point();
            // Created on first use, so a disposed technique can run again.
            if (this._blurryList == null)
            {
                this._blurryList = new BlurryList();
            }

            // 遍历所有的区域
            for (int n = 0; n < state.PuzzleSize; n++)
            {
                // Groups left from the previous digit describe a different value, so the list is
                // emptied for each digit.
                this._blurryList.Clear();

                // 查找每个区域中结果为n+1的单元格，如果存在就跳过该区域
                for (int box = 0; box < state.PuzzleSize; box++)
                {
                    // Fills pt and pt2 with the box's corners.
                    // ReduceUnfilledNumbersToBlurryCellSets later uses them to name the unit the
                    // group came from.
                    state.GetBoxMinMaxPoint(box, ref pt, ref pt2);
                    unfilled.Clear();
                    for (int cellIndex = 0; cellIndex < state.PuzzleSize; cellIndex++)
                    {
                        // boxIndex maps a box and a position inside it to a cell number.
                        uint cell = PuzzleState.boxIndex[box, cellIndex];
                        ET.SudokuByte value = state[(int)cell];
                        if (value.HasValue)
                        {
                            if (value.Value == (n + 1))
                            {
                                // A box that already holds the digit has no open place for it, so
                                // the list is emptied and the box yields no group.
                                unfilled.Clear();
                                break;
                            }
                        }
                        else
                        {
                            // Every empty cell is collected, whatever its candidates. The placed
                            // copies of the digit are weighed against these cells later, in
                            // ReduceUnfilledNumbersToBlurryCellSets.
                            unfilled.Add(cell);
                        }
                    }
                    if (0 < unfilled.Count)
                    {
                        // With sameBlock true, a box becomes a group only when its open cells end
                        // up in one row or one column segment.
                        this.ReduceUnfilledNumbersToBlurryCellSets(state, unfilled, pt, pt2, n, true);
                    }
                }

                if (0 < this._blurryList.Count)
                {
                    for (int box = 0; box < state.PuzzleSize; box++)
                    {
                        // A group is tied to its source box through its first cell. A box that
                        // produced a group is skipped, so it is never tested against its own
                        // group.
                        bool covered = false;
                        for (int k = 0; k < this._blurryList.Count; k++)
                        {
                            if (state.GetBoxNumber(this._blurryList[k].UnfilledNumberList[0]) == box)
                            {
                                covered = true;
                                break;
                            }
                        }
                        if (covered)
                        {
                            continue;
                        }

                        state.GetBoxMinMaxPoint(box, ref pt, ref pt2);
                        unfilled.Clear();
                        for (int index = 0; index < state.PuzzleSize; index++)
                        {
                            uint cell = PuzzleState.boxIndex[box, index];
                            ET.SudokuByte value = state[(int)cell];
                            if (value.HasValue)
                            {
                                if (value.Value == (n + 1))
                                {
                                    unfilled.Clear();
                                    break;
                                }
                            }
                            else
                            {
                                unfilled.Add(cell);
                            }
                        }
                        // The target box's open cells are handed over together with all groups. A
                        // true result ends Execute at once, leaving later boxes, rows and columns
                        // unexamined in this call.
                        if ((0 < unfilled.Count) && this.ProcessUnfilledNumbers(state, unfilled, this._blurryList, pt, pt2, PuzzleUnit.Box, n, message, doElimination, false))
                        {
                            return true;
                        }
                    }
                }
            }

            // 遍历所有的行
            for (int n = 0; n < state.PuzzleSize; n++)
            {
                this._blurryList.Clear();

                // 查找每行中结果为n+1的单元格，如果存在就跳过该行
                for (int index = 0; index < state.CellNumber; index += state.PuzzleSize)
                {
                    // Cells are numbered row by row. With PuzzleSize 9 and CellNumber 81, index
                    // takes the values 0, 9, ..., 72; index 27 gives row 3, whose cells are 27 to
                    // 35.
                    int row = index / state.PuzzleSize;
                    pt = new Point(0, row);
                    pt2 = new Point(state.PuzzleSize - 1, row);
                    unfilled.Clear();
                    uint cell = (uint)index;
                    for (int k = 0; k < state.PuzzleSize; k++, cell++)
                    {
                        ET.SudokuByte value = state[(int)cell];
                        if (value.HasValue)
                        {
                            if (value.Value == (n + 1))
                            {
                                unfilled.Clear();
                                break;
                            }
                        }
                        else
                        {
                            unfilled.Add(cell);
                        }
                    }
                    if (0 < unfilled.Count)
                    {
                        // With sameBlock false, a row becomes a group only when its open cells end
                        // up inside one box.
                        this.ReduceUnfilledNumbersToBlurryCellSets(state, unfilled, pt, pt2, n, false);
                    }
                }

                if (0 < this._blurryList.Count)
                {
                    // rowStart is the first cell of row and advances by PuzzleSize in step with
                    // it.
                    int rowStart = 0;
                    for (int row = 0; row < state.PuzzleSize; row++, rowStart += state.PuzzleSize)
                    {
                        // Every cell of a row group shares its row, so the first cell identifies
                        // the source row, which is then skipped.
                        bool covered = false;
                        for (int k = 0; k < this._blurryList.Count; k++)
                        {
                            if ((int)state.GetRow(this._blurryList[k].UnfilledNumberList[0]) == row)
                            {
                                covered = true;
                                break;
                            }
                        }
                        if (covered)
                        {
                            continue;
                        }

                        pt = new Point(0, row);
                        pt2 = new Point(state.PuzzleSize - 1, row);
                        unfilled.Clear();
                        uint cell = (uint)rowStart;
                        for (int k = 0; k < state.PuzzleSize; k++, cell++)
                        {
                            ET.SudokuByte value = state[(int)cell];
                            if (value.HasValue)
                            {
                                if (value.Value == (n + 1))
                                {
                                    unfilled.Clear();
                                    break;
                                }
                            }
                            else
                            {
                                unfilled.Add(cell);
                            }
                        }
                        if ((0 < unfilled.Count) && this.ProcessUnfilledNumbers(state, unfilled, this._blurryList, pt, pt2, PuzzleUnit.Row, n, message, doElimination, false))
                        {
                            return true;
                        }
                    }
                }
            }

            // 遍历所有的列
            for (int n = 0; n < state.PuzzleSize; n++)
            {
                this._blurryList.Clear();

                // 查找每列中结果为n+1的单元格，如果存在就跳过该列
                for (int column = 0; column < state.PuzzleSize; column++)
                {
                    // A column's corners run from row 0 to row PuzzleSize-1 on the same X.
                    pt = new Point(column, 0);
                    pt2 = new Point(column, state.PuzzleSize - 1);
                    unfilled.Clear();
                    for (int offset = 0; offset < state.CellNumber; offset += state.PuzzleSize)
                    {
                        // Column c holds cells c, c+PuzzleSize, and so on; for column 2 of a 9x9
                        // grid that is 2, 11, ..., 74.
                        uint cell = (uint)(offset + column);
                        ET.SudokuByte value = state[(int)cell];
                        if (value.HasValue)
                        {
                            if (value.Value == (n + 1))
                            {
                                unfilled.Clear();
                                break;
                            }
                        }
                        else
                        {
                            unfilled.Add(cell);
                        }
                    }
                    if (0 < unfilled.Count)
                    {
                        this.ReduceUnfilledNumbersToBlurryCellSets(state, unfilled, pt, pt2, n, false);
                    }
                }

                if (0 < this._blurryList.Count)
                {
                    for (int column = 0; column < state.PuzzleSize; column++)
                    {
                        // As with rows, a column that produced a group, found through the group's
                        // first cell, is not tested against it.
                        bool covered = false;
                        for (int k = 0; k < this._blurryList.Count; k++)
                        {
                            if ((int)state.GetColumn(this._blurryList[k].UnfilledNumberList[0]) == column)
                            {
                                covered = true;
                                break;
                            }
                        }
                        if (covered)
                        {
                            continue;
                        }

                        pt = new Point(column, 0);
                        pt2 = new Point(column, state.PuzzleSize - 1);
                        unfilled.Clear();
                        for (int offset = 0; offset < state.CellNumber; offset += state.PuzzleSize)
                        {
                            uint cell = (uint)(offset + column);
                            ET.SudokuByte value = state[(int)cell];
                            if (value.HasValue)
                            {
                                if (value.Value == (n + 1))
                                {
                                    unfilled.Clear();
                                    break;
                                }
                            }
                            else
                            {
                                unfilled.Add(cell);
                            }
                        }
                        if ((0 < unfilled.Count) && this.ProcessUnfilledNumbers(state, unfilled, this._blurryList, pt, pt2, PuzzleUnit.Column, n, message, doElimination, false))
                        {
                            return true;
                        }
                    }
                }
            }

            // No unit in any pass produced a step.
            return false;
        }

        /// <summary>
        /// True only when the list is non-empty and every cell shares both the first cell's row and
        /// its box, so the cells form one row segment inside one box. Two cells in row 4 but in
        /// different boxes give false. Null or empty gives false, and a single cell gives true.
        /// </summary>
        public bool InSameRow(PuzzleState state, List<uint> unfilled)
        {
            if ((unfilled != null) && (0 < unfilled.Count))
            {
                int row = (int)state.GetRow(unfilled[0]);
                int boxNumber = state.GetBoxNumber(unfilled[0]);

                for (int index = 1; index < unfilled.Count; index++)
                {
                    if ((row != (int)state.GetRow(unfilled[index])) || (boxNumber != state.GetBoxNumber(unfilled[index])))
                    {
                        return false;
                    }
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// The column counterpart of InSameRow: every cell must share the first cell's column and
        /// its box. Null or empty gives false.
        /// </summary>
        public bool InSameColumn(PuzzleState state, List<uint> unfilled)
        {
            if ((unfilled != null) && (unfilled.Count != 0))
            {
                int column = (int)state.GetColumn(unfilled[0]);
                int boxNumber = state.GetBoxNumber(unfilled[0]);

                for (int index = 1; index < unfilled.Count; index++)
                {
                    if ((column != (int)state.GetColumn(unfilled[index])) || (boxNumber != state.GetBoxNumber(unfilled[index])))
                    {
                        return false;
                    }
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// True when all cells share the first cell's box, whatever their rows or columns. Null or
        /// empty gives false, and a single cell passes.
        /// </summary>
        public bool InSameBlock(PuzzleState state, List<uint> unfilled)
        {
            if ((unfilled != null) && (unfilled.Count != 0))
            {
                int boxNumber = state.GetBoxNumber(unfilled[0]);

                for (int index = 1; index < unfilled.Count; index++)
                {
                    if (boxNumber != state.GetBoxNumber(unfilled[index]))
                    {
                        return false;
                    }
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Scans the whole grid for placed copies of digit n+1 and returns true only when it adds a
        /// BlurryStructure to _blurryList. Each copy that TryToReduceUnfilledNumber accepts becomes
        /// a RelatedActions entry, with the copy's cell as its used hint. After each copy the
        /// alignment test runs, and the first copy after which it passes ends the scan. If the
        /// digit is placed nowhere, the test never runs and the result is false.
        /// </summary>
        public bool ReduceUnfilledNumbersToBlurryCellSets(PuzzleState state, List<uint> unfilled, Point ptMin, Point ptMax, int n, bool sameBlock)
        {
            // This local shares its name with the InSameBlock method, which is reached through
            // this. The local holds the unit kind the open cells line up in and stays Unknown
            // until the test passes.
            PuzzleUnit InSameBlock;
            BlurryStructure item;
            List<RelatedActions> tree;

            // Collects an entry for every accepted copy seen up to the copy after which the cells
            // line up.
            tree = new List<RelatedActions>();
            InSameBlock = PuzzleUnit.Unknown;
            for (int i = 0; i < state.CellNumber; i++)
            {
                // 遍历全部格
                ET.SudokuByte value = state[i];
                // Only cells that already hold the digit are examined against the unit's open
                // cells.
                if (!value.HasValue || value.Value != (n + 1))
                {
                    continue;
                }

                int row;
                int column;
                int boxNumber;
                List<uint> list;
                PuzzleUnit puzzle;

                row = (int)state.GetRow((uint)i);
                column = (int)state.GetColumn((uint)i);
                boxNumber = state.GetBoxNumber((uint)i);
                list = null;
                puzzle = PuzzleUnit.Unknown;
                // list and puzzle start as null and Unknown and are passed by ref. After a true
                // result they feed the RelatedActions entry, and puzzle also picks the first unit
                // pair.
                if (this.TryToReduceUnfilledNumber(state, unfilled, ptMin, ptMax, row, column, boxNumber, ref list, ref puzzle))
                {
                    List<uint> usedHints;
                    UnitNumberPair pair;
                    UnitNumberPair pair2;
                    RelatedActions action;

                    usedHints = new List<uint>();
                    usedHints.Add((uint)i);

                    // 行列做游程法
                    pair = TechniqueBase.GetUnitNumberPair(state, puzzle, (uint)i);
                    pair2 = new UnitNumberPair();
                    // pair2 names the source unit, read from its corners. Box is tested first, so
                    // a row or column is recognised only when its corners do not share a box. If
                    // nothing matches, pair2 keeps its default values.
                    if (state.SameBox(ptMin, ptMax))
                    {
                        pair2.puzzleUnit = PuzzleUnit.Box;
                        pair2.unitNumber = state.GetBoxNumber(ptMin);
                    }
                    else if (state.SameRow(ptMin, ptMax))
                    {
                        pair2.puzzleUnit = PuzzleUnit.Row;
                        pair2.unitNumber = ptMin.Y;
                    }
                    else if (state.SameColumn(ptMin, ptMax))
                    {
                        pair2.puzzleUnit = PuzzleUnit.Column;
                        pair2.unitNumber = ptMin.X;
                    }
                    action = new RelatedActions(list, usedHints, pair, pair2);
                    tree.Add(action);
                }
                // The test runs after each copy's call to TryToReduceUnfilledNumber, which
                // receives unfilled by reference. A box must line up in a row or column; a row or
                // column must fall inside one box.
                if (sameBlock)
                {
                    if (this.InSameRow(state, unfilled))
                    {
                        InSameBlock = PuzzleUnit.Row;
                        break;
                    }
                    if (this.InSameColumn(state, unfilled))
                    {
                        InSameBlock = PuzzleUnit.Column;
                        break;
                    }
                }
                else if (this.InSameBlock(state, unfilled))
                {
                    InSameBlock = PuzzleUnit.Box;
                    break;
                }
            }

            bool reduced;
            // Success means Row or Column for a box source, and Box for a row or column source.
            if (sameBlock)
            {
                reduced = (InSameBlock == PuzzleUnit.Row) || (InSameBlock == PuzzleUnit.Column);
            }
            else
            {
                reduced = (InSameBlock == PuzzleUnit.Box);
            }
            if (!reduced)
            {
                return false;
            }

            // Reaching this point means an InSame helper returned true, so unfilled is non-empty
            // and unfilled[0] exists.
            item = new BlurryStructure();
            item.RABlurryList = tree;
            item.UnfilledNumberList = CloneUIGenericList(unfilled);
            // The group's unit pair names the row, column or box holding all its cells, taken from
            // its first cell.
            UnitNumberPair unitPair = TechniqueBase.GetUnitNumberPair(state, InSameBlock, unfilled[0]);
            item.UNPair = unitPair;

            this._blurryList.Add(item);
            return true;
        }

        /// <summary>
        /// Releases only the BlurryList, and only when disposing is true. A false argument does
        /// nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this._blurryList != null)
                {
                    this._blurryList.Dispose();
                    this._blurryList = null;
                }
            }
        }

        /// <summary>
        /// After this call the field is null, so a later Execute would create a new list.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }


}
