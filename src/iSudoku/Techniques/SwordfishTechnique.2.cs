/*
 * Finds Swordfish patterns: three rows (then, in a second pass, three columns) in which one
 * number's candidates sit in exactly three shared lines, two or three per line, so that number can
 * be removed from those three crossing lines everywhere else. Execute scans each line and number,
 * collects candidate offsets into a 3x3 table, prunes partial pairs with IsValid and gets the
 * three covering lines from GetUniqueNumberArray. With a message object, eliminated cells and
 * pattern cells are reported through SaveMessage, and with doElimination false the cells are
 * counted and recorded without going through the normal clearing step. The call stops at the first
 * pattern that eliminates anything.
 */
using System;
using System.Collections;
using Syrobex.iSuDoKu.ElementType;

namespace Syrobex.iSuDoKu.Techniques
{
    // ######################################################################
    internal sealed class SwordfishTechnique : CandidatesTechnique
    {
        // ==================================================================
        public override uint DifficultyLevel
        {
            // A constant; unlike Execute it reads no puzzle state.
            get
            {
                return 11;
            }
        }

        // ==================================================================
        public override bool Execute(PuzzleState state, FastBitArray[] possibleCandidates,
            ref int numberOfChanges, SuDoKuMessage message, bool doElimination)
        {

            // The first pattern that yields any change ends the call, so the count returned always
            // belongs to a single pattern.
            numberOfChanges = 0;
            int currentNumber;
            int iTmpCandidate;
            // Created only when a message is given; collects the cell indices of eliminated
            // candidates that SaveMessage reports.
            ArrayList resultList = null;
            // Becomes true once IsSoleCandidateFound reports on a cell whose candidate was
            // cleared; after that the check is skipped for later cells.
            bool hasSoleCandidate = false;

            // Row k of this table holds up to three in-line offsets of the k-th pattern line for
            // the current number, and -1 marks an unused slot.
            int[,] foundPositions = new int[3, 3];
            // The column pass gets its own array of the same 3x3 shape; every row of it is reset
            // to -1 before use, so its initial zeros are never read.
            int[,] foundColumns = (int[,])foundPositions.Clone();

            // iRowIndex is the cell index of the row's first cell; cells are row-major, so a cell
            // is rowStart plus column, e.g. row 3 of a 9-wide puzzle starts at 27.
            for (int iRowIndex = 0; iRowIndex < state.CellNumber; iRowIndex += state.PuzzleSize)
            {
                for (currentNumber = 0; currentNumber < state.PuzzleSize; currentNumber++)
                {
                    // Resetting to -1 keeps the third slot marked empty when a row has only two
                    // candidates, which IsValid, GetUniqueNumberArray and the message building all
                    // rely on.
                    for (int i = 0; i < 3; i++)
                        foundPositions[0, i] = -1;
                    iTmpCandidate = 0;
                    for (int i = 0; i < state.PuzzleSize; i++)
                    {
                        // possibleCandidates is indexed by cell, then by zero-based number.
                        if (possibleCandidates[i + iRowIndex][currentNumber])
                        {
                            iTmpCandidate++;
                            // A fourth candidate means the row cannot fit into three columns;
                            // NextRow moves on to the next number of the same row.
                            if (iTmpCandidate > 3) // no valid Swordfish
                                goto NextRow;
                            foundPositions[0, iTmpCandidate - 1] = i;
                        }
                    }
                    // Only rows with two or three positions for this number can form the pattern.
                    if (iTmpCandidate > 3 || iTmpCandidate < 2) // no valid SwordFish
                        continue;
                    //found candidate in the row
                    // search for the second row with the expected column positions
                    for (int iSecondRowIndex = iRowIndex + state.PuzzleSize; iSecondRowIndex < state.CellNumber; iSecondRowIndex += state.PuzzleSize)
                    {
                        // Only rows below the first are tried, so each row triple is examined once
                        // in increasing order.
                        for (int i = 0; i < 3; i++)
                            foundPositions[1, i] = -1;
                        iTmpCandidate = 0;
                        for (int i = 0; i < state.PuzzleSize; i++)
                        {
                            if (possibleCandidates[i + iSecondRowIndex][currentNumber])
                            {
                                iTmpCandidate++;
                                if (iTmpCandidate > 3) // no valid size
                                    goto NextRow2;
                                foundPositions[1, iTmpCandidate - 1] = i;
                            }
                        }
                        if (iTmpCandidate > 3 || iTmpCandidate < 2) // no valid size
                            continue;

                        // If the first two rows already span four or more columns, no third row
                        // can complete a Swordfish, so the next second row is tried.
                        if (!IsValid(foundPositions, 2))
                            continue;
                        // we found two candidates in the secondRow, search for the
                        // third candidate row in the column
                        for (int iThirdRowIndex = state.PuzzleSize + iSecondRowIndex; iThirdRowIndex < state.CellNumber; iThirdRowIndex += state.PuzzleSize)
                        {
                            // Row 2 of the table still holds values from the previous third row
                            // until this reset.
                            for (int i = 0; i < 3; i++)
                                foundPositions[2, i] = -1;
                            iTmpCandidate = 0;
                            for (int i = 0; i < state.PuzzleSize; i++)
                            {
                                if (possibleCandidates[i + iThirdRowIndex][currentNumber])
                                {
                                    iTmpCandidate++;
                                    if (iTmpCandidate > 3) // no valid size
                                        goto NextRow3;
                                    foundPositions[2, iTmpCandidate - 1] = i;
                                }
                            }
                            if (iTmpCandidate > 3 || iTmpCandidate < 2) // no valid size
                                continue;

                            // All three rows together must still lie within at most three columns.
                            if (!IsValid(foundPositions, 3))
                                continue;
                            // IsValid(…, 3) proved at most three distinct positions;
                            // GetUniqueNumberArray returns null unless there are exactly three, so a
                            // pattern whose three lines share only two positions is skipped here.
                            int[] uniqueNumbers = GetUniqueNumberArray(foundPositions);
                            if (uniqueNumbers == null)
                                continue;
                            // Checked 3 rows, now calculate the index and delete the candidates in the column
                            for (int i = 0; i < state.CellNumber; i += state.PuzzleSize)
                            {
                                // The three pattern rows keep their candidates; only the other
                                // rows are cleared.
                                if (i == iRowIndex || i == iSecondRowIndex || i == iThirdRowIndex)
                                    continue;

                                for (int j = 0; j < 3; j++)
                                {
                                    // Example: pattern columns [1, 4, 8] and row start i = 9 give
                                    // cells 10, 13 and 17.
                                    int index = i + uniqueNumbers[j];
                                    if (possibleCandidates[index][currentNumber])
                                    {
                                        // Without a message the candidate is simply cleared and
                                        // nothing is recorded.
                                        if (message != null)
                                        {
                                            // Preview path: the cell is recorded and counted, the
                                            // bit is cleared on f and IsSoleCandidateFound is
                                            // asked about f, and the continue skips the clearing
                                            // statement below.
                                            if (doElimination == false)
                                            {
                                                if (resultList == null) { resultList = new ArrayList(); }
                                                resultList.Add(index);
                                                if (hasSoleCandidate == false)
                                                {
                                                    FastBitArray f = possibleCandidates[index];
                                                    f[currentNumber] = false;
                                                    hasSoleCandidate = IsSoleCandidateFound(f);
                                                }
                                                numberOfChanges++;
                                                continue;
                                            }
                                            // Applying with a message: the cell is recorded, then
                                            // falls through to the clearing below.
                                            if (resultList == null) { resultList = new ArrayList(); }
                                            resultList.Add(index);
                                        }
                                        possibleCandidates[index][currentNumber] = false;
                                        if (!hasSoleCandidate)
                                        {
                                            hasSoleCandidate = IsSoleCandidateFound(possibleCandidates[index]);
                                        }
                                        numberOfChanges++;
                                    }
                                }
                            }

                            // numberOfChanges was still zero when this pattern started, so a
                            // non-zero value means this pattern eliminated something; remaining
                            // row triples, numbers and the whole column pass are not examined in
                            // this call.
                            if (numberOfChanges != 0)
                            {
                                if (message != null)
                                {
                                    // Nine slots, three per pattern row in row order; each used
                                    // slot holds the cell index (row start plus column offset) and
                                    // each empty slot holds uint.MaxValue.
                                    uint[] positions = new uint[foundPositions.Length];
                                    int k = 0;
                                    int j;
                                    // Example: rows 0, 3, 7 with offsets {1,4}, {4,8}, {1,8} give
                                    // 1, 4, Max, 31, 35, Max, 64, 71, Max.
                                    for (j = 0; j < 3; j++)
                                    {
                                        for (int i = 0; i < 3; i++)
                                        {
                                            if (foundPositions[j, i] != -1)
                                            {
                                                if (j == 0)
                                                {
                                                    positions[k] = (uint)(foundPositions[0, i] + iRowIndex);
                                                }
                                                else if (j == 1)
                                                {
                                                    positions[k] = (uint)(foundPositions[1, i] + iSecondRowIndex);
                                                }
                                                else if (j == 2)
                                                {
                                                    positions[k] = (uint)(foundPositions[2, i] + iThirdRowIndex);
                                                }
                                            }
                                            else
                                            {
                                                positions[k] = uint.MaxValue;
                                            }
                                            k++;
                                        }
                                    }
                                    // The number is passed one-based, matching the displayed
                                    // digit.
                                    SaveMessage(message, this, positions,
                                                PuzzleUnit.Row, resultList,
                                                currentNumber + 1, null);
                                    // In preview mode the result is always false, whatever
                                    // hasSoleCandidate says.
                                    if (doElimination == false)
                                    {
                                        return false;
                                    }
                                }

                                // When applying, the caller learns whether any touched cell was
                                // reported by IsSoleCandidateFound.
                                return hasSoleCandidate;
                            }
                        NextRow3:
                            ;
                        }
                        // next row after finding the base candidate 
                    NextRow2:
                        ;
                    }
                    // next number from all rows after finding the base candidate
                NextRow:
                    ;
                }
            }
            // Now we look for columns:
            foundPositions = foundColumns;

            // iColumnIndex is both the column number and the cell index of its top cell; stepping
            // by PuzzleSize walks down the column.
            for (int iColumnIndex = 0; iColumnIndex < state.PuzzleSize; iColumnIndex++)
            {
                for (currentNumber = 0; currentNumber < state.PuzzleSize; currentNumber++)
                {
                    for (int i = 0; i < 3; i++)
                        foundPositions[0, i] = -1;
                    iTmpCandidate = 0;
                    // Stores row-start offsets (multiples of PuzzleSize), not row numbers, so that
                    // adding a column index later yields a cell index directly.
                    for (int i = 0; i < state.CellNumber; i += state.PuzzleSize)
                    {
                        if (possibleCandidates[i + iColumnIndex][currentNumber])
                        {
                            iTmpCandidate++;
                            if (iTmpCandidate > 3) // no valid Swordfish
                                goto NextColumn;
                            // Example: a candidate in row 3 of a 9-wide puzzle is stored as 27.
                            foundPositions[0, iTmpCandidate - 1] = i;
                        }
                    }
                    // Only columns with two or three positions for this number can form the
                    // pattern.
                    if (iTmpCandidate > 3 || iTmpCandidate < 2) // no valid SwordFish
                        continue;
                    //found candidate in the column
                    // search for the second column with the expected row positions
                    for (int iSecondColumnIndex = iColumnIndex + 1; iSecondColumnIndex < state.PuzzleSize; iSecondColumnIndex++)
                    {
                        // Only columns to the right of the first are tried, so each column triple
                        // is examined once.
                        for (int i = 0; i < 3; i++)
                            foundPositions[1, i] = -1;
                        iTmpCandidate = 0;
                        for (int i = 0; i < state.CellNumber; i += state.PuzzleSize)
                        {
                            if (possibleCandidates[i + iSecondColumnIndex][currentNumber])
                            {
                                iTmpCandidate++;
                                if (iTmpCandidate > 3) // no valid size
                                    goto NextColumn2;
                                foundPositions[1, iTmpCandidate - 1] = i;
                            }
                        }
                        if (iTmpCandidate > 3 || iTmpCandidate < 2) // no valid size
                            continue;

                        // Two columns spanning four or more rows cannot be completed by any third
                        // column.
                        if (!IsValid(foundPositions, 2))
                            continue;
                        // we found two candidates in the second column, search for the
                        // third candidate column in the row
                        for (int iThirdColumnIndex = iSecondColumnIndex + 1; iThirdColumnIndex < state.PuzzleSize; iThirdColumnIndex++)
                        {
                            // Row 2 of the table still holds values from the previous third column
                            // until this reset.
                            for (int i = 0; i < 3; i++)
                                foundPositions[2, i] = -1;
                            iTmpCandidate = 0;
                            for (int i = 0; i < state.CellNumber; i += state.PuzzleSize)
                            {
                                if (possibleCandidates[i + iThirdColumnIndex][currentNumber])
                                {
                                    iTmpCandidate++;
                                    if (iTmpCandidate > 3) // no valid size
                                        goto NextColumn3;
                                    foundPositions[2, iTmpCandidate - 1] = i;
                                }
                            }
                            if (iTmpCandidate > 3 || iTmpCandidate < 2) // no valid size
                                continue;

                            // The three columns together must still lie within at most three rows.
                            if (!IsValid(foundPositions, 3))
                                continue;
                            // As in the row pass, exactly three distinct rows are required.
                            int[] uniqueNumbers = GetUniqueNumberArray(foundPositions);
                            if (uniqueNumbers == null)
                                continue;
                            // Checked 3 columns, now calculate the index and delete the candidates in the row
                            for (int i = 0; i < state.PuzzleSize; i++)
                            {
                                // The three pattern columns keep their candidates.
                                if (i == iColumnIndex || i == iSecondColumnIndex || i == iThirdColumnIndex)
                                    continue;

                                for (int j = 0; j < 3; j++)
                                {
                                    // Example: pattern row offsets [9, 36, 72] and column i = 2
                                    // give cells 11, 38 and 74.
                                    int index = i + uniqueNumbers[j];
                                    if (possibleCandidates[index][currentNumber])
                                    {
                                        if (message != null)
                                        {
                                            // Preview path, as in the row pass: recorded and
                                            // counted, f is cleared and checked, and the clearing
                                            // statement below is skipped.
                                            if (doElimination == false)
                                            {
                                                if (resultList == null) { resultList = new ArrayList(); }
                                                resultList.Add(index);
                                                if (hasSoleCandidate == false)
                                                {
                                                    FastBitArray f = possibleCandidates[index];
                                                    f[currentNumber] = false;
                                                    hasSoleCandidate = IsSoleCandidateFound(f);
                                                }
                                                numberOfChanges++;
                                                continue;
                                            }
                                            // Applying with a message: record, then clear below.
                                            if (resultList == null) { resultList = new ArrayList(); }
                                            resultList.Add(index);
                                        }
                                        possibleCandidates[index][currentNumber] = false;
                                        if (!hasSoleCandidate)
                                        {
                                            hasSoleCandidate = IsSoleCandidateFound(possibleCandidates[index]);
                                        }
                                        numberOfChanges++;
                                    }
                                }
                            }

                            // A non-zero count means this column pattern made changes, so the call
                            // ends here.
                            if (numberOfChanges != 0)
                            {
                                if (message != null)
                                {
                                    // Same nine-slot layout as the row pass, but each cell index
                                    // is row offset plus column index.
                                    uint[] positions = new uint[foundPositions.Length];
                                    int k = 0;
                                    for (int i = 0; i < 3; i++)
                                    {
                                        for (int j = 0; j < 3; j++)
                                        {
                                            if (foundPositions[i, j] != -1)
                                            {
                                                if (i == 0)
                                                {
                                                    positions[k] = (uint)(foundPositions[0, j] + iColumnIndex);
                                                }
                                                else if (i == 1)
                                                {
                                                    positions[k] = (uint)(foundPositions[1, j] + iSecondColumnIndex);
                                                }
                                                else if (i == 2)
                                                {
                                                    positions[k] = (uint)(foundPositions[2, j] + iThirdColumnIndex);
                                                }
                                            }
                                            else
                                            {
                                                positions[k] = uint.MaxValue;
                                            }
                                            k++;
                                        }
                                    }
                                    // The number is reported one-based, with Column as the unit.
                                    SaveMessage(message, this, positions,
                                                PuzzleUnit.Column, resultList,
                                                currentNumber + 1, null);
                                    // Preview mode always returns false.
                                    if (doElimination == false)
                                    {
                                        return false;
                                    }
                                }

                                return hasSoleCandidate;
                            }
                        NextColumn3:
                            ;
                        }
                        // next Column after finding the base candidate 
                    NextColumn2:
                        ;
                    }
                    // next number from all Colums after finding the base candidate
                NextColumn:
                    ;
                }
            }
            // Reached only when no pattern eliminated anything, so hasSoleCandidate is still false
            // here.
            return hasSoleCandidate;
        }

        // ==================================================================
        public bool IsValid(int[,] foundColumns, int numbersToCompare)
        {
            // Counts the distinct non-empty offsets in the first numbersToCompare rows of the
            // table and fails as soon as a fourth appears.
            int index = 0;
            // Four slots so that the fourth distinct value can be stored before the limit test.
            int[] candidates = new int[4];
            int foundCandidates = 0;
            // Only the first numbersToCompare rows are read; later rows may hold values from an
            // earlier line and must be ignored.
            for (int i = 0; i < numbersToCompare; i++)
            {
                for (int t = 0; t < 3; t++)
                {
                    if (foundColumns[i, t] != -1)
                    {
                        for (index = 0; index < foundCandidates; index++)
                        {
                            // An offset already seen in an earlier row adds no new line.
                            if (candidates[index] == foundColumns[i, t])
                                goto NextField;
                        }
                        candidates[foundCandidates] = foundColumns[i, t];
                        foundCandidates++;
                        // Example: rows {1,4} and {5,8} give 1, 4, 5, 8, so the pair is rejected.
                        if (foundCandidates == 4)
                            goto NotValid;
                    }
                NextField:
                    ;
                }
            }

            // Three or fewer distinct offsets, including the case where every slot is -1.
            return true;
        NotValid:
            return false;
        }


        // ==================================================================
        public int[] GetUniqueNumberArray(int[,] foundPositions)
        {
            // now bring all three column arrays into one
            int index;
            // Room for three values only; callers run IsValid(…, 3) first, so a fourth distinct
            // offset never reaches this array.
            int[] uniqueNumbers = new int[3];
            int foundCandidates = 0;
            // All three rows are scanned, in row order, so values appear in the order they are
            // first seen.
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    if (foundPositions[i, j] != -1)
                    {
                        for (index = 0; index < foundCandidates; index++)
                        {
                            if (uniqueNumbers[index] == foundPositions[i, j])
                                goto NextNumber;
                        }
                        uniqueNumbers[foundCandidates] = foundPositions[i, j];
                        foundCandidates++;
                    }
                NextNumber:
                    ;
                }
            }

            // Exactly three lines are required; e.g. {4,1}, {8,4}, {1,8} gives [4, 1, 8], while
            // three rows all within {2, 5} give null.
            if (foundCandidates != 3)
                return null;
            return uniqueNumbers;
        }


    }
}
