/*
 * Finds naked subsets: N cells in one unit whose candidates all lie within the same N numbers, so
 * those numbers can be removed from every other cell of the unit. N is fixed by the subclass
 * constructor. Execute visits unit index 0 upward and, for each index, loads the box, then the
 * row, then the column into a working array and runs EliminateNakedSubsets on it. The array is
 * written back only when something changed, and that first productive unit ends the call.
 * Positions in the working array are relative to the unit and are converted with
 * GetAbsolutePosition for the message.
 */
namespace Syrobex.iSudoku.Techniques
{
    using System;
    using System.Collections;
    using Syrobex.iSudoku.Collections;
    using Syrobex.iSudoku.ElementType;

    internal abstract partial class NakedSubsetTechnique : CandidatesTechnique
    {
        /// <summary>
        /// Number of cells and numbers in a subset: 2, 3 or 4 for the pair, triplet and quad
        /// subclasses.
        /// </summary>
        private int _subsetSize;

        /// <summary>
        /// Scratch buffer shared by every EliminateNakedSubsets call; it holds the unit-relative
        /// indices of matched cells in ascending order, so Array.BinarySearch can look them up.
        /// </summary>
        private int[] _foundLocations;

        protected NakedSubsetTechnique(int subsetSize)
        {
            _subsetSize = subsetSize;
            _foundLocations = new int[subsetSize];
        }

        /// <summary>
        /// Returns soleCaFound, which is set when a changed cell passes IsSoleCandidateFound.
        /// numberOfChanges receives the count of removed candidates (or, in preview, removable
        /// ones) for the first productive unit.
        /// </summary>
        public override bool Execute(PuzzleState state, FastBitArray[] possibleCandidates, ref int numberOfChanges, SudokuMessage message, bool doElimination)
        {
            numberOfChanges = 0;

            FastBitArray[] fixedRangePossibleCandidates = new FastBitArray[state.PuzzleSize];
            bool soleCaFound = false;
            int number;
            for (number = 0; number < state.PuzzleSize; number++)
            {
                CandidatesTechnique.GetBoxPossibleNumbers(state, possibleCandidates, number, fixedRangePossibleCandidates);
                int num = EliminateNakedSubsets(fixedRangePossibleCandidates, PuzzleUnit.Box, number, ref soleCaFound, message, doElimination);
                if (num != 0)
                {
                    numberOfChanges += num;
                    // Stores the working array back into the box; this happens only on a change,
                    // right before returning.
                    CandidatesTechnique.PutBoxPossibleNumbers(state, possibleCandidates, number, fixedRangePossibleCandidates);
                    return soleCaFound;
                }

                CandidatesTechnique.GetRowPossibleNumbers(state, possibleCandidates, number, fixedRangePossibleCandidates);
                int num2 = EliminateNakedSubsets(fixedRangePossibleCandidates, PuzzleUnit.Row, number, ref soleCaFound, message, doElimination);
                if (num2 != 0)
                {
                    numberOfChanges += num2;
                    CandidatesTechnique.PutRowPossibleNumbers(state, possibleCandidates, number, fixedRangePossibleCandidates);
                    return soleCaFound;
                }

                CandidatesTechnique.GetColumnPossibleNumbers(state, possibleCandidates, number, fixedRangePossibleCandidates);
                int num3 = EliminateNakedSubsets(fixedRangePossibleCandidates, PuzzleUnit.Column, number, ref soleCaFound, message, doElimination);
                if (num3 != 0)
                {
                    numberOfChanges += num3;
                    CandidatesTechnique.PutColumnPossibleNumbers(state, possibleCandidates, number, fixedRangePossibleCandidates);
                    return soleCaFound;
                }
            }
            return false;
        }

        /// <summary>
        /// Works on one unit's candidate arrays, indexed by position within the unit. It counts how
        /// many cells hold each number and forms every combination of _subsetSize numbers held by
        /// at least two cells. It then looks for exactly _subsetSize cells whose candidates all
        /// fall inside that combination. The first such group that removes something returns its
        /// count; otherwise 0 is returned.
        /// </summary>
        private int EliminateNakedSubsets(FastBitArray[] currentUnitPossibleCandidates, PuzzleUnit puzzleUnit, int unitNumber, ref bool soleFound, SudokuMessage message, bool doElimination)
        {
            int result = 0;
            ArrayList changedCells = null;
            int[] foundLocations = this._foundLocations;
            // Indexed by number but sized by unit length, which relies on a unit having as many
            // cells as there are numbers.
            int[] candidateCounts = new int[currentUnitPossibleCandidates.Length];
            for (int i = 0; i < candidateCounts.Length; i++)
            {
                candidateCounts[i] = 0;
            }
            for (int j = 0; j < currentUnitPossibleCandidates.Length; j++)
            {
                if (currentUnitPossibleCandidates[j])
                {
                    for (int k = 0; k < currentUnitPossibleCandidates[j].Length; k++)
                    {
                        if (currentUnitPossibleCandidates[j][k])
                        {
                            candidateCounts[k]++;
                        }
                    }
                }
            }
            // A number held by fewer than two cells cannot belong to a subset of two or more
            // cells, so it is left out; multiCandidates is filled in ascending number order.
            int[] multiCandidates = new int[currentUnitPossibleCandidates.Length];
            int multiCandidateCount = 0;
            for (int l = 0; l < candidateCounts.Length; l++)
            {
                if (candidateCounts[l] >= 2)
                {
                    multiCandidates[multiCandidateCount] = l;
                    multiCandidateCount++;
                }
            }
            foreach (int[] combination in new CombinationCollection(multiCandidates, multiCandidateCount, this._subsetSize))
            {
                int matchCount = 0;
                bool tooManyCells = false;
                for (int l = 0; l < currentUnitPossibleCandidates.Length; l++)
                {
                    FastBitArray cell = currentUnitPossibleCandidates[l];
                    // Cells with one candidate and cells with more than _subsetSize candidates
                    // cannot form the subset; for a pair, only cells with exactly 2 candidates are
                    // tested.
                    if (cell.CountSet >= 2 && cell.CountSet <= this._subsetSize)
                    {
                        bool isSubsetCell = true;
                        for (int m = 0; m < cell.Length; m++)
                        {
                            // Array.BinarySearch requires combination to be sorted ascending; a
                            // negative result means the cell holds a number outside the
                            // combination.
                            if (cell[m] && Array.BinarySearch(combination, m) < 0)
                            {
                                isSubsetCell = false;
                                break;
                            }
                        }
                        if (isSubsetCell)
                        {
                            matchCount++;
                            // More than _subsetSize matching cells makes the combination unusable,
                            // so it is rejected.
                            if (matchCount <= this._subsetSize)
                            {
                                foundLocations[matchCount - 1] = l;
                            }
                            else
                            {
                                tooManyCells = true;
                                break;
                            }
                        }
                    }
                }
                // Exactly _subsetSize matches were written, so every slot of the reused buffer is
                // current here. Example: cells 1 and 5 holding only numbers 2 and 6, with
                // combination [2, 6], give matchCount 2, and 2 and 6 are then removed from every
                // other cell of the unit.
                if (matchCount == this._subsetSize && !tooManyCells)
                {
                    foreach (int candidate in combination)
                    {
                        for (int j = 0; j < currentUnitPossibleCandidates.Length; j++)
                        {
                            FastBitArray cellCandidates = currentUnitPossibleCandidates[j];
                            if (cellCandidates)
                            {
                                // Cells of the subset itself are skipped by a search in the sorted
                                // foundLocations.
                                if (Array.BinarySearch(foundLocations, j) < 0 && cellCandidates[candidate] && currentUnitPossibleCandidates[j][candidate])
                                {
                                    if (doElimination)
                                    {
                                        if (message != null)
                                        {
                                            if (changedCells == null) changedCells = new ArrayList();
                                            changedCells.Add(GetAbsolutePosition(currentUnitPossibleCandidates, (uint)j, puzzleUnit, unitNumber));
                                        }

                                        currentUnitPossibleCandidates[j].Set(candidate, false);

                                        if (soleFound == false)
                                        {
                                            soleFound = IsSoleCandidateFound(currentUnitPossibleCandidates[j]);
                                        }
                                    }
                                    else
                                    {
                                        if (changedCells == null) changedCells = new ArrayList();
                                        changedCells.Add(GetAbsolutePosition(currentUnitPossibleCandidates, (uint)j, puzzleUnit, unitNumber));
                                        if (!soleFound)
                                        {
                                            FastBitArray eliminationTestArray = currentUnitPossibleCandidates[j];
                                            eliminationTestArray.Set(candidate, false);
                                            soleFound = IsSoleCandidateFound(eliminationTestArray);
                                        }
                                    }
                                    // result counts each removed candidate, so one cell losing two
                                    // numbers adds 2.
                                    result++;
                                }
                            }
                        }
                    }
                    if (result != 0)
                    {
                        if (message != null)
                        {
                            int positionCount = foundLocations.Length;
                            uint[] positions = new uint[positionCount];
                            PuzzleUnit[] puzzleUnits = new PuzzleUnit[positionCount];
                            for (int l = 0; l < foundLocations.Length; l++)
                            {
                                positions[l] = GetAbsolutePosition(currentUnitPossibleCandidates, (uint)foundLocations[l], puzzleUnit, unitNumber);
                                puzzleUnits[l] = puzzleUnit;
                            }
                            // The combination is cloned and shifted by one to give 1-based numbers
                            // for the message, while -1 is passed as the single number.
                            int[] solutionMark = (int[])combination.Clone();
                            for (int n = 0; n < solutionMark.Length; n++)
                            {
                                solutionMark[n]++;
                            }
                            SaveMessage(message, this, positions, puzzleUnits, changedCells, -1, solutionMark);
                        }
                        // Returns at the first productive combination, leaving later combinations
                        // and units to a later call.
                        return result;
                    }
                }
            }
            return result;
        }
    }
}
