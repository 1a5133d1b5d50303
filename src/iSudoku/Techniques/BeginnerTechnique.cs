// SKELETON: to be written (issue 2)
namespace Syrobex.iSudoku.Techniques
{
    using System;
    using Syrobex.iSudoku.ElementType;

    internal static class BeginnerTechnique
    {
        public static void SetSoleCandidate(PuzzleState state, FastBitArray[] possibleCandidates, uint pos) { throw new NotImplementedException(); }
        public static bool DoColumnRowAndBlockElimination(PuzzleState state, FastBitArray[] possibleCandidates, ref int numberOfChanges, uint pos) { throw new NotImplementedException(); }
        public static void EliminateCandidateFromColumnRowAndBlock(PuzzleState state, FastBitArray[] possibleCandidates, ref int numberOfChanges, uint pos) { throw new NotImplementedException(); }
        public static void AddCandidatesInColumnRowAndBlock(PuzzleState state, FastBitArray[] possibleCandidates, uint pos, int value) { throw new NotImplementedException(); }
        public static bool JudgeIfPossibleCandidatesAreUpdated(PuzzleState state, FastBitArray[] possibleCandidates) { throw new NotImplementedException(); }
    }
}
