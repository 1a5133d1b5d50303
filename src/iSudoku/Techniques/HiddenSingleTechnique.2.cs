/*
 * Finds a hidden single: a value that is possible in just one cell of a row, column or box, where
 * that cell still has other candidates. Values are tried in ascending order. For each value, every
 * row is scanned, then every column, then every box. The first hit is written to the message when
 * one is given. Unless previewing, the cell is then fixed to that value and passed to
 * BeginnerTechnique, whose elimination result Execute returns. When no hit exists, nothing changes
 * and false is returned.
 */
using System;
using System.Collections;
using Syrobex.iSuDoKu.ElementType;

namespace Syrobex.iSuDoKu.Techniques
{
    /// <summary>
    /// Defines the Hidden Single Candidates Technique
    /// </summary>
    /// <remarks>
    /// <para>This technique finds a combination of a house (<see cref="PuzzleUnit"/>)
    /// available, a position (column, row or cell) and a number where only one candidate
    /// is available for that final combination of unit/position/number.</para>
    /// </remarks>
    internal sealed class HiddenSingleTechnique : CandidatesTechnique
    {
        #region Properties
        /// <summary>
        /// Returns 2, the lowest level among these techniques.
        /// </summary>
        public override uint DifficultyLevel => 2;
        #endregion

        #region Main method
        /// <summary>
        /// numberOfChanges is set to 1 on a hit and left at 0 otherwise. Returns false when nothing
        /// is found or when a message is filled without doElimination. Otherwise it returns the
        /// result of DoColumnRowAndBlockElimination.
        /// </summary>
        public sealed override bool Execute(PuzzleState state,
            FastBitArray[] possibleCandidates,
            ref int numberOfChanges,
            SuDoKuMessage message,
            bool doElimination)
        {
            numberOfChanges = 0;
            ArrayList changedCells = null;

            var puzzleSize = state.PuzzleSize;
            var cellNumber = state.CellNumber;
            // value is 0-based and is reported as value + 1.
            byte value = 0;
            while (value < puzzleSize)
            {
                /* Find a value that has a single position in the same row */
                byte startOfRow = 0;
                // startOfRow takes the values 0, PuzzleSize, 2 * PuzzleSize, and so on, as the
                // first index of each row.
                while (startOfRow < cellNumber)
                {
                    // -1 means no cell found. The first matching cell is stored; a second match
                    // resets index to -1 and stops the scan. index therefore ends as a cell index
                    // only when exactly one cell holds the value.
                    int index = -1;
                    byte columns = 0;
                    while (columns < puzzleSize)
                    {
                        var cellIndex = startOfRow + columns;
                        if (possibleCandidates[cellIndex][value])
                        {
                            if (index != -1)
                            {
                                index = -1;
                                break;
                            }
                            index = cellIndex;
                        }
                        ++columns;
                    }

                    // CountSet > 1 requires the cell to still have other candidates. A cell
                    // already reduced to just this value is not reported again.
                    if (index != -1 && possibleCandidates[index].CountSet > 1)
                    {
                        /* Found a sole candidate, add elimination location, if messages are required */
                        if (message != null)
                        {
                            if (changedCells == null)
                                changedCells = new ArrayList();
                            changedCells.Add(index);

                            // The single cell is the only position reported.
                            var positions = new uint[] { (uint) index };
                            message.technique = this;
                            message.positions = positions;
                            message.puzzleUnit = PuzzleUnit.Row;
                            message.affectedCells = changedCells;
                            message.value = value + 1;
                            message.additionalInfo = null;
                            // With a message the count starts at 1 for the reported cell.
                            numberOfChanges = 1;

                            // Previewing: the message describes the single, but the candidates are
                            // left untouched and the caller gets false.
                            if (!doElimination)
                                return false;
                        }

                        /* Unmark all other candidates */
                        possibleCandidates[index].SetAll(false);
                        // The cell keeps only this value: all bits are cleared, then this one is
                        // set back.
                        possibleCandidates[index].Set(value, true);
                        numberOfChanges = 1;

                        // The fixed cell is passed on for propagation. numberOfChanges goes by
                        // reference, so the elimination call can update the count from 1.
                        BeginnerTechnique.SetSoleCandidate(state, possibleCandidates, (uint) index);

                        return BeginnerTechnique.DoColumnRowAndBlockElimination(state,
                            possibleCandidates,
                            ref numberOfChanges, (uint) index);
                    }
                    // Moves to the first cell of the next row.
                    startOfRow += puzzleSize;
                }

                /* Find a value that has a single position in the same column */
                for (int column = 0; column < puzzleSize; ++column)
                {
                    int index = -1;
                    // The same single-hit scan, stepping down a column by PuzzleSize.
                    for (int row = 0; row < cellNumber; row += puzzleSize)
                    {
                        var cellIndex = column + row;
                        if (possibleCandidates[cellIndex][value])
                        {
                            if (index != -1)
                            {
                                index = -1;
                                break;
                            }
                            index = cellIndex;
                        }
                    }

                    if (index != -1 && possibleCandidates[index].CountSet > 1)
                    {
                        /* Found a sole candidate, add elimination location, if messages are required */
                        if (message != null)
                        {
                            if (changedCells == null)
                                changedCells = new ArrayList();
                            changedCells.Add(index);

                            var positions = new uint[] { (uint) index };
                            message.technique = this;
                            message.positions = positions;
                            message.puzzleUnit = PuzzleUnit.Column;
                            message.affectedCells = changedCells;
                            message.value = value + 1;
                            message.additionalInfo = null;
                            numberOfChanges = 1;

                            if (!doElimination)
                                return false;
                        }

                        /* Unmark all other candidates */
                        possibleCandidates[index].SetAll(false);
                        possibleCandidates[index].Set(value, true);
                        numberOfChanges = 1;

                        BeginnerTechnique.SetSoleCandidate(state, possibleCandidates, (uint) index);

                        return BeginnerTechnique.DoColumnRowAndBlockElimination(state,
                            possibleCandidates,
                            ref numberOfChanges, (uint) index);
                    }
                }

                /* Find a value that has a single position in the same box */
                for (int box = 0; box < puzzleSize; ++box)
                {
                    int index = -1;
                    // Box cells come from boxIndex in the box's own order.
                    for (int boxCell = 0; boxCell < puzzleSize; ++boxCell)
                    {
                        var cellIndex = PuzzleState.boxIndex[box, boxCell];
                        if (possibleCandidates[cellIndex][value])
                        {
                            if (index != -1)
                            {
                                index = -1;
                                break;
                            }
                            index = cellIndex;
                        }
                    }

                    if (index != -1 && possibleCandidates[index].CountSet > 1)
                    {
                        /* Found a sole candidate, add elimination location, if messages are required */
                        if (message != null)
                        {
                            if (changedCells == null)
                                changedCells = new ArrayList();
                            changedCells.Add(index);

                            var positions = new uint[] { (uint) index };
                            // Box hits are reported through TechniqueBase.SaveMessage with the box
                            // as the unit and no extra info.
                            TechniqueBase.SaveMessage(message,
                                this,
                                positions,
                                PuzzleUnit.Box,
                                changedCells,
                                value + 1,
                                null);
                            numberOfChanges = 1;

                            if (!doElimination)
                                return false;
                        }

                        /* Unmark all other candidates */
                        possibleCandidates[index].SetAll(false);
                        possibleCandidates[index].Set(value, true);
                        numberOfChanges = 1;

                        BeginnerTechnique.SetSoleCandidate(state, possibleCandidates, (uint) index);

                        return BeginnerTechnique.DoColumnRowAndBlockElimination(state,
                            possibleCandidates,
                            ref numberOfChanges, (uint) index);
                    }
                }

                // Moves to the next value only after every row, column and box came up empty for
                // this one.
                ++value;
            }

            return false;
        }
        #endregion
    }
}
