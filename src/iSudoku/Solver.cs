/*
 * Solves a puzzle and finds hints. Solve works on a copy: it fills in the candidates, applies the
 * candidates techniques from the easiest again after every change, and when they are stuck and
 * brute force is allowed, searches the rest cell by cell (fewest candidates first) for up to the
 * number of solutions asked. GetHint runs the techniques of the current solving mode, easiest
 * first, and stops at the first that finds a step; the step is applied only when the hint option
 * asks for the solution. Techniques keep scratch data: Solve makes the instances it owns, so that
 * it can run on a background thread, with the candidates techniques of its options.
 */
namespace Syrobex.iSudoku
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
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
        /// <summary>
        /// The highest DifficultyLevel the techniques used; uint.MaxValue when brute force was needed.
        /// </summary>
        internal uint HardestLevel;
    }

    internal static class Solver
    {
        // Hints come from the UI thread only. Their techniques are kept, so that the same step
        // found twice gives messages that compare equal.
        private static readonly DirectTechniqueCollection _directTechniques = new DirectTechniqueCollection(
            new SoleCellTechnique(), new ProcessOfEliminationTechnique(), new BlurryPOETechnique(),
            new SoleCandidateTechnique(), new CombinedPOETechnique(), new RectanglePOETechnique());
        private static readonly NakedSingleTechnique _nakedSingle = new NakedSingleTechnique();

        /// <summary>
        /// A new collection of every candidates technique; the solver runs them by DifficultyLevel.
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
        public static SolverResults Solve(PuzzleState state, SolverOptions options)
        {
            SolverResults results = new SolverResults();
            results.Puzzles = new PuzzleStateCollection();
            results.Puzzle = (PuzzleState)state.Clone();
            results.Status = PuzzleStatus.CannotBeSolved;
            if (!results.Puzzle.IsValid)
                return results;

            FastBitArray[] possibleCandidates = null;
            UpdateCurrentPossibleCandidates(results.Puzzle, ref possibleCandidates);
            List<CandidatesTechnique> techniques = CandidatesTechniquesByLevel(new NakedSingleTechnique(), options.CandidatesTechniques);
            for (int i = 0; i < techniques.Count; i++)
            {
                int changes = 0;
                techniques[i].Execute(results.Puzzle, possibleCandidates, ref changes, null, true);
                if (changes != 0)
                {
                    results.HardestLevel = Math.Max(results.HardestLevel, techniques[i].DifficultyLevel);
                    i = -1;
                }
            }

            if (results.Puzzle.IsFull)
            {
                results.Status = PuzzleStatus.Solved;
                results.Puzzles.Add(results.Puzzle);
                return results;
            }
            for (int pos = 0; pos < results.Puzzle.CellNumber; pos++)
            {
                if (!results.Puzzle[pos].HasValue && !possibleCandidates[pos])
                    return results;
            }
            if (!options.AllowBruteForce)
            {
                results.Status = PuzzleStatus.InProgress;
                return results;
            }

            results.HardestLevel = uint.MaxValue;
            BruteForce(results.Puzzle, options.MaximumSolutionsToFind.Value, results.Puzzles);
            if (results.Puzzles.Count != 0)
            {
                results.Status = PuzzleStatus.Solved;
                results.Puzzle = results.Puzzles[0];
            }
            return results;
        }

        public static void GetHint(PuzzleState state, FastBitArray[] possibleCandidates, SolverOptions options, SudokuMessage message)
        {
            message.Clear();
            bool doElimination = Preferences.CurHintOption.Solution;
            if (Preferences.Mode == SolvingMode.DirectMode)
            {
                foreach (DirectTechnique technique in _directTechniques)
                {
                    if (technique.Execute(state, message, doElimination))
                        return;
                }
            }
            else if (Preferences.Mode == SolvingMode.CandidatesMode)
            {
                foreach (CandidatesTechnique technique in CandidatesTechniquesByLevel(_nakedSingle, options.CandidatesTechniques))
                {
                    int changes = 0;
                    technique.Execute(state, possibleCandidates, ref changes, message, doElimination);
                    if (changes != 0)
                        return;
                }
            }
        }

        /// <summary>
        /// A naked single and the given techniques, easiest first.
        /// </summary>
        private static List<CandidatesTechnique> CandidatesTechniquesByLevel(NakedSingleTechnique nakedSingle, CandidatesTechniqueCollection techniques)
        {
            List<CandidatesTechnique> list = new List<CandidatesTechnique>();
            list.Add(nakedSingle);
            foreach (CandidatesTechnique technique in techniques)
                list.Add(technique);
            return list.OrderBy(technique => technique.DifficultyLevel).ToList();
        }

        /// <summary>
        /// Adds to solutions each way of filling the empty cells, until there are maximum of them.
        /// Bit n - 1 of used[unit] tells that number n is in that row, column or box.
        /// </summary>
        private static void BruteForce(PuzzleState state, int maximum, PuzzleStateCollection solutions)
        {
            int size = state.PuzzleSize;
            byte[] values = new byte[state.CellNumber];
            uint[] used = new uint[3 * size];
            int[] units = new int[3 * state.CellNumber];
            for (uint pos = 0; pos < state.CellNumber; pos++)
            {
                units[3 * pos] = (int)state.GetRow(pos);
                units[3 * pos + 1] = size + (int)state.GetColumn(pos);
                units[3 * pos + 2] = 2 * size + state.GetBoxNumber(pos);
                if (state[(int)pos].HasValue)
                {
                    values[pos] = state[(int)pos].Value;
                    for (int k = 0; k < 3; k++)
                        used[units[3 * pos + k]] |= 1u << (values[pos] - 1);
                }
            }
            Search(state, values, used, units, maximum, solutions);
        }

        private static void Search(PuzzleState state, byte[] values, uint[] used, int[] units, int maximum, PuzzleStateCollection solutions)
        {
            int best = -1, bestCount = int.MaxValue;
            uint bestOpen = 0;
            for (int pos = 0; pos < values.Length && bestCount > 1; pos++)
            {
                if (values[pos] != 0)
                    continue;
                uint open = ((1u << state.PuzzleSize) - 1) & ~(used[units[3 * pos]] | used[units[3 * pos + 1]] | used[units[3 * pos + 2]]);
                int count = 0;
                for (uint bits = open; bits != 0; bits &= bits - 1)
                    ++count;
                if (count == 0)
                    return;
                if (count < bestCount)
                {
                    best = pos;
                    bestCount = count;
                    bestOpen = open;
                }
            }

            if (best == -1)
            {
                PuzzleState solution = (PuzzleState)state.Clone();
                for (int pos = 0; pos < values.Length; pos++)
                    solution[pos] = values[pos];
                solutions.Add(solution);
                return;
            }

            for (int n = 0; n < state.PuzzleSize && solutions.Count < maximum; n++)
            {
                uint bit = 1u << n;
                if ((bestOpen & bit) == 0)
                    continue;
                values[best] = (byte)(n + 1);
                for (int k = 0; k < 3; k++)
                    used[units[3 * best + k]] |= bit;
                Search(state, values, used, units, maximum, solutions);
                for (int k = 0; k < 3; k++)
                    used[units[3 * best + k]] &= ~bit;
            }
            values[best] = 0;
        }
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
