/*
 * Removes candidate values by locked-candidate reasoning in three passes over the grid. In the
 * first pass, a value whose cells in a box all lie on one row or column is cleared from the rest
 * of that line. In the second and third passes, a value whose cells in a row, or in a column, all
 * lie in one box is cleared from the rest of that box. Execute stops at the first group that
 * yields a removal, fills the message through SaveMessage when one is given, and returns whether a
 * changed cell was left with a single candidate. Cell indexes are row * PuzzleSize + column
 * throughout, and values are 0-based inside and reported 1-based.
 */
using System;
using System.Collections;
using System.Drawing;
using Syrobex.iSuDoKu.ElementType;

namespace Syrobex.iSuDoKu.Techniques
{
    /// <summary>
    /// Defines the block interaction technique
    /// </summary>
    /// <remarks>
    /// <para>The block interaction technique is one of two techniques that identify and
    /// remove candidates that do no solution to the puzzle in some coordinates, creating
    /// a 'blocked box'. The block interaction technique has two subtypes, column and
    /// row interactions that which has different techniques.</para>
    /// </remarks>
    internal sealed class BlockAndColumnRowInteractionTechnique : CandidatesTechnique
    {
        #region Properties
        /// <summary>
        /// Returns 3, which sits between the hidden single technique (2) and the naked subset
        /// techniques (4 to 6).
        /// </summary>
        public override uint DifficultyLevel => 3;
        #endregion

        #region Main method
        /// <summary>
        /// Returns soleFound from the first box/line group that yields a removal, and false when no
        /// group yields one or when a message is filled without doElimination. numberOfChanges is
        /// reset to 0 and ends as the number of candidates removed or recorded in that one group.
        /// With a message and doElimination false, each affected cell is recorded, but its
        /// candidate is cleared only until a sole candidate has been seen.
        /// </summary>
        public sealed override bool Execute(PuzzleState state,
            FastBitArray[] possibleCandidates,
            ref int numberOfChanges,
            SuDoKuMessage message,
            bool doElimination)
        {
            numberOfChanges = 0;
            // Created on the first recorded cell. Because Execute returns after the first group
            // with changes, it only ever holds that group's cells.
            ArrayList changedCellsIndexes = null;
            // Turns true once IsSoleCandidateFound accepts a changed cell. After that, later cells
            // are no longer tested.
            bool soleFound = false;

            /* Initialize resolved locations matrix */
            var foundLocations = new Point[state.PuzzleSize];
            // Count of valid entries in foundLocations for the current group. Every scan stops
            // after maxLocations + 1 entries.
            int foundLocationsIndex;

            /* Find box to colum/row locked candidates */
            var maxLocations = Math.Max(state.BoxSize.Width, state.BoxSize.Height);
            // maxLocations is the larger of box width and height: the most cells one box can share
            // with a single row or column. With 3x3 boxes it is 3, so a value possible in 4 or
            // more cells of a box cannot lie on one line and is skipped. This pass tests each
            // (box, value) pair once.
            for (var box = 0; box < state.PuzzleSize; ++box)
            {
                for (var c = 0; c < state.PuzzleSize; ++c)
                {
                    foundLocationsIndex = 0;
                    for (var relPos = 0; relPos < state.PuzzleSize; ++relPos)
                    {
                        // boxIndex maps (box, position inside box) to a cell index. The point
                        // stores X = column and Y = row; for example, cell 22 on a 9x9 grid
                        // becomes (4, 2).
                        var boxCell = PuzzleState.boxIndex[box, relPos];
                        if (possibleCandidates[boxCell][c])
                        {
                            foundLocations[foundLocationsIndex++] =
                                new Point((int)(boxCell % state.PuzzleSize),
                                    (int)(boxCell / state.PuzzleSize));
                            // Once there are maxLocations + 1 entries, the group is already known
                            // to be too large, so scanning further is pointless.
                            if (foundLocationsIndex > maxLocations)
                                break;
                        }
                    }

                    // A single cell is not an interaction, and too many cells cannot share a line;
                    // both cases move on to the next value.
                    if (foundLocationsIndex <= 1 || foundLocationsIndex > maxLocations)
                        continue;

                    // Every found cell is compared with the first one. Since the cells are
                    // distinct and at least two, at most one of the two flags can stay true.
                    bool sameRows = true, sameColumns = true;
                    var row = foundLocations[0].Y;
                    var column = foundLocations[0].X;

                    for (var l = 1; l < foundLocationsIndex; l++)
                    {
                        if (foundLocations[l].Y != row)
                            sameRows = false;
                        if (foundLocations[l].X != column)
                            sameColumns = false;
                    }

                    // The value is confined to one row inside this box, so the row's cells outside
                    // the box cannot hold it.
                    if (sameRows)
                    {
                        // Index of the row's first cell; for example, row 2 on a 9x9 grid starts
                        // at 18.
                        var row1 = state.PuzzleSize * row;
                        for (var c1 = 0; c1 < state.PuzzleSize; ++c1)
                        {
                            var cellIdx = (uint) (row1 + c1);
                            // Only cells outside the box that still hold the value are touched.
                            // The box's own cells keep it.
                            if (possibleCandidates[cellIdx][c] &&
                                !state.InBox(cellIdx, (byte) box))
                            {
                                // With a message, every affected cell is recorded for the report.
                                // Without one, the candidate is simply cleared below.
                                if (message != null)
                                {
                                    // Preview path: the candidate is cleared only while no sole
                                    // candidate has been seen, so IsSoleCandidateFound can judge
                                    // the cell. Later cells are just counted and recorded, and
                                    // continue skips the clearing below.
                                    if (!doElimination)
                                    {
                                        if (changedCellsIndexes == null)
                                            changedCellsIndexes = new ArrayList();
                                        changedCellsIndexes.Add(cellIdx);
                                        if (!soleFound)
                                        {
                                            possibleCandidates[cellIdx][c] = false;
                                            soleFound = IsSoleCandidateFound(
                                                possibleCandidates[cellIdx]);
                                        }
                                        ++numberOfChanges;
                                        continue;
                                    }
                                    else
                                    {
                                        if (changedCellsIndexes == null)
                                            changedCellsIndexes = new ArrayList();
                                        changedCellsIndexes.Add(cellIdx);
                                    }
                                }

                                // Normal removal. soleFound is checked only until it first turns
                                // true.
                                possibleCandidates[cellIdx][c] = false;
                                if (!soleFound)
                                    soleFound = IsSoleCandidateFound(
                                        possibleCandidates[cellIdx]);
                                ++numberOfChanges;
                            }
                        }

                        // A nonzero count can only come from this group, because any earlier group
                        // with changes already returned. A line with nothing to remove falls
                        // through to the next value.
                        if (numberOfChanges != 0)
                        {
                            if (message != null)
                            {
                                // Reports the box as the unit, the box cells holding the value as
                                // positions, and the value made 1-based.
                                SaveMessage(state,
                                    possibleCandidates,
                                    message,
                                    foundLocations,
                                    foundLocationsIndex,
                                    PuzzleUnit.Box,
                                    changedCellsIndexes,
                                    (uint) (c + 1));
                                // In preview mode the caller gets false even if a sole candidate
                                // appeared.
                                if (!doElimination)
                                    return false;
                            }

                            return soleFound;
                        }
                    }
                    else if (sameColumns)
                    {
                        // Walks the column from top to bottom through the indexes column, column +
                        // PuzzleSize, and so on below CellNumber. For example, column 4 on a 9x9
                        // grid visits 4, 13, 22, ..., 76.
                        for (var r = 0; r < state.CellNumber; r += state.PuzzleSize)
                        {
                            var cellIdx = (uint) (column + r);
                            if (possibleCandidates[cellIdx][c] &&
                                !state.InBox(cellIdx, (byte) box))
                            {
                                if (message != null)
                                {
                                    if (!doElimination)
                                    {
                                        if (changedCellsIndexes == null)
                                            changedCellsIndexes = new ArrayList();
                                        changedCellsIndexes.Add(cellIdx);
                                        if (!soleFound)
                                        {
                                            possibleCandidates[cellIdx][c] = false;
                                            soleFound = IsSoleCandidateFound(
                                                possibleCandidates[cellIdx]);
                                        }
                                        ++numberOfChanges;
                                        continue;
                                    }
                                    else
                                    {
                                        if (changedCellsIndexes == null)
                                            changedCellsIndexes = new ArrayList();
                                        changedCellsIndexes.Add(cellIdx);
                                    }
                                }

                                possibleCandidates[cellIdx][c] = false;
                                if (!soleFound)
                                    soleFound = IsSoleCandidateFound(
                                        possibleCandidates[cellIdx]);
                                ++numberOfChanges;
                            }
                        }

                        // Reported the same way as the row case, again with the box as the unit.
                        if (numberOfChanges != 0)
                        {
                            if (message != null)
                            {
                                SaveMessage(state,
                                    possibleCandidates,
                                    message,
                                    foundLocations,
                                    foundLocationsIndex,
                                    PuzzleUnit.Box,
                                    changedCellsIndexes,
                                    (uint) (c + 1));
                                if (!doElimination)
                                    return false;
                            }

                            return soleFound;
                        }
                    }
                }
            }

            /* Find row to box locked candidates */
            var row2 = 0;
            // Second pass: for each row and value, if the value's cells in that row all fall in
            // one box, the value is removed from that box's cells in other rows. row2 holds the
            // index of the row's first cell and advances by PuzzleSize per row.
            for (var r = 0; r < state.PuzzleSize; ++r)
            {
                for (var c = 0; c < state.PuzzleSize; ++c)
                {
                    foundLocationsIndex = 0;
                    for (var column = 0; column < state.PuzzleSize; ++column)
                    {
                        // The point is built from the absolute index, as in the box pass.
                        var cellIdx = row2 + column;
                        if (possibleCandidates[cellIdx][c])
                        {
                            foundLocations[foundLocationsIndex++] =
                                new Point(cellIdx % state.PuzzleSize,
                                    cellIdx / state.PuzzleSize);
                            if (foundLocationsIndex > maxLocations)
                                break;
                        }
                    }

                    /* Locked candidate found */
                    if (foundLocationsIndex > 1 && foundLocationsIndex <= maxLocations)
                    {
                        var sameBox = true;
                        // The first cell's box is the candidate box, and the check stops at the
                        // first cell outside it.
                        var box = state.GetBoxNumber(foundLocations[0]);
                        for (var l = 1; l < foundLocationsIndex; l++)
                        {
                            if (!state.InBox(foundLocations[l], (byte) box))
                            {
                                sameBox = false;
                                break;
                            }
                        }

                        /* Row and Box interact, do elimination */
                        if (sameBox)
                        {
                            for (var boxCell = 0;
                                boxCell < state.PuzzleSize;
                                ++boxCell)
                            {
                                // The row needs the value somewhere in this box, so the box's
                                // cells in other rows cannot hold it. The index divided by
                                // PuzzleSize gives the cell's row, and cells in row r are kept.
                                uint cellIdx = PuzzleState.boxIndex[box, boxCell];
                                if (possibleCandidates[cellIdx][c] &&
                                    (int) (cellIdx / state.PuzzleSize) != r)
                                {
                                    if (message != null)
                                    {
                                        if (!doElimination)
                                        {
                                            if (changedCellsIndexes == null)
                                                changedCellsIndexes = new ArrayList();
                                            changedCellsIndexes.Add(cellIdx);
                                            if (!soleFound)
                                            {
                                                possibleCandidates[cellIdx][c] = false;
                                                soleFound = IsSoleCandidateFound(
                                                    possibleCandidates[cellIdx]);
                                            }
                                            ++numberOfChanges;
                                            continue;
                                        }
                                        else
                                        {
                                            if (changedCellsIndexes == null)
                                                changedCellsIndexes = new ArrayList();
                                            changedCellsIndexes.Add(cellIdx);
                                        }
                                    }

                                    possibleCandidates[cellIdx][c] = false;
                                    if (!soleFound)
                                        soleFound = IsSoleCandidateFound(
                                            possibleCandidates[cellIdx]);
                                    ++numberOfChanges;
                                }
                            }

                            if (numberOfChanges != 0)
                            {
                                if (message != null)
                                {
                                    // Reports the row as the unit, with the row's cells as
                                    // positions.
                                    SaveMessage(state,
                                        possibleCandidates,
                                        message,
                                        foundLocations,
                                        foundLocationsIndex,
                                        PuzzleUnit.Row,
                                        changedCellsIndexes,
                                        (uint) (c + 1));
                                    if (!doElimination)
                                        return false;
                                }

                                return soleFound;
                            }
                        }
                    }
                }

                // Moves row2 to the first cell of the next row.
                row2 += state.PuzzleSize;
            }

            /* Find column to box locked candidates */
            var column2 = 0;
            // Third pass: the same as the second, but for columns. column2 stays equal to col and
            // is the index of the column's top cell.
            for (var col = 0; col < state.PuzzleSize; ++col)
            {
                for (var c = 0; c < state.PuzzleSize; ++c)
                {
                    foundLocationsIndex = 0;
                    // Steps down the column by PuzzleSize, as in the first pass.
                    for (var row = 0; row < state.CellNumber; row += state.PuzzleSize)
                    {
                        var cellIdx = column2 + row;
                        if (possibleCandidates[cellIdx][c])
                        {
                            foundLocations[foundLocationsIndex++] =
                                new Point((column2 + row) % state.PuzzleSize,
                                    (column2 + row) / state.PuzzleSize);
                            if (foundLocationsIndex > maxLocations)
                                break;
                        }
                    }

                    /* Found locked candidate */
                    if (foundLocationsIndex > 1 && foundLocationsIndex <= maxLocations)
                    {
                        bool sameBox = true;
                        var box = state.GetBoxNumber(foundLocations[0]);
                        for (var l = 1; l < foundLocationsIndex; l++)
                        {
                            if (!state.InBox(foundLocations[l], (byte) box))
                            {
                                sameBox = false;
                                break;
                            }
                        }

                        /* Columns and box interact, do elimination */
                        if (sameBox)
                        {
                            for (var boxCell = 0;
                                boxCell < state.PuzzleSize;
                                ++boxCell)
                            {
                                uint cellIdx = PuzzleState.boxIndex[box, boxCell];
                                // The index modulo PuzzleSize gives the cell's column, and cells
                                // in column2 are kept.
                                if (possibleCandidates[cellIdx][c] &&
                                    (int) (cellIdx % state.PuzzleSize) != column2)
                                {
                                    if (message != null)
                                    {
                                        if (!doElimination)
                                        {
                                            if (changedCellsIndexes == null)
                                                changedCellsIndexes = new ArrayList();
                                            changedCellsIndexes.Add(cellIdx);
                                            if (!soleFound)
                                            {
                                                possibleCandidates[cellIdx][c] = false;
                                                soleFound = IsSoleCandidateFound(
                                                    possibleCandidates[cellIdx]);
                                            }
                                            ++numberOfChanges;
                                            continue;
                                        }
                                        else
                                        {
                                            if (changedCellsIndexes == null)
                                                changedCellsIndexes = new ArrayList();
                                            changedCellsIndexes.Add(cellIdx);
                                        }
                                    }

                                    possibleCandidates[cellIdx][c] = false;
                                    if (!soleFound)
                                        soleFound = IsSoleCandidateFound(
                                            possibleCandidates[cellIdx]);
                                    ++numberOfChanges;
                                }
                            }

                            if (numberOfChanges != 0)
                            {
                                if (message != null)
                                {
                                    // Reports the column as the unit, with the column's cells as
                                    // positions.
                                    SaveMessage(state,
                                        possibleCandidates,
                                        message,
                                        foundLocations,
                                        foundLocationsIndex,
                                        PuzzleUnit.Column,
                                        changedCellsIndexes,
                                        (uint) (c + 1));
                                    if (!doElimination)
                                        return false;
                                }

                                return soleFound;
                            }
                        }
                    }
                }

                ++column2;
            }
            // No group led to a removal or record.
            return false;
        }
        #endregion

        #region SaveMessage method
        /// <summary>
        /// Converts the first numLocations points back into cell indexes as X + Y * PuzzleSize; for
        /// example, (4, 2) on a 9x9 grid gives 22. It then fills the message with these positions,
        /// the unit, the changed cells and the value. With a null message, the positions are
        /// computed and then dropped.
        /// </summary>
        public void SaveMessage(PuzzleState state,
            FastBitArray[] possibleCandidates,
            SuDoKuMessage message,
            Point[] foundLocations,
            int numLocations,
            PuzzleUnit puzzleUnit,
            ArrayList changedCells,
            uint soleNumber)
        {
            var positions = new uint[numLocations];
            for (var l = 0; l < numLocations; l++)
            {
                var row = (uint) foundLocations[l].Y * state.PuzzleSize;
                positions[l] = (uint) foundLocations[l].X + row;
            }

            if (message != null)
            {
                message.technique = this;
                message.positions = positions;
                message.puzzleUnit = puzzleUnit;
                message.affectedCells = changedCells;
                message.value = (int) soleNumber;
                // This technique passes no extra data.
                message.additionalInfo = null;
            }
        }
        #endregion
    }
}
