/*
 * Runs the solver, the hints, the candidate bookkeeping of BeginnerTechnique and each technique
 * listed in the theories on known puzzles. Every result is checked against the solution that brute
 * force alone finds. Puzzle parses the strings, Options enables all candidates techniques, and
 * Candidates builds fresh candidates from the numbers placed. AssertAgreesWith checks that nothing
 * placed or kept contradicts the solution. Hint tests change the static Preferences.Mode and
 * CurHintOption.Solution; the fields read both when xUnit creates the instance for a test, and
 * Dispose writes them back.
 */
namespace Syrobex.iSudoku.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Syrobex.iSudoku.Collections;
    using Syrobex.iSudoku.ElementType;
    using Syrobex.iSudoku.Techniques;
    using Syrobex.iSudoku.Utilities;
    using Xunit;

    /// <summary>
    /// The solver, the hints and each technique, on 9x9 puzzles written as 81 characters ('.' empty).
    /// </summary>
    public class EngineTests : IDisposable
    {
        private readonly SolvingMode _mode = Preferences.Mode;
        private readonly Preferences.CurrentHintOption _hintOption = Preferences.CurHintOption;

        public void Dispose()
        {
            Preferences.Mode = _mode;
            Preferences.CurHintOption = _hintOption;
        }

        private static PuzzleState Puzzle(string cells)
        {
            PuzzleState state = new PuzzleState(9);
            // Short strings leave the rest empty: "1.......1" fills only row one, and "" gives an
            // empty board. Each digit character becomes its value, e.g. '7' - '0' = 7.
            cells = cells.PadRight(81, '.');
            for (int i = 0; i < 81; i++)
            {
                if (cells[i] != '.')
                    state[i] = (byte)(cells[i] - '0');
            }
            return state;
        }

        private static SolverOptions Options(int solutions, bool bruteForce)
        {
            return new SolverOptions { MaximumSolutionsToFind = new SudokuInt(solutions), AllowBruteForce = bruteForce,
                CandidatesTechniques = Solver.AllAvailableCandidatesTechniques };
        }

        /// <summary>The solution found by brute force alone.</summary>
        private static string Solution(PuzzleState state)
        {
            SolverOptions options = Options(1, true);
            // An empty technique collection leaves brute force alone, so the reference solution
            // does not depend on the techniques under test.
            options.CandidatesTechniques = new CandidatesTechniqueCollection();
            return Solver.Solve(state, options).Puzzle.ToString();
        }

        private static FastBitArray[] Candidates(PuzzleState state)
        {
            FastBitArray[] candidates = null;
            // Passing null by reference lets the solver allocate the array, one entry per cell.
            Solver.UpdateCurrentPossibleCandidates(state, ref candidates);
            return candidates;
        }

        /// <summary>Every number placed is the solution's, and every empty cell keeps the solution's number.</summary>
        private static void AssertAgreesWith(string solution, PuzzleState state, FastBitArray[] candidates)
        {
            for (int i = 0; i < 81; i++)
                Assert.True(state[i].HasValue ? state[i].Value == solution[i] - '0' : candidates == null || candidates[i][solution[i] - '1']);
        }

        [Theory]
        [InlineData("..3....84..4.....1.9...5...3..........8....26...42.1.7.......53.5.36........9.6..", "573216984284739561196845372342671895718953426965428137629184753851367249437592618", 2u)]
        [InlineData("49..2.5...28..3....65........3..9.86.....51.....76.93.1.......9..651...2...9.....", "491827563728653491365491728573149286689235147214768935147382659936514872852976314", 11u)]
        [InlineData("..3.8.......9.418..1.7...2668..9.....5...6.....4....7.....6..529...4.........84..", "293681745576924183418735926682397514759416238134852679847169352921543867365278491", uint.MaxValue)]
        public void SolveFindsTheOneSolutionOnACopyAndRatesIt(string cells, string solution, uint hardestLevel)
        {
            PuzzleState state = Puzzle(cells);
            // At most two solutions are asked for, so Single proves the puzzle unique.
            // uint.MaxValue is expected for the third puzzle, the one that logic alone leaves
            // InProgress.
            SolverResults results = Solver.Solve(state, Options(2, true));
            Assert.Equal(PuzzleStatus.Solved, results.Status);
            Assert.Single(results.Puzzles);
            Assert.Equal(solution, results.Puzzle.ToString());
            Assert.Equal(hardestLevel, results.HardestLevel);
            // The input string is unchanged, so Solve works on a copy of the state.
            Assert.Equal(cells, state.ToString());

            // Without brute force the logic goes as far as it can.
            results = Solver.Solve(state, Options(2, false));
            // Without brute force, only the third puzzle stays InProgress. Whatever was placed
            // must still match the solution.
            Assert.Equal(hardestLevel == uint.MaxValue ? PuzzleStatus.InProgress : PuzzleStatus.Solved, results.Status);
            AssertAgreesWith(solution, results.Puzzle, null);
        }

        [Fact]
        public void SolveReportsSeveralSolutions()
        {
            // Two numbers that can swap places in a rectangle over two boxes.
            SolverResults results = Solver.Solve(Puzzle("573216..4284739561196845372342671..5718953426965428137629184753851367249437592618"), Options(2, true));
            Assert.Equal(PuzzleStatus.Solved, results.Status);
            // Exactly the two swaps are found, and OrderBy makes the check independent of the
            // order they come in. An empty board has far more solutions, but the limit of two
            // stops the search.
            Assert.Equal(2, results.Puzzles.Count);
            Assert.Equal(new[] { "573216894284739561196845372342671985718953426965428137629184753851367249437592618",
                "573216984284739561196845372342671895718953426965428137629184753851367249437592618" },
                new[] { results.Puzzles[0].ToString(), results.Puzzles[1].ToString() }.OrderBy(s => s));
            Assert.Equal(2, Solver.Solve(Puzzle(""), Options(2, true)).Puzzles.Count);
        }

        [Theory]
        [InlineData("1.......1", false)]                           // a number twice in a row
        [InlineData("12345678.........9", false)]                  // nothing left for the end of the first row
        [InlineData("..3.8.......9.418..1.75..2668..9.....5...6.....4....7.....6..529...4.........84..", true)]
        public void SolveReportsAPuzzleThatCannotBeSolved(string cells, bool onlyBruteForceTells)
        {
            // The third case is the third puzzle of the solve test with a wrong 5 added at index
            // 22, where the solution has 3. Logic alone does not notice; only brute force reports
            // CannotBeSolved. Even then, results.Puzzle is not null.
            SolverResults results = Solver.Solve(Puzzle(cells), Options(2, true));
            Assert.Equal(PuzzleStatus.CannotBeSolved, results.Status);
            Assert.Empty(results.Puzzles);
            Assert.NotNull(results.Puzzle);
            Assert.Equal(onlyBruteForceTells ? PuzzleStatus.InProgress : PuzzleStatus.CannotBeSolved,
                Solver.Solve(Puzzle(cells), Options(2, false)).Status);
        }

        /// <summary>
        /// One solution and no brute force, built per test instance and shared by both Hint calls
        /// of a test.
        /// </summary>
        private readonly SolverOptions _hintOptions = Options(1, false);

        private SudokuMessage Hint(PuzzleState state, FastBitArray[] candidates, bool solution)
        {
            // With Solution false, the hint only describes its step. With true, it also applies
            // it, as the tests check on the state and candidates.
            Preferences.CurHintOption.Solution = solution;
            SudokuMessage message = new SudokuMessage();
            Solver.GetHint(state, candidates, _hintOptions, message);
            return message;
        }

        [Fact]
        public void DirectHintFindsASoleCellAndFillsItOnlyForTheSolution()
        {
            const string cells = ".3.14......8...34.....6.9..4.....5.7752836.19.........58...4......6............53";
            Preferences.Mode = SolvingMode.DirectMode;
            PuzzleState state = Puzzle(cells);
            SudokuMessage message = Hint(state, null, false);
            // In DirectMode with no candidates, the first step found here is a sole cell, and the
            // state is left untouched.
            Assert.IsType<SoleCellTechnique>(message.e);
            Assert.Equal(cells, state.ToString());
            Assert.StartsWith("<" + message.e + "> ", MessageHelper.InterpretMessage(message, state));

            // CompareTo returning 0 means the applying hint found the same step. Only that cell
            // then changed, to message.value, and the result still agrees with the solution.
            Assert.Equal(0, Hint(state, null, true).CompareTo(message));
            int pos = (int)message.positions[0];
            Assert.Equal(cells.Remove(pos, 1).Insert(pos, message.value.ToString()), state.ToString());
            AssertAgreesWith(Solution(Puzzle(cells)), state, null);
        }

        [Fact]
        public void CandidatesHintFindsAHiddenSingleAndAppliesItOnlyForTheSolution()
        {
            const string cells = ".......426......5.8..1......7.2..........3....3..598...4.....2....58.3..9.2..6...";
            Preferences.Mode = SolvingMode.CandidatesMode;
            PuzzleState state = Puzzle(cells);
            FastBitArray[] candidates = Candidates(state);
            SudokuMessage message = Hint(state, candidates, false);
            Assert.IsType<HiddenSingleTechnique>(message.e);
            Assert.Equal(cells, state.ToString());
            // Neither numbers nor candidates change while the hint only reports.
            Assert.Equal(Candidates(state), candidates);
            Assert.StartsWith("<" + message.e + "> ", MessageHelper.InterpretMessage(message, state));

            Assert.Equal(0, Hint(state, candidates, true).CompareTo(message));
            Assert.Equal(message.value, state[(int)message.positions[0]].Value);
            // After the step, the candidates equal a fresh computation, so the hint kept them
            // current.
            Assert.Equal(Candidates(state), candidates);
            AssertAgreesWith(Solution(Puzzle(cells)), state, candidates);

            // With every candidate cleared there is no step left to find, so the message stays
            // empty.
            Solver.ClearAllPossibleCandidates(candidates);
            Assert.True(Hint(state, candidates, true).IsEmpty);
        }

        [Fact]
        public void UpdateCurrentPossibleCandidatesLeavesTheNumbersNotInRowColumnOrBox()
        {
            const string cells = "53..7....6..195....98....6.8...6...34..8.3..17...2...6.6....28....419..5....8..79";
            FastBitArray[] candidates = Candidates(Puzzle(cells));
            // GetSetBits lists numbers 1-based, while the indexer takes number - 1. Cell 2 of this
            // puzzle can hold only 1, 2 or 4.
            Assert.Equal(new[] { 1, 2, 4 }, candidates[2].GetSetBits());
            for (int p = 0; p < 81; p++)
            {
                for (int n = 1; n <= 9; n++)
                {
                    bool seen = cells[p] != '.';
                    for (int q = 0; q < 81; q++)
                        seen |= cells[q] == '0' + n && (p / 9 == q / 9 || p % 9 == q % 9 || (p / 27 == q / 27 && p % 9 / 3 == q % 9 / 3));
                    Assert.Equal(!seen, candidates[p][n - 1]);
                }
            }

            // A 16-size board has 256 cells, one more than a byte counts.
            PuzzleState big = new PuzzleState(16);
            big[15] = 16;
            big[255] = 1;
            // 16 sits at the end of row 0 and 1 at the end of the last row. Cell 0 loses only 16,
            // keeping 1 to 15; cell 240, first of the last row, loses only 1, keeping 2 to 16.
            candidates = Candidates(big);
            Assert.Equal(256, candidates.Length);
            Assert.Equal(Enumerable.Range(1, 15), candidates[0].GetSetBits());
            Assert.Equal(Enumerable.Range(2, 15), candidates[240].GetSetBits());
        }

        [Fact]
        public void CandidatesFollowANumberEnteredAndErased()
        {
            PuzzleState state = Puzzle("53..7....6..195....98....6.8...6...34..8.3..17...2...6.6....28....419..5....8..79");
            FastBitArray[] original = Candidates(state);
            FastBitArray[] candidates = (FastBitArray[])original.Clone();
            // Freshly computed candidates pass the check.
            Assert.True(BeginnerTechnique.JudgeIfPossibleCandidatesAreUpdated(state, candidates));

            int changes = 0;
            state[2] = 4;
            BeginnerTechnique.EliminateCandidateFromColumnRowAndBlock(state, candidates, ref changes, 2);
            // The elimination skips the cell at pos itself, so the test clears that cell's
            // candidates as SetSoleCandidate would.
            candidates[2].SetAll(false);
            Assert.Equal(Candidates(state), candidates);
            // Placing 4 at index 2 must have removed 4 from at least one cell in its row, column
            // or box.
            Assert.NotEqual(0, changes);

            state[2] = new SudokuByte(0);
            // Emptying the cell and giving 4 back restores the starting candidates, the erased
            // cell's own included.
            BeginnerTechnique.AddCandidatesInColumnRowAndBlock(state, candidates, 2, 4);
            Assert.Equal(original, candidates);

            candidates[2][4] = true;                        // 5 is in its row
            Assert.False(BeginnerTechnique.JudgeIfPossibleCandidatesAreUpdated(state, candidates));
            candidates[2].SetAll(false);
            // An empty cell with no candidates at all also fails the check.
            Assert.False(BeginnerTechnique.JudgeIfPossibleCandidatesAreUpdated(state, candidates));
        }

        [Theory]
        [InlineData(typeof(NakedSingleTechnique), ".8.42.7...3....1.........6.1..........9.4.......3..28.4..29....6..7..3...51......")]
        [InlineData(typeof(HiddenSingleTechnique), ".......426......5.8..1......7.2..........3....3..598...4.....2....58.3..9.2..6...")]
        [InlineData(typeof(NakedPairTechnique), "1..7..9..598.1....4..5..1...4.....6.2............36.18..4.7...1..5.....26.2.5..43")]
        [InlineData(typeof(NakedTripletTechnique), "..3......62.7...3.5....9...854263971392.7186.176.9.3......47.86...9.6.1.465182793")]
        [InlineData(typeof(NakedQuadTechnique), "6.35...8..9.61....15....6.7....2..3.5..4...2......67.48.5........7.6.9.2..9......")]
        [InlineData(typeof(HiddenPairTechnique), "2....3.........7..8.69......8.3.1...1.946..3......91.5.28.3..19.1489..62..512....")]
        [InlineData(typeof(HiddenTripletTechnique), "9.574.3.6714623958.3.5..4.7.7.....844....7.9225.1.4763..7.1..4559.47.83114...5.79")]
        [InlineData(typeof(HiddenQuadTechnique), "..2....637..8...4..4....18...328.......9...38....374..12...8.7.....9..26..9.25814")]
        [InlineData(typeof(BlockAndColumnRowInteractionTechnique), ".531.............69....57...3.8....52.8..1.......79.4.6.29..3..........2....4.1..")]
        [InlineData(typeof(XwingTechnique), "5287349169132564876471895322.1548....6592.14889461...5.894.5..14.28.1.5.1563.28.4")]
        [InlineData(typeof(SwordfishTechnique), "21....9454.51.9362..3524871..49.2157..945.286.52..7493.4.3..52.3.6.957145...4.63.")]
        [InlineData(typeof(XYwingTechnique), "937.56.182...1..........57.529..3781...57296.67.891..51.6....5.742.85.3.3....4...")]
        [InlineData(typeof(XYZwingTechnique), "265874319.713.6..2..321.67.18.6.7...6.2.8.7....7.......2...8...7...62..4.1....25.")]
        [InlineData(typeof(WXYZwingTechnique), ".3..5.46.695.4.32.41.63.957369284175.543.68922..59.643943..52.6..6.2953452.4637.9")]
        public void CandidatesTechniqueFindsItsStep(Type type, string cells)
        {
            PuzzleState state = Puzzle(cells);
            FastBitArray[] candidates = Candidates(state);
            int before = 0, after = 0, changes = 0;
            // Totals the candidates before and after; a technique that finds its step must report
            // changes and remove at least one.
            Array.ForEach(candidates, c => before += c.CountSet);
            CandidatesTechnique technique = (CandidatesTechnique)Activator.CreateInstance(type);
            SudokuMessage message = new SudokuMessage();
            // doElimination true applies the step, and the message records the technique as e.
            technique.Execute(state, candidates, ref changes, message, true);

            Array.ForEach(candidates, c => after += c.CountSet);
            Assert.True(changes > 0 && after < before);
            Assert.Same(technique, message.e);
            Assert.StartsWith("<" + technique + "> ", MessageHelper.InterpretMessage(message, state));
            // Cells named one after another are kept apart: "[A1] [B2] and [C3]".
            Assert.DoesNotContain("][", MessageHelper.InterpretMessage(message, state));
            // None of the eliminations may remove a number the solution needs.
            AssertAgreesWith(Solution(Puzzle(cells)), state, candidates);
        }

        [Theory]
        [InlineData(typeof(SoleCellTechnique), ".3.14......8...34.....6.9..4.....5.7752836.19.........58...4......6............53")]
        [InlineData(typeof(ProcessOfEliminationTechnique), ".......426......5.8..1......7.2..........3....3..598...4.....2....58.3..9.2..6...")]
        [InlineData(typeof(BlurryPOETechnique), "9416..........5..6576.4....7..4.3...4.579.3......8.6..85...4.........2..69...8..3")]
        [InlineData(typeof(SoleCandidateTechnique), "...4.....1...6.8.2.....931..5........7..8.9..8945......12......7.51......8..36.2.")]
        [InlineData(typeof(CombinedPOETechnique), "4.1..5..6...439....9....74...9..745...68....7..75..6...2..5...4.1......29......83")]
        [InlineData(typeof(RectanglePOETechnique), "64..8..2.1......6.....6.198.1..........8.7..27...2.83..9........3..46.7.4.13..2..")]
        [InlineData(typeof(RectanglePOETechnique), "4918275637286534...65........3..9.86.....51.....76.93.1.......9..651...2...9.....")]
        public void DirectTechniqueFindsItsStep(Type type, string cells)
        {
            string solution = Solution(Puzzle(cells));
            PuzzleState state = Puzzle(cells);
            // Without a message, the technique applies its step: exactly one more cell is filled,
            // with the solution's number.
            Assert.True(((DirectTechnique)Activator.CreateInstance(type)).Execute(state, null, true));
            Assert.Equal(Puzzle(cells).FilledCells + 1, state.FilledCells);
            AssertAgreesWith(solution, state, null);

            state = Puzzle(cells);
            DirectTechnique technique = (DirectTechnique)Activator.CreateInstance(type);
            SudokuMessage message = new SudokuMessage();
            // With a message and no elimination, it only reports: the state is unchanged, and the
            // reported value is the solution's at the first position.
            Assert.True(technique.Execute(state, message, false));
            Assert.Equal(cells, state.ToString());
            Assert.Equal(solution[(int)message.positions[0]] - '0', message.value);
            // An action of one cell rules out only cells in that cell's row, column or box.
            foreach (RelatedActions action in message.additionalInfo as List<RelatedActions> ?? new List<RelatedActions>())
            {
                uint by = action.CellsKilling[0];
                // Only actions caused by a single cell are checked; actions of several cells are
                // skipped.
                if (action.CellsKilling.Count == 1)
                    Assert.All(action.CellsKilled, cell => Assert.True(state.GetRow(cell) == state.GetRow(by)
                        || state.GetColumn(cell) == state.GetColumn(by) || state.GetBoxNumber(cell) == state.GetBoxNumber(by)));
            }
            Assert.StartsWith("<" + technique + "> ", MessageHelper.InterpretMessage(message, state));
        }
    }
}
