/*
 * Detects the X-Wing pattern for each number in one of two forms. In the first, two rows allow the
 * number only in the same two columns, so it can be removed from those columns in every other row;
 * in the second, two columns allow it only in the same two rows. Execute scans rows first, then
 * columns, over a flat candidate array stored row by row with puzzleSize cells per row. For a
 * match it clears the number from the other cells of the two crossing lines, or records them when
 * only reporting. It then saves a message naming the four corner cells and returns. The first
 * pattern that changes anything ends the call.
 */
namespace Syrobex.iSudoku.Techniques
{
    using System.Collections;
    using Syrobex.iSudoku.ElementType;
    using Syrobex.iSudoku.Utilities;

    /// <summary>
    /// Ranked at difficulty 10, above the hidden pair, triplet and quad at 7 to 9.
    /// </summary>
    internal sealed class XwingTechnique : CandidatesTechnique
    {

        public override uint DifficultyLevel
        {
            get
            {
                return 10;
            }
        }


        #region ToString

        public override string ToString()
        {
            return ResourceHelper.XwingText;
        }

        #endregion

        /// <summary>
        /// Returns soleFound from the applied pattern. It returns false when reporting only with a
        /// message, and false when no pattern had an effect. numberOfChanges counts the cells that
        /// lose the number.
        /// </summary>
        public override bool Execute(PuzzleState state, FastBitArray[] possibleCandidates,
              ref int numberOfChanges, SudokuMessage message, bool doElimination)
        {
            numberOfChanges = 0;
            // Collects the cells losing the number; it is used only to build the message.
            ArrayList alsNumbers = null;
            bool soleFound = false;
            // Cell index is rowStart + column, with rowStart a multiple of puzzleSize; cellNumber
            // is the total cell count, for example 81 when puzzleSize is 9.
            int puzzleSize = (int)state.PuzzleSize;
            int cellNumber = (int)state.CellNumber;

            //rows
            for (int firstRowSeqCellIndex = 0; firstRowSeqCellIndex < cellNumber; firstRowSeqCellIndex += puzzleSize)
            {
                // firstRowSeqCellIndex is the first cell of the row (0, 9, 18, ... for size 9).
                // cellCorners holds the two column indexes of the number in that row and is reused
                // for each number.
                int[] cellCorners = new int[2]{-1,-1};

                // c3 is the zero-based number being tested.
                for (int c3 = 0; c3 < puzzleSize; c3++)
                {
                    int seqNumPCnt = 0;

                    for (int c4 = 0; c4 < puzzleSize; c4++)
                    {
                        // Counting stops once a third cell allows the number, leaving seqNumPCnt
                        // at 3, so only rows with exactly two places pass the check below.
                        if (possibleCandidates[c4 + firstRowSeqCellIndex][c3])
                        {
                            //number occurs more than twice in this seq so skip it
                            if (++seqNumPCnt > cellCorners.Length)
                            {
                                break;
                            }
                          
                            // seqNumPCnt - 1 is 0 for the first place and 1 for the second, so the
                            // corners are stored in ascending column order.
                            cellCorners[seqNumPCnt - 1] = c4;
                        }
                        
                    }

                    // Example: number index 4 allowed only in columns 2 and 7 of row 0 gives
                    // cellCorners {2, 7}.
                    if (seqNumPCnt == 2)
                    {
                        // Only rows below the first are paired with it, so each row pair is
                        // examined once.
                        for (int c4 = firstRowSeqCellIndex + puzzleSize;
                             c4 < cellNumber; c4 += puzzleSize)
                        {
                            //number must occur in the same positions in both seq and nowhere else
                            bool sameCorners = true;
                            for (int c5 = 0; c5 < puzzleSize; c5++)
                            {
                                // The second row must allow the number at both corner columns and
                                // at no other column; continuing the example, row 5 (start 45)
                                // must have it at cells 47 and 52 only.
                                bool isCorner = c5 == cellCorners[0] || c5 == cellCorners[1];
                                if (possibleCandidates[c5 + c4][c3] != isCorner)
                                {
                                    sameCorners = false;
                                    break;
                                }
                            }

                            if (!sameCorners)
                            {
                                continue;
                            }

                            //number must repeat someware outside this XWing excluding the sequences of the corners itel
                            for (int c5 = 0; c5 < cellNumber; c5 += puzzleSize)
                            {
                                // Every other row loses the number at the two corner columns. With
                                // corners {2, 7}, row 3 (start 27) loses it from cells 29 and 34.
                                if (c5 != firstRowSeqCellIndex && c5 != c4)
                                {

                                    for (int x = 0; x < cellCorners.Length; x++)
                                    {
                                        //cache cellNum index
                                        int cellNum = c5 + cellCorners[x];

                                        if (possibleCandidates[cellNum][c3])
                                        {
                                            if (message != null)
                                            {
                                                // Report-only mode records and counts the cell, then
                                                // skips the clear via continue; with no message the
                                                // number is cleared whatever doElimination says.
                                                if (!doElimination)
                                                {
                                                    if (alsNumbers == null)
                                                    {
                                                        alsNumbers = new ArrayList();
                                                    }

                                                    alsNumbers.Add(cellNum);

                                                    // Once any checked cell reports a sole candidate,
                                                    // further checks are skipped; the flag is not reset
                                                    // within the call.
                                                    if (!soleFound)
                                                    {
                                                        FastBitArray tempFastBitArray = possibleCandidates[cellNum];
                                                        tempFastBitArray[c3] = false;
                                                        soleFound = IsSoleCandidateFound(tempFastBitArray);
                                                    }

                                                    //track number of changes
                                                    ++numberOfChanges;
                                                    continue;
                                                }
                                                else
                                                {
                                                    if (alsNumbers == null)
                                                    {
                                                        alsNumbers = new ArrayList();
                                                    }

                                                    alsNumbers.Add(cellNum);
                                                }
                                            }

                                            //eliminate
                                            possibleCandidates[cellNum][c3] = false;

                                            if (!soleFound)
                                            {
                                                soleFound = IsSoleCandidateFound(possibleCandidates[cellNum]);
                                            }

                                            //track number of changes
                                            ++numberOfChanges;
                                        }
                                    }
                                }
                            }

                            //changes were made so report this XWing
                            if (numberOfChanges != 0)
                            {
                                //construct proper source positions
                                if (message != null)
                                {
                                    // The message lists the four corner cells, the first row's two
                                    // followed by the second row's, all tagged as rows, with the
                                    // number given one-based as c3 + 1. The example yields
                                    // positions {2, 7, 47, 52} and number 5.
                                    int cornersLength = cellCorners.Length;
                                    uint[] cbPositions = new uint[cornersLength*2];
                                    PuzzleUnit[] cbPuzzleUnits = new PuzzleUnit[cornersLength*2];

                                    int tt;
                                    for (tt = 0; tt < cornersLength; tt++)
                                    {
                                        cbPositions[tt] = (uint)(cellCorners[tt] + firstRowSeqCellIndex);
                                        cbPuzzleUnits[tt] = PuzzleUnit.Row;
                                    }

                                    for (; tt < cbPositions.Length; tt++)
                                    {
                                        // tt - cellCorners.Length maps slots 2 and 3 back to
                                        // corners 0 and 1, offset by c4, the second row's start
                                        // cell.
                                        cbPositions[tt] = (uint)(cellCorners[tt - cellCorners.Length] + c4);
                                        cbPuzzleUnits[tt] = PuzzleUnit.Row;
                                    }

                                    SaveMessage(message, this, cbPositions, cbPuzzleUnits,
                                        alsNumbers, c3 + 1, null);

                                    // With a message in report-only mode the call returns false
                                    // instead of soleFound.
                                    if (!doElimination)
                                    {
                                        return false;
                                    }
                                }
                                // Returns at the first row pair that changed something; a matching
                                // pair with nothing to remove is passed over and the search
                                // continues.
                                return soleFound;
                            }
                        }
                    }
                }

            }

            //columns
            for (int firstColSeqCellIndex = 0;
                 firstColSeqCellIndex < puzzleSize;
                 firstColSeqCellIndex++)
            {
                // Here firstColSeqCellIndex is a column index, and cellCorners holds row start
                // cells (multiples of puzzleSize) rather than columns.
                int[] cellCorners = new int[2] {-1, -1};

                for (int c3 = 0; c3 < puzzleSize; c3++)
                {
                    int seqNumPCnt = 0;

                    // c4 walks down the column by row start, and each place found stores that row
                    // start. A number in rows 2 and 6 of a 9x9 grid gives corners {18, 54}.
                    for (int c4 = 0; c4 < cellNumber; c4 += puzzleSize)
                    {
                        if (possibleCandidates[c4 + firstColSeqCellIndex][c3])
                        {
                            //number occurs more than twice in this seq so skip it
                            if (++seqNumPCnt > cellCorners.Length)
                            {
                                // A third place in the column disqualifies the number for this
                                // column, as in the row scan.
                                break;
                            }

                            cellCorners[seqNumPCnt - 1] = c4;

                        }
                        
                    }

                    if (seqNumPCnt == 2)
                    {
                        // Only columns to the right of the first are paired with it.
                        for (int c4 = firstColSeqCellIndex + 1;
                             c4 < puzzleSize; c4++)
                        {
                            //number must occur in the same positions in both seq and nowhere else
                            bool sameCorners = true;
                            for (int c5 = 0; c5 < cellNumber; c5 += puzzleSize)
                            {
                                // c5 is a row start here, compared directly with the stored row
                                // starts, so the second column must allow the number in exactly
                                // those two rows.
                                bool isCorner = c5 == cellCorners[0] || c5 == cellCorners[1];
                                if (possibleCandidates[c5 + c4][c3] != isCorner)
                                {
                                    sameCorners = false;
                                    break;
                                }
                            }

                            if (!sameCorners)
                            {
                                continue;
                            }

                            //number must repeat someware outside this XWing excluding the sequences of the corners itel
                            for (int c5 = 0; c5 < puzzleSize; c5++)
                            {
                                // Every other column c5 loses the number in the two corner rows.
                                // With corners {18, 54} and c5 = 3, that means cells 21 and 57.
                                if (c5 != firstColSeqCellIndex && c5 != c4)
                                {

                                    for (int x = 0; x < cellCorners.Length; x++)
                                    {
                                        //cache cell number
                                        int cellNum = c5 + cellCorners[x];

                                        if (possibleCandidates[cellNum][c3])
                                        {
                                            if (message != null)
                                            {
                                                // Same report-only handling as in the row scan.
                                                if (!doElimination)
                                                {
                                                    if (alsNumbers == null)
                                                    {
                                                        alsNumbers = new ArrayList();
                                                    }

                                                    alsNumbers.Add(cellNum);

                                                    if (!soleFound)
                                                    {
                                                        FastBitArray tempFastBitArray = possibleCandidates[cellNum];
                                                        tempFastBitArray[c3] = false;
                                                        soleFound = IsSoleCandidateFound(tempFastBitArray);
                                                    }

                                                    //track number of changes
                                                    ++numberOfChanges;
                                                    continue;
                                                }
                                                else
                                                {
                                                    if (alsNumbers == null)
                                                    {
                                                        alsNumbers = new ArrayList();
                                                    }

                                                    alsNumbers.Add(cellNum);
                                                }
                                            }

                                            //eliminate
                                            possibleCandidates[cellNum][c3] = false;

                                            if (!soleFound)
                                            {
                                                soleFound = IsSoleCandidateFound(possibleCandidates[cellNum]);
                                            }

                                            //track number of changes
                                            ++numberOfChanges;

                                        }
                                    }
                                }
                            }

                            //changes were made so report this XWing
                            if (numberOfChanges != 0)
                            {
                                //construct proper source positions
                                if (message != null)
                                {
                                    // Corner cells are row start plus column, the first column's
                                    // two and then the second's, all tagged as columns. Corners
                                    // {18, 54} in columns 1 and 4 give {19, 55, 22, 58}.
                                    int cornerLength = cellCorners.Length;
                                    uint[] cbPositions = new uint[cornerLength*2];
                                    PuzzleUnit[] cbPuzzleUnits = new PuzzleUnit[cornerLength*2];

                                    int tt;
                                    for (tt = 0; tt < cornerLength; tt++)
                                    {
                                        cbPositions[tt] = (uint)(cellCorners[tt] + firstColSeqCellIndex);
                                        cbPuzzleUnits[tt] = PuzzleUnit.Column;
                                    }

                                    for (; tt < cbPositions.Length; tt++)
                                    {
                                        cbPositions[tt] = (uint)(cellCorners[tt - cellCorners.Length] + c4);
                                        cbPuzzleUnits[tt] = PuzzleUnit.Column;
                                    }

                                    SaveMessage(message, this, cbPositions, cbPuzzleUnits,
                                        alsNumbers, c3 + 1, null);

                                    if (!doElimination)
                                    {
                                        return false;
                                    }
                                }

                                // Returns at the first column pair that changed something.
                                return soleFound;
                            }
                        }
                    }
                }
            }

            // Reached only when no pattern produced a change. soleFound is set only on paths that
            // also increment numberOfChanges and then return, so it is still false here.
            return soleFound;
        }
    }
}
