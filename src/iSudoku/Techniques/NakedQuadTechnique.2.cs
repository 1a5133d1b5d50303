/*
 * Defines the naked quad technique, which passes 4 to the NakedSubsetTechnique constructor, along
 * with part of that shared base class. Execute takes each index i in turn and tests row i, column
 * i and box i through one buffer. For each unit, EliminateNakedSubsets looks for N cells whose
 * candidates all fall within the same N values, then removes those values from the unit's other
 * cells. The first unit with a hit is written back to the grid and ends the run. Every call shares
 * _subsetSize and the _foundLocations buffer.
 */
using System;
using System.Collections;
using Syrobex.iSuDoKu.Collections;
using Syrobex.iSuDoKu.ElementType;

namespace Syrobex.iSuDoKu.Techniques
{
    /// <summary>
    /// Defines the Naked Quad technique
    /// </summary>
    internal sealed class NakedQuadTechnique : NakedSubsetTechnique
    {
        #region Constructors
        public NakedQuadTechnique() : base(4)
        { }
        #endregion

        #region Properties
        /// <summary>
        /// Returns 6, above the pair (4) and triplet (5) levels.
        /// </summary>
        public override uint DifficultyLevel => 6;
        #endregion
    }

    /// <summary>
    ///     Defines the base class for the naked subsets techniques
    /// </summary>
    /// <remarks>
    ///     <para>
    ///         The naked subset techniques have as parameter the number of the size of
    ///         the subset, that is two for naked pairs, three for naked triplets, four
    ///         for naked quads, finding the values in a row, column or box that are only
    ///         possible in at most a fixed number of subset values.
    ///     </para>
    /// </remarks>
    internal abstract partial class NakedSubsetTechnique : CandidatesTechnique
    {
        #region EliminateNakedSubsets method
        /// <summary>
        /// Works on the cells of one unit, indexed 0 to Length - 1. It returns how many candidates
        /// were removed or recorded for the first combination that affected anything, or 0. A
        /// combination is accepted when exactly N cells have between 2 and N candidates, all inside
        /// it. puzzleUnit and unitNumber are used only to turn unit positions into grid indexes for
        /// the message.
        /// </summary>
        private int EliminateNakedSubsets(FastBitArray[] possibleCandidates,
            PuzzleUnit puzzleUnit,
            int unitNumber,
            ref bool soleFound,
            SuDoKuMessage message,
            bool doElimination)
        {
            var numPossSubsets = 0;
            ArrayList changedCellsIndexes = null;

            var foundLocations = _foundLocations;
            // unitFound[v] counts the cells where value v is possible. It is sized by the cell
            // count, so a unit must have as many cells as there are values.
            var unitFound = new int[possibleCandidates.Length];

            for (var l = 0;
                l < unitFound.Length;
                unitFound[l] = 0, ++l)
                ;

            for (var x = 0; x < possibleCandidates.Length; ++x)
            {
                // Entries that test false are skipped here and in every later loop.
                if (possibleCandidates[x])
                {
                    for (var y = 0;
                        y < possibleCandidates[x].Length;
                        ++y)
                    {
                        if (possibleCandidates[x][y])
                            ++unitFound[y];
                    }
                }
            }

            // Collect the values that are candidates in at least two cells
            var valuesFound = new int[possibleCandidates.Length];
            // c ends as the number of values possible in two or more cells; these fill valuesFound
            // from the start in ascending order. For example, values 1, 4 and 6 give c = 3, and
            // CombinationCollection receives these first c entries together with N.
            var c = 0;
            for (var x = 0; x < unitFound.Length; ++x)
                if (unitFound[x] >= 2)
                    valuesFound[c++] = x;
            // Each testFound is searched with Array.BinarySearch, so its values must be in
            // ascending order.
            foreach (int[] testFound in new CombinationCollection(valuesFound, c, _subsetSize))
            {
                var numFound = 0;
                bool thereAreThree = false;
                bool skipCombination = false;

                for (var y = 0; y < possibleCandidates.Length; ++y)
                {
                    // Only cells with 2 to N candidates can belong to the subset. Cells with one
                    // candidate or with more than N are ignored.
                    if (possibleCandidates[y] &&
                        possibleCandidates[y].CountSet >= 2 &&
                        possibleCandidates[y].CountSet <= _subsetSize)
                    {
                        thereAreThree = true;
                        for (var x = 0; x < possibleCandidates[y].Length; ++x)
                        {
                            // A cell qualifies only if every one of its candidates is in
                            // testFound.
                            if (possibleCandidates[y][x] &&
                                Array.BinarySearch(testFound, x) < 0)
                            {
                                thereAreThree = false;
                                break;
                            }
                        }

                        // Same combination of numbers in more than N cells, discard it
                        if (thereAreThree)
                        {
                            // Matching cells are stored in ascending order of y. An N + 1-th match
                            // means more cells than values share the combination, so the
                            // combination is skipped.
                            ++numFound;
                            if (numFound <= _subsetSize)
                            {
                                foundLocations[numFound - 1] = y;
                            }
                            else
                            {
                                skipCombination = true;
                                break;
                            }
                        }
                    }
                }

                // Exactly N cells hold only these N values, so the values belong to those cells
                // and can go from every other cell of the unit. Example with N = 2: if cells 1 and
                // 4 hold just {2, 6}, then 2 and 6 are cleared from any other cell of the unit
                // that has them.
                if (numFound == _subsetSize && !skipCombination)
                {
                    foreach (var numsFound in testFound)
                    {
                        for (var x = 0; x < possibleCandidates.Length; ++x)
                        {
                            // Array.BinarySearch over foundLocations excludes the subset cells,
                            // which requires the buffer to be in ascending order.
                            if (possibleCandidates[x] &&
                                Array.BinarySearch(foundLocations, x) < 0
                                && possibleCandidates[x][numsFound] &&
                                possibleCandidates[x][numsFound])
                            {
                                // With doElimination, the candidate is always cleared and recorded
                                // only when a message exists. Without it, the cell is always
                                // recorded but cleared only until a sole candidate has been seen.
                                if (doElimination)
                                {
                                    if (message != null)
                                    {
                                        if (changedCellsIndexes == null)
                                            changedCellsIndexes = new ArrayList();
                                        changedCellsIndexes.Add(GetAbsolutePosition(
                                            possibleCandidates, (uint) x, puzzleUnit,
                                            unitNumber));
                                    }

                                    possibleCandidates[x][numsFound] = false;

                                    if (!soleFound)
                                        soleFound = IsSoleCandidateFound(
                                            possibleCandidates[x]);
                                }
                                else
                                {
                                    if (changedCellsIndexes == null)
                                        changedCellsIndexes = new ArrayList();
                                    changedCellsIndexes.Add(GetAbsolutePosition(
                                        possibleCandidates, (uint) x, puzzleUnit,
                                        unitNumber));
                                    if (!soleFound)
                                    {
                                        possibleCandidates[x][numsFound] = false;
                                        soleFound = IsSoleCandidateFound(
                                            possibleCandidates[x]);
                                    }
                                }

                                // Counts each cell/value hit, whether it was cleared or only
                                // recorded.
                                ++numPossSubsets;
                            }
                        }
                    }

                    // The search ends at the first combination with any hit. A valid combination
                    // with nothing to remove moves on to the next combination.
                    if (numPossSubsets != 0)
                    {
                        if (message != null)
                        {
                            // Positions are the whole foundLocations buffer converted to grid
                            // indexes. additionalInfo holds the combination's values made 1-based,
                            // so {2, 6} becomes {3, 7}. The value field is -1 because several
                            // values are involved.
                            var positions = new uint[foundLocations.Length];
                            for (var l = 0;
                                l < foundLocations.Length;
                                l++)
                                positions[l] = GetAbsolutePosition(possibleCandidates,
                                    (uint) foundLocations[l], puzzleUnit,
                                    unitNumber);

                            var additionalInfo = (int[]) testFound.Clone();
                            for (var l = 0; l < additionalInfo.Length; l++)
                                ++additionalInfo[l];
                            TechniqueBase.SaveMessage(message,
                                this,
                                positions,
                                puzzleUnit,
                                changedCellsIndexes,
                                -1,
                                additionalInfo);
                        }

                        return numPossSubsets;
                    }
                }
            }
            return numPossSubsets;
        }
        #endregion

        #region Main method
        /// <summary>
        /// numberOfChanges ends as the hit count of the one unit that returned. Returns soleFound
        /// from that unit, or false if no unit had a hit. soleFound is shared by reference across
        /// all the units tested.
        /// </summary>
        public override bool Execute(PuzzleState state,
            FastBitArray[] possibleCandidates,
            ref int numberOfChanges,
            SuDoKuMessage message,
            bool doElimination)
        {
            numberOfChanges = 0;
            var possRowCands = new FastBitArray[state.PuzzleSize];
            var soleFound = false;

            // Units are visited in the order row 0, column 0, box 0, row 1, and so on, so an
            // earlier box is tried before a later row.
            for (var i = 0; i < state.PuzzleSize; ++i)
            {
                GetRowPossibleNumbers(state, possibleCandidates, i, possRowCands);
                var numChanges = EliminateNakedSubsets(possRowCands, PuzzleUnit.Row,
                    i, ref soleFound, message,
                    doElimination);
                if (numChanges != 0)
                {
                    numberOfChanges += numChanges;
                    // The buffer is written back only for the unit that changed. Otherwise the
                    // next Get call simply refills it.
                    PutRowPossibleNumbers(state, possibleCandidates, i, possRowCands);
                    return soleFound;
                }

                GetColumnPossibleNumbers(state, possibleCandidates, i, possRowCands);
                numChanges = EliminateNakedSubsets(possRowCands, PuzzleUnit.Column,
                    i, ref soleFound, message,
                    doElimination);
                if (numChanges != 0)
                {
                    numberOfChanges += numChanges;
                    PutColumnPossibleNumbers(state, possibleCandidates, i,
                        possRowCands);
                    return soleFound;
                }

                GetBoxPossibleNumbers(state, possibleCandidates, i, possRowCands);
                numChanges = EliminateNakedSubsets(possRowCands, PuzzleUnit.Box, i,
                    ref soleFound, message,
                    doElimination);
                if (numChanges != 0)
                {
                    numberOfChanges += numChanges;
                    PutBoxPossibleNumbers(state, possibleCandidates, i, possRowCands);
                    return soleFound;
                }
            }
            return false;
        }
        #endregion

        #region Internal fields
        /// <summary>
        /// N, which is compared with each cell's candidate count and with the number of matching
        /// cells.
        /// </summary>
        private int _subsetSize;
        /// <summary>
        /// Buffer for the positions of the matching cells within a unit. It is kept on the
        /// instance, so its contents carry over between combinations and calls.
        /// </summary>
        private int[] _foundLocations;
        #endregion
    }
}
