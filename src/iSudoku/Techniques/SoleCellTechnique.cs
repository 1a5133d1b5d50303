/*
 * Finds the first box, row or column that has exactly one empty cell and works out the single
 * number missing from it, scanning all boxes first, then rows, then columns. Each unit is checked
 * in two passes: one finds the only empty cell and stops at a second one, and the other marks
 * which numbers are already present, using a flag array from PrepareNumberBooleanArray. The result
 * goes into the SudokuMessage when one is given. It is put into the puzzle state only when
 * doElimination is set, so the same call can serve as a hint or as a solving step.
 */
using Syrobex.iSudoku.ElementType;
using Syrobex.iSudoku.Utilities;

namespace Syrobex.iSudoku.Techniques
{
    class SoleCellTechnique : DirectTechnique
    {
        #region Technique成员

        public override uint DifficultyLevel
        {
            get
            {
                return 1;
            }
        }

        public override string ToString()
        {
            return ResourceHelper.SoleCellText;
        }

        /// <summary>
        /// Returns true as soon as one unit with a single empty cell is handled, so each call fills
        /// at most one cell; returns false when every box, row and column has either no empty cell
        /// or at least two.
        /// </summary>
        public override bool Execute(PuzzleState state, SudokuMessage message, bool doElimination)
        {
            // 寻找宫号上是否有唯一单元格
            for (int boxid = 0; boxid < state.PuzzleSize; boxid++)
            {
                // 宫的序号，宫内应该填的数字，标志位
                bool bFound = false;

                // 在宫中寻找未填数字的单元格
                uint boxidCell = 0;
                // bFound ends true only when exactly one cell is empty: a full box leaves it
                // false, and a second empty cell resets it and breaks out.
                for (int localid = 0; localid < state.PuzzleSize; localid++)
                {
                    // 填满了数的单元格不需要理会
                    if (state[(int)PuzzleState.boxIndex[boxid, localid]].HasValue)
                    {
                        continue;
                    }

                    // 这是宫内第一个未被填满的单元格
                    if (!bFound)
                    {
                        bFound = true;

                        // boxIndex maps a box number and a position within the box to a cell index
                        // in the whole grid.
                        boxidCell = PuzzleState.boxIndex[boxid, localid];
                    }
                    else	// 宫内含有两个未被填满的单元格时
                    {
                        bFound = false;
                        break;
                    }
                }

                // 如果BoxID上有剩余单元格
                if (bFound)
                {
                    bool[] numExisted = PrepareNumberBooleanArray(state);
                    for (int localid = 0; localid < state.PuzzleSize; localid++)
                    {
                        int cellid = (int)PuzzleState.boxIndex[boxid, localid];
                        if (state[cellid].HasValue)
                        {
                            // Values are 1-based, so value v is flagged at index v - 1.
                            numExisted[state[cellid].Value - 1] = true;
                        }
                    }

                    // The first unflagged index n gives the answer n + 1; for example, a box
                    // holding every value except 6 leaves only index 5 false, so 6 is chosen.
                    int number;
                    // 寻找这个剩余单元格应该填写的数字
                    for (number = 0; number < state.PuzzleSize; number++)
                    {
                        // 如果确认这个数不在宫内
                        if (!numExisted[number])
                        {
                            // 保存指向的宫
                            if (message != null)
                            {
                                // Records this technique, the target cell, the Box unit and the
                                // value, with no other affected cells or extra info.
                                message.e = this;
                                message.positions = new uint[] { boxidCell };
                                message.puzzleUnits = new PuzzleUnit[] { PuzzleUnit.Box };
                                message.affectedCells = null;
                                message.value = number + 1;
                                message.additionalInfo = null;
                            }

                            // Physically assign
                            if (doElimination)
                            {
                                // The grid changes only when doElimination is set; otherwise the
                                // finding is only reported and the state is left as it is.
                                state[(int)boxidCell] = new SudokuByte((byte)(number + 1));
                            }

                            break;
                        }
                    }

                    // Returns after the first qualifying box, so rows and columns are scanned only
                    // when no box has a single empty cell.
                    return true;
                }	// if

            }	// 结束 宫 上唯一单元格的寻找

            // 寻找行上是否有唯一单元格
            for (uint cellid = 0; cellid < state.CellNumber; cellid += (uint)state.PuzzleSize)
            {
                // 行的序号，行内应该填的数字，标志位
                bool bFound = false;

                // 在行中寻找未填数字的单元格
                uint rowidCell = 0;

                // The outer cellid is the first cell of a row, stepping by PuzzleSize through the
                // grid; with PuzzleSize 9, cellid 18 covers cells 18 to 26.
                for (uint localid = 0; localid < state.PuzzleSize; localid++)
                {
                    // 填满了数的单元格不需要理会
                    if (state[(int)(cellid + localid)].HasValue)
                    {
                        continue;
                    }

                    // 这是行内第一个未被填满的单元格
                    if (!bFound)
                    {
                        bFound = true;

                        rowidCell = cellid + localid;
                    }
                    else	// 行内含有两个未被填满的单元格时
                    {
                        bFound = false;
                        break;
                    }
                }

                // 如果行上有剩余单元格
                if (bFound)
                {
                    bool[] numExisted = PrepareNumberBooleanArray(state);
                    for (uint localid = 0; localid < state.PuzzleSize; localid++)
                    {
                        // 已经填满数字的cell值标记
                        if (state[(int)(cellid + localid)].HasValue)
                        {
                            numExisted[state[(int)(cellid + localid)].Value - 1] = true;
                        }
                    }

                    int number;
                    // 寻找这个唯一的未填满位置应该填的数字
                    for (number = 0; number < state.PuzzleSize; number++)
                    {
                        // 如果行内不存在这个数，将返回结果
                        if (!numExisted[number])
                        {
                            // 保存指向的行
                            if (message != null)
                            {
                                // Fills the same fields as the box case, set through
                                // TechniqueBase.SaveMessage with the Row unit.
                                TechniqueBase.SaveMessage(
                                    message,
                                    this,
                                    new uint[] { rowidCell },
                                    new PuzzleUnit[] { PuzzleUnit.Row },
                                    null,
                                    number + 1,
                                    null
                                    );
                            }

                            // Physically assign
                            if (doElimination)
                            {
                                state[(int)rowidCell] = new SudokuByte((byte)(number + 1));
                            }

                            break;
                        }
                    }

                    return true;
                }

            }	// 结束 行 上唯一单元格的寻找

            // 垂直扫描寻找最后一个单元格
            for (uint cellid = 0; cellid < state.PuzzleSize; cellid++)
            {
                // 列的序号，列内应该填的数字，标志位
                bool bFound = false;

                // 在列中寻找未填数字的单元格
                uint colidCell = 0;
                // Here cellid is the column number and localid the offset of each row's start, so
                // column 4 of a 9-wide grid visits cells 4, 13, 22 and so on up to 76.
                for (uint localid = 0; localid < state.CellNumber; localid += (uint)state.PuzzleSize)
                {
                    // 填满了数的单元格不需要理会
                    if (state[(int)(localid + cellid)].HasValue)
                    {
                        continue;
                    }

                    // 这是列内第一个未被填满的单元格
                    if (!bFound)
                    {
                        bFound = true;

                        colidCell = localid + cellid;
                    }
                    else	// 列内含有两个未被填满的单元格时
                    {
                        bFound = false;
                        break;
                    }
                }

                // 如果ColID上有剩余单元格
                if (bFound)
                {
                    bool[] numExisted = PrepareNumberBooleanArray(state);
                    // Walks the same column again from its top cell to collect the values already
                    // placed.
                    for (uint localId = cellid; localId < state.CellNumber; localId += (uint)state.PuzzleSize)
                    {
                        // 已经填满数字的cell值标记
                        if (state[(int)localId].HasValue)
                        {
                            numExisted[state[(int)localId].Value - 1] = true;
                        }
                    }

                    int number;
                    // 寻找这个唯一的未填满位置应该填的数字
                    for (number = 0; number < state.PuzzleSize; number++)
                    {
                        // 如果列内不存在这个数，将返回结果
                        if (!numExisted[number])
                        {
                            // 保存指向的列
                            if (message != null)
                            {
                                TechniqueBase.SaveMessage(
                                    message,
                                    this,
                                    new uint[] { colidCell },
                                    new PuzzleUnit[] { PuzzleUnit.Column },
                                    null,
                                    number + 1,
                                    null
                                    );
                            }

                            // Physically assign
                            if (doElimination)
                            {
                                state[(int)colidCell] = new SudokuByte((byte)(number + 1));
                            }

                            break;
                        }
                    }

                    return true;
                }

            }	// 结束 列 上唯一单元格的寻找

            // Reached only when no box, row or column has exactly one empty cell; the state is
            // left unchanged and the message is not touched.
            return false;
        }

        /// <summary>
        /// 创建查找数字有效性的标记数组。
        /// </summary>
        public bool[] PrepareNumberBooleanArray(PuzzleState state)
        {
            // One flag per number: index n stands for number n + 1, and every flag starts as not
            // present.
            bool[] numExisted = new bool[state.PuzzleSize];
            for (int num = 0; num < numExisted.Length; num++)
            {
                numExisted[num] = false;
            }
            return numExisted;
        }
        #endregion
    }
}
