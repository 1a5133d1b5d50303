/*
 * Makes a new puzzle of a given difficulty. A full board is solved out from the boxes on its
 * diagonal, each filled at random; then its cells are emptied in random order, and a removal is
 * kept while the puzzle still has one solution and its rating stays within the difficulty's band.
 * A board whose puzzle ends below the band is dropped and another one is tried. The rating is the
 * hardest technique level a logic solve needs, brute force counting as the hardest. The solver
 * gets its own technique instances on every call, so this can run on a background thread.
 */
using System.ComponentModel;

using Syrobex.iSudoku.ElementType;
using Syrobex.iSudoku.Utilities;

namespace Syrobex.iSudoku
{
    internal static class PuzzleGenerator
    {
        /// <summary>
        /// The hardest technique level of each difficulty, VeryEasy to VeryHard: singles; pairs,
        /// triplets and box-line interactions; quads and hidden subsets; wings and fish; brute
        /// force.
        /// </summary>
        private static readonly uint[] _bandTops = { 2, 5, 9, 14, uint.MaxValue };

        /// <summary>
        /// A puzzle of the given size and difficulty, givens only, or null once the worker is
        /// asked to cancel.
        /// </summary>
        public static PuzzleState Generate(byte puzzleSize, PuzzleDifficulty difficulty, BackgroundWorker worker)
        {
            uint top = _bandTops[(int)difficulty];
            uint bottom = difficulty == PuzzleDifficulty.VeryEasy ? 0 : _bandTops[(int)difficulty - 1] + 1;
            while (!worker.CancellationPending)
            {
                PuzzleState puzzle = new PuzzleState(puzzleSize);
                for (int box = 0; box < puzzleSize; box++)
                {
                    if (box / PuzzleState.boxNumberInRow == box % PuzzleState.boxNumberInRow)
                    {
                        int[] values = Shuffle(puzzleSize);
                        for (int j = 0; j < puzzleSize; j++)
                            puzzle[PuzzleState.boxIndex[box, j]] = (byte)(values[j] + 1);
                    }
                }
                puzzle = Solve(puzzle, 1).Puzzle;

                uint level = 0;
                foreach (int pos in Shuffle(puzzle.CellNumber))
                {
                    if (worker.CancellationPending)
                        return null;
                    SudokuByte value = puzzle[pos];
                    puzzle[pos] = 0;
                    SolverResults results = Solve(puzzle, 2);
                    if (results.Puzzles.Count == 1 && results.HardestLevel <= top)
                        level = results.HardestLevel;
                    else
                        puzzle[pos] = value;
                }
                if (level >= bottom)
                {
                    puzzle.Difficulty = difficulty;
                    return puzzle;
                }
            }
            return null;
        }

        /// <summary>
        /// The difficulty of a puzzle with one solution; Invalid for any other.
        /// </summary>
        public static PuzzleDifficulty Rate(PuzzleState puzzle)
        {
            SolverResults results = Solve(puzzle, 2);
            if (results.Puzzles.Count != 1)
                return PuzzleDifficulty.Invalid;
            int band = 0;
            while (results.HardestLevel > _bandTops[band])
                band++;
            return (PuzzleDifficulty)band;
        }

        /// <summary>
        /// Solves a copy up to the given number of solutions, with brute force when logic stops.
        /// </summary>
        private static SolverResults Solve(PuzzleState puzzle, int solutions)
        {
            SolverOptions options = new SolverOptions();
            options.MaximumSolutionsToFind = new SudokuInt(solutions);
            options.AllowBruteForce = true;
            options.CandidatesTechniques = Solver.AllAvailableCandidatesTechniques;
            return Solver.Solve(puzzle, options);
        }

        /// <summary>
        /// 0 to count - 1 in random order.
        /// </summary>
        private static int[] Shuffle(int count)
        {
            int[] order = new int[count];
            for (int i = 0; i < count; i++)
            {
                int j = RandomHelper.GetRandomNumber(i + 1);
                order[i] = order[j];
                order[j] = i;
            }
            return order;
        }
    }
}
