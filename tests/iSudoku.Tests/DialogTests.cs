/*
 * Checks the puzzle generator against the solver and against its own rating, the dialog that
 * generates a puzzle in the background, and the counts the puzzle info dialog shows. The dialog
 * tests set Preferences.PuzzleSize and PuzzleDifficulty before opening the dialog.
 */
namespace Syrobex.iSudoku.Tests
{
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Forms;
    using Syrobex.iSudoku.ElementType;
    using Syrobex.iSudoku.Utilities;
    using Xunit;

    public class DialogTests
    {
        [Theory]
        [InlineData(PuzzleDifficulty.VeryEasy)]
        [InlineData(PuzzleDifficulty.Easy)]
        [InlineData(PuzzleDifficulty.Medium)]
        [InlineData(PuzzleDifficulty.Hard)]
        [InlineData(PuzzleDifficulty.VeryHard)]
        public void GeneratorMakesUniquePuzzleOfTheDifficulty(PuzzleDifficulty difficulty)
        {
            PuzzleState puzzle = PuzzleGenerator.Generate(9, difficulty, new BackgroundWorker());
            SolverOptions options = new SolverOptions();
            // Asking for at most two solutions is enough: finding exactly one shows the generated
            // puzzle is unique.
            options.MaximumSolutionsToFind = new SudokuInt(2);
            options.AllowBruteForce = true;
            options.CandidatesTechniques = Solver.AllAvailableCandidatesTechniques;
            Assert.Equal(1, Solver.Solve(puzzle, options).Puzzles.Count);
            Assert.Equal(difficulty, PuzzleGenerator.Rate(puzzle));
            Assert.Equal(difficulty, puzzle.Difficulty);
        }

        [Fact]
        public void GeneratorDialogClosesWithThePuzzle()
        {
            Preferences.PuzzleSize = 9;
            Preferences.PuzzleDifficulty = PuzzleDifficulty.Easy;
            using (AsyncGeneratorDialog dlg = new AsyncGeneratorDialog())
            {
                // ShowDialog returns OK by itself once a puzzle is made, and State holds that
                // puzzle.
                Assert.Equal(DialogResult.OK, dlg.ShowDialog());
                Assert.Equal(PuzzleDifficulty.Easy, dlg.State.Difficulty);
                Assert.Equal(PuzzleDifficulty.Easy, PuzzleGenerator.Rate(dlg.State));
            }
        }

        [Fact]
        public void GeneratorDialogCancelReturnsCancel()
        {
            Preferences.PuzzleSize = 9;
            Preferences.PuzzleDifficulty = PuzzleDifficulty.VeryHard;
            using (AsyncGeneratorDialog dlg = new AsyncGeneratorDialog())
            {
                // Cancel is pressed as soon as the dialog is shown, so no puzzle is kept.
                dlg.Shown += delegate { dlg.CancelButton.PerformClick(); };
                Assert.Equal(DialogResult.Cancel, dlg.ShowDialog());
                Assert.Null(dlg.State);
            }
        }

        [Fact]
        public void PuzzleInfoShowsTheCounts()
        {
            PuzzleState original = new PuzzleState(9);
            original[0] = 1;
            original[1] = 2;
            original[2] = 3;
            PuzzleState current = (PuzzleState)original.Clone();
            current[3] = 4;
            current[4] = 5;
            // Three givens and five filled cells: the dialog is expected to show 3, 5, 76 empty
            // cells (81 - 5), the size as "9 x 9" and the status text. With true passed last, it
            // also shows the helped text.
            using (PuzzleInfo info = new PuzzleInfo(original, current, "status", true))
            {
                string[] texts = info.Controls.Cast<Control>().Select(c => c.Text).ToArray();
                foreach (string text in new string[] { "9 x 9", "status", "3", "5", "76", ResourceHelper.HelpedText })
                    Assert.Contains(text, texts);
            }
        }
    }
}
