// SKELETON: to be written (issue 2)
namespace Syrobex.iSudoku
{
    using System;
    using Syrobex.iSudoku.Collections;
    using Syrobex.iSudoku.ElementType;
    using Syrobex.iSudoku.Techniques;

    public class SolverOptions
    {
        public SudokuInt MaximumSolutionsToFind;
        internal CandidatesTechniqueCollection CandidatesTechniques;
        public bool AllowBruteForce;
        public bool SaveMessages;
    }

    public class SolverResults
    {
        public PuzzleStatus Status;
        public PuzzleState Puzzle;
        internal PuzzleStateCollection Puzzles;
    }

    internal static class Solver
    {
        /// <summary>
        /// A new collection of every candidates technique, easiest first.
        /// </summary>
        public static CandidatesTechniqueCollection AllAvailableCandidatesTechniques
        {
            get
            {
                CandidatesTechniqueCollection techniques = new CandidatesTechniqueCollection(
                    new HiddenSingleTechnique(), new NakedPairTechnique(), new HiddenPairTechnique(),
                    new BlockAndColumnRowInteractionTechnique(), new NakedTripletTechnique(), new HiddenTripletTechnique(),
                    new NakedQuadTechnique(), new HiddenQuadTechnique(), new XwingTechnique(), new SwordfishTechnique(),
                    new XYwingTechnique(), new XYZwingTechnique(), new WXYZwingTechnique());
                return techniques;
            }
        }
        public static SolverResults Solve(PuzzleState state, SolverOptions options) { throw new NotImplementedException(); }
        public static void GetHint(PuzzleState state, FastBitArray[] possibleCandidates, SolverOptions options, SudokuMessage message) { throw new NotImplementedException(); }
        /// <summary>
        /// Gives every empty cell the numbers that its row, column and box leave open; a filled
        /// cell gets none.
        /// </summary>
        public static void UpdateCurrentPossibleCandidates(PuzzleState state, ref FastBitArray[] possibleCandidates)
        {
            if (possibleCandidates == null || possibleCandidates.Length != state.CellNumber)
                possibleCandidates = new FastBitArray[state.CellNumber];
            for (uint pos = 0; pos < state.CellNumber; pos++)
            {
                FastBitArray candidates = new FastBitArray(state.PuzzleSize);
                if (!state[(int)pos].HasValue)
                {
                    candidates.SetAll(true);
                    for (uint other = 0; other < state.CellNumber; other++)
                    {
                        if (other != pos && state[(int)other].HasValue &&
                            (state.SameRow(pos, other) || state.SameColumn(pos, other) || state.SameBox(pos, other)))
                        {
                            candidates[state[(int)other].Value - 1] = false;
                        }
                    }
                }
                possibleCandidates[pos] = candidates;
            }
        }

        public static void ClearAllPossibleCandidates(FastBitArray[] possibleCandidates)
        {
            for (int i = 0; i < possibleCandidates.Length; i++)
                possibleCandidates[i].SetAll(false);
        }
    }
}
