/*
 * Finds hidden subsets: N numbers whose candidates, among a unit's cells holding at least two
 * candidates, fall in exactly N cells, so every other candidate in those cells can go. Execute
 * takes each index as a box, then a row, then a column, and copies that unit's candidates into one
 * buffer. It passes the buffer to EliminateHiddenSubsets and writes it back only when something
 * was eliminated. EliminateHiddenSubsets counts where each number may go and walks combinations of
 * eligible numbers from CombinationCollection. Each combination is filtered through the two Find
 * helpers before candidates are cleared or reported. The search stops at the first unit and the
 * first combination that yields a change.
 */
namespace Syrobex.iSudoku.Techniques
{
    using System;
    using System.Collections;
    using Syrobex.iSudoku.Collections;
    using Syrobex.iSudoku.ElementType;
    using Syrobex.iSudoku.Utilities;

    internal abstract partial class HiddenSubsetTechnique : CandidatesTechnique
    {
        /// <summary>
        /// Size N of the subset this instance looks for. It is set once by the subclass constructor
        /// and used both to filter numbers and to size combinations.
        /// </summary>
        private int _subsetSize;

        /// <summary>
        /// Scratch buffer of N cell indexes within the unit. It is allocated once and overwritten
        /// for every combination, so all calls on this instance share it.
        /// </summary>
        private int[] _foundLocations;

        protected HiddenSubsetTechnique(int subsetSize)
        {
            _subsetSize = subsetSize;
            _foundLocations = new int[subsetSize];
        }

        /// <summary>
        /// Works on one unit held in possibleCandidates, one FastBitArray per cell with one bit per
        /// number, both zero-based. It returns how many candidates it removed or, when only
        /// reporting with a message, would remove; 0 means no hidden subset with an effect was
        /// found. soleFound is only ever raised here, never cleared.
        /// </summary>
        private int EliminateHiddenSubsets(FastBitArray[] possibleCandidates, PuzzleUnit puzzleUnit, int unitNumber,
            ref bool soleFound, SudokuMessage message, bool doElimination)
        {
            ArrayList alsNumbers = null;
            int[] foundLocations = this._foundLocations;
            // numberPositions is indexed by number but sized by cell count, which relies on a unit
            // having as many cells as there are numbers.
            int[] numberPositions = new int[possibleCandidates.Length];
            for (int c1 = 0; c1 < numberPositions.Length; c1++)
            {
                numberPositions[c1] = 0;
            }

            // Counts, for each number, how many cells of the unit still allow it; cells whose
            // entry tests false are skipped.
            for (int c1 = 0; c1 < possibleCandidates.Length; c1++)
            {
                if (possibleCandidates[c1])
                {
                    for (int c2 = 0; c2 < possibleCandidates[c1].Length; c2++)
                    {
                        if (possibleCandidates[c1][c2])
                        {
                            numberPositions[c2]++;
                        }
                    }
                }
            }

            // Collects numbers allowed in at least 2 and at most N cells, in ascending order, and
            // x ends as the count kept. For N = 2 a number allowed in 3 cells is dropped, since it
            // cannot be part of a hidden pair.
            int[] possibleOccurringCombos = new int[possibleCandidates.Length];
            int x = 0;
            for (int c1 = 0; c1 < numberPositions.Length; c1++)
            {
                int number = numberPositions[c1];

                if (this._subsetSize >= number && number >= 2)
                {
                    possibleOccurringCombos[x++] = c1;
                }
            }

            // Supplies sets of N numbers drawn from the first x collected numbers.
            CombinationCollection cc = new CombinationCollection(possibleOccurringCombos, x, this._subsetSize);
            foreach (int[] ic in cc)
            {
                // numLoc counts cells that hold at least two candidates and at least one number of
                // the combination. soloAlsNumber turns false as soon as an (N+1)th such cell
                // appears.
                int numLoc = 0;
                bool soloAlsNumber = true;
                for (int c1 = 0; c1 < possibleCandidates.Length; c1++)
                {
                    if (possibleCandidates[c1].CountSet >= 2 && AnyAreSet(ic, possibleCandidates[c1]))
                    {
                        if (numLoc == this._subsetSize)
                        {
                            soloAlsNumber = false;
                            break;
                        }
                        foundLocations[numLoc++] = c1;
                    }
                }

                // A combination is accepted only when exactly N such cells exist, every one of its
                // numbers appears in at least one of them, and each cell passes the at-least-two
                // test; otherwise the next combination is tried.
                if (!soloAlsNumber || numLoc != this._subsetSize ||
                    !FindAllCombinationNumbersInCandidates(ic, possibleCandidates, foundLocations, numLoc) ||
                    !FindAtLeast2CandidatesInCombination(ic, possibleCandidates, foundLocations, numLoc))
                {
                    continue;
                }

                // Example: numbers 3 and 7 (indexes 2 and 6) are confined to cells 1 and 4, where
                // cell 1 holds {2, 6, 8} and cell 4 holds {2, 6}. Only index 8 of cell 1 lies
                // outside ic, so elimCounter ends at 1.
                int elimCounter = 0;

                //eliminate candidates occurring witin loop list produced by combination generator
                foreach (int c1 in foundLocations)
                {

                    for (int c2 = 0; c2 < possibleCandidates[c1].Length; c2++)
                    {
                        // Skips candidates that are off or belong to the combination;
                        // Array.BinarySearch relies on ic being sorted ascending.
                        if (!possibleCandidates[c1][c2] || Array.BinarySearch(ic, c2) >= 0)
                        {
                            continue;
                        }
                        // With a message the cell position is recorded for the report; without one
                        // the candidate is cleared regardless of doElimination.
                        if (message != null)
                        {
                            // Report-only mode records and counts the candidate, then skips the
                            // clear below via continue.
                            if (!doElimination)
                            {
                                if (alsNumbers == null)
                                {
                                    alsNumbers = new ArrayList();
                                }
                                alsNumbers.Add(GetAbsolutePosition(possibleCandidates, (uint)c1, puzzleUnit,
                                    unitNumber));

                                //if soleFound is false this will ensure late on that unnecessary calculation will be avoided
                                if (!soleFound)
                                {
                                    FastBitArray tempFastBitArray = possibleCandidates[c1];
                                    tempFastBitArray[c2] = false;
                                    soleFound = IsSoleCandidateFound(tempFastBitArray);
                                }

                                //cound eliminated candidates
                                elimCounter++;
                                continue;
                            }
                            else
                            {
                                if (alsNumbers == null)
                                {
                                    alsNumbers = new ArrayList();
                                }
                                alsNumbers.Add(GetAbsolutePosition(possibleCandidates, (uint)c1, puzzleUnit,
                                    unitNumber));
                            }
                        }
              
                        //eliminate
                        possibleCandidates[c1][c2] = false;
                        
                        //if soleFound is false this will ensure late on that unnecessary calculation will be avoided
                        if (!soleFound)
                        {
                            soleFound = IsSoleCandidateFound(possibleCandidates[c1]);
                        }

                        //cound eliminated candidates
                        elimCounter++;
                    }
                }
                
                //packaging resulates in message
                if (elimCounter != 0)
                {
                    //needed for message
                    if (message != null)
                    {
                        // Builds the message from the N cells of the subset, each tagged with the
                        // unit type being searched.
                        int foundLocationsLength = foundLocations.Length;
                        uint[] cbPositions = new uint[foundLocationsLength];
                        PuzzleUnit[] cbPuzzleUnits = new PuzzleUnit[foundLocationsLength];

                        for (int i = 0; i < foundLocations.Length; i++)
                        {
                            cbPositions[i] = GetAbsolutePosition(possibleCandidates, (uint)foundLocations[i], puzzleUnit, unitNumber);
                            cbPuzzleUnits[i] = puzzleUnit;
                        }

                        // Combination entries are zero-based indexes, and adding one gives the
                        // numbers shown, so {2, 6} is reported as 3 and 7.
                        int[] numbers = (int[])ic.Clone();
                        for (int i = 0; i < numbers.Length; i++)
                        {
                            numbers[i]++;
                        }

                        SaveMessage(message, this, cbPositions, cbPuzzleUnits,
                            alsNumbers, -1, numbers);
                    }

                    // Returns at the first combination that removed anything, so at most one
                    // hidden subset is applied per call.
                    return elimCounter;
                }
            }
            // No combination passed the filters with a removable candidate.
            return 0;
        }

        /// <summary>
        /// Returns true when every number of the combination is a candidate in at least one of the
        /// first numLocations found cells. For {2, 6} with cells {2, 8} and {2, 5}, index 6 is
        /// missing, so the result is false.
        /// </summary>
        private bool FindAllCombinationNumbersInCandidates(int[] combination, FastBitArray[] possibleCandidates,
            int[] foundLocations, int numLocations)
        {
            bool[] foundNumbers = new bool[combination.Length];
            for (int c1 = 0; c1 < foundNumbers.Length; c1++)
            {
                foundNumbers[c1] = false;
            }

            for (int c1 = 0; c1 < combination.Length; c1++)
            {
                for (int c2 = 0; c2 < numLocations; c2++)
                {
                    if (!possibleCandidates[foundLocations[c2]]
                        .Get(combination[c1]))
                    {
                        continue;
                    }
                    foundNumbers[c1] = true;
                    break;
                }
            }

            for (int c1 = 0; c1 < foundNumbers.Length; c1++)
            {
                if (!foundNumbers[c1])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns false as soon as one found cell fails AreSet with the combination and a
        /// threshold of 2, and true when all of them pass.
        /// </summary>
        private bool FindAtLeast2CandidatesInCombination(int[] combination, FastBitArray[] possibleCandidates,
            int[] foundLocations, int numLocations)
        {
            for (int c1 = 0; c1 < numLocations; c1++)
            {
                if (!AreSet(combination, possibleCandidates[foundLocations[c1]], 2))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Searches boxes, rows and columns by index and applies, or reports, the first hidden
        /// subset with an effect. numberOfChanges receives its count, and the return value is
        /// soleFound from that search.
        /// </summary>
        public override bool Execute(PuzzleState state, FastBitArray[] possibleCandidates,
             ref int numberOfChanges, SudokuMessage message, bool doElimination)
        {
            numberOfChanges = 0;
            bool soleFound = false;
            // One buffer of PuzzleSize entries is reused for the box, the row and the column of
            // each index.
            FastBitArray[] boxCandidates;

            //initialize array
            boxCandidates = new FastBitArray[state.PuzzleSize];

            for (int c1 = 0; c1 < state.PuzzleSize; c1++)
            {
                // Box c1 is filled and searched, and it is written back into possibleCandidates
                // only when eliminations happened.
                GetBoxPossibleNumbers(state, possibleCandidates, c1, boxCandidates);

                int elims = this.EliminateHiddenSubsets(boxCandidates, PuzzleUnit.Box, c1, ref soleFound, message, doElimination);

                if (elims != 0)
                {
                    numberOfChanges += elims;
                    PutBoxPossibleNumbers(state, possibleCandidates, c1, boxCandidates);
                    // Stops after the first unit that had an effect.
                    return soleFound;
                }

                // The row, then the column, with the same index are tried only when the box
                // yielded nothing.
                GetRowPossibleNumbers(state, possibleCandidates, c1, boxCandidates);

                elims = this.EliminateHiddenSubsets(boxCandidates, PuzzleUnit.Row, c1, ref soleFound, message, doElimination);

                if (elims != 0)
                {
                    numberOfChanges += elims;
                    PutRowPossibleNumbers(state, possibleCandidates, c1, boxCandidates);
                    return soleFound;
                }

                GetColumnPossibleNumbers(state, possibleCandidates, c1, boxCandidates);

                elims = this.EliminateHiddenSubsets(boxCandidates, PuzzleUnit.Column, c1, ref soleFound, message,
                    doElimination);

                if (elims != 0)
                {
                    numberOfChanges += elims;
                    PutColumnPossibleNumbers(state, possibleCandidates, c1, boxCandidates);
                    return soleFound;
                }

            }

            // No unit held a hidden subset with an effect.
            return false;
        }
    }
}
