/*
 * Finds the first empty cell, in cell order, where exactly one value is absent from its row,
 * column and box together. It reports that cell through message and, when doElimination is set,
 * writes the value into the cell. A find returns true even when nothing is written.
 */
using System.Collections;
using Syrobex.iSuDoKu.ElementType;

namespace Syrobex.iSuDoKu.Techniques
{
    internal sealed class SoleCandidateTechnique : DirectTechnique
    {
        public override uint DifficultyLevel => 4;

        public sealed override bool Execute(PuzzleState state, SuDoKuMessage message, bool doElimination)
        {
            // num counts the values not yet seen for the current cell. If the grid has no empty
            // cell it stays 0, so the method returns false.
            int num = 0;
            int cellIndex = 0;
            // numArray[v - 1] holds the index of a cell showing v, or -1 while v is unseen.
            int[] numArray = new int[(int) state.PuzzleSize];
            for (int index1 = 0; index1 < (int) state.CellNumber; ++index1)
            {
                if (state[index1].HasValue)
                    continue;
                for (int index = 0; index < numArray.Length; ++index)
                    numArray[index] = -1;
                // The row's first cell index is row * PuzzleSize.
                int num1 = (int) state.GetRow((uint) index1) * (int) state.PuzzleSize;
                int num2 = (int) state.GetColumn((uint) index1);
                int boxNumber = state.GetBoxNumber((uint) index1);
                num = (int) state.PuzzleSize;
                for (int index3 = 0; index3 < (int) state.PuzzleSize; ++index3)
                {
                    uint index2 = (uint) (num1 + index3);
                    if (state[(int) index2].HasValue && numArray[(int) state[(int) index2].Value - 1] == -1)
                    {
                        numArray[(int) state[(int) index2].Value - 1] = (int) index2;
                        --num;
                    }
                }
                // The column and box scans are skipped once exactly one value is unseen, because
                // that already decides the cell.
                if (num != 1)
                {
                    // Steps down the column in strides of PuzzleSize from its top cell.
                    for (int index2 = 0; index2 < (int) state.CellNumber; index2 += (int) state.PuzzleSize)
                    {
                        uint index3 = (uint) (index2 + num2);
                        if (state[(int) index3].HasValue && numArray[(int) state[(int) index3].Value - 1] == -1)
                        {
                            numArray[(int) state[(int) index3].Value - 1] = (int) index3;
                            --num;
                        }
                    }
                }
                if (num != 1)
                {
                    for (int index3 = 0; index3 < (int) state.PuzzleSize; ++index3)
                    {
                        // Cell indices of the box come from the static boxIndex table.
                        uint index4 = PuzzleState.boxIndex[boxNumber, index3];
                        if (state[(int) index4].HasValue && numArray[(int) state[(int) index4].Value - 1] == -1)
                        {
                            numArray[(int) state[(int) index4].Value - 1] = (int) index4;
                            --num;
                        }
                    }
                }
                if (num == 1)
                {
                    cellIndex = index1;
                    break;
                }
            }
            if (num != 1)
                return false;
            int value = -1;
            ArrayList affectedCells = null;
            // The one -1 slot gives the value, and every other slot gives one witness cell per
            // excluded value. Example: row 1-3, column 3-6 and box 7-8 leave slot 8 at -1, so
            // value is 9, with eight witness cells.
            for (int index = 0; index < (int) state.PuzzleSize; ++index)
            {
                int num3 = numArray[index];
                if (num3 == -1)
                    value = index + 1;
                if (message != null)
                {
                    if (affectedCells == null)
                        affectedCells = new ArrayList();
                    if (num3 != -1)
                        affectedCells.Add((object) num3);
                }
            }
            if (message != null)
            {
                message.technique = this;
                message.positions = new uint[] { (uint) cellIndex };
                message.puzzleUnit = PuzzleUnit.All;
                message.affectedCells = affectedCells;
                message.value = value;
                message.additionalInfo = null;
            }
            // When doElimination is not set, the cell is left unchanged and only the report is
            // produced.
            if (doElimination)
                state[cellIndex] = new SuDoKuByte((byte) value);
            return true;
        }
    }
}
