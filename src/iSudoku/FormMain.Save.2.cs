/*
 * Handles saving and the main window's session flow: it prompts before a restart or close, writes
 * the current game to a binary record or a text grid, and resets the undo and redo history when a
 * puzzle starts. Restart and form closing both call PromptToSave, which asks only when the board
 * differs from the stored original and is not yet solved. They then call SavePuzzle, which opens a
 * file dialog and picks SaveFullPuzzle or SavePuzzleToTextStream by the chosen filter. Text output
 * comes from SavePuzzleToTextString, which reads either the copy or the file-save preferences and
 * builds one of four layouts. The form fields _puzzleState, _modified, _helped, _hintCounts,
 * _timerCount, _undoStack, _redoStack and _stepInfo are read by the save paths and reset by
 * AfterPuzzleNewedOrLoaded, alongside handlers for options, help, about, registration and window
 * placement.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Management;
using System.Security;

using System.Text;
using System.IO;
using System.Diagnostics;

using Syrobex.iSuDoKu.ElementType;
using Syrobex.iSuDoKu.Collections;
using Syrobex.iSuDoKu.Controls;
using Syrobex.iSuDoKu.Utilities;

namespace Syrobex.iSuDoKu
{
    public partial class FormMain : System.Windows.Forms.Form
    {
        /// <summary>
        /// Restarts the current puzzle after offering to save. Cancel aborts, Yes saves first, and
        /// No goes straight to the restart. The restart is then handled like a new puzzle, which
        /// resets the timer, the hint count and the undo history. Does nothing when no puzzle is
        /// loaded.
        /// </summary>
        private void restartPuzzleToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (null != _puzzleState)
            {
                HideDialerPad();
                DialogResult dr = PromptToSave();
                switch (dr)
                {
                    case DialogResult.Yes:
                        SavePuzzle();
                        break;
                    case DialogResult.Cancel:
                        return;
                    default:
                        break;
                }

                InitializeParamsOnNewPuzzle(false);
                // The panel's original puzzle is set back to _puzzleState, the same state that
                // PromptToSave compares the board against.
                pnlSuDoKu.OriginalPuzzle = _puzzleState;

                // Passing false takes the new-puzzle branch, which restarts the timer at 1, zeroes
                // the hint count and rebuilds the undo and redo stacks.
                AfterPuzzleNewedOrLoaded(false);
            }
        }

        /// <summary>
        /// Saves only when CheckRegistration returns true; for an expired trial CheckRegistration
        /// has already shown its message, so nothing more happens here.
        /// </summary>
        private void toolbtnSave_Click(object sender, EventArgs e)
        {
            HideDialerPad();
            if (true != CheckRegistration())
            {
            }
            else
            {
                SavePuzzle();
            }
        }

        /// <summary>
        /// Sets the hint panel text from the board status once the user finishes. Statuses other
        /// than Solved and CannotBeSolved leave the panel unchanged.
        /// </summary>
        private void OnUserFinishMessagesOnStatus()
        {
            switch (pnlSuDoKu.CurrentPuzzle.Status)
            {
                case PuzzleStatus.Solved:
                    UpdateHintPanelText(HintType.FinishedByUserAndPass);
                    break;
                case PuzzleStatus.CannotBeSolved:
                    UpdateHintPanelText(HintType.FinishedByUserAndFail);
                    break;
            }
        }

        /// <summary>
        /// Maps an extended status to its user message. EmptyPuzzle gives an empty string, and any
        /// value not listed leaves msg null, so callers can receive null.
        /// </summary>
        private string PrepareMessageOnStatusEx(PuzzleStatusEx statusEx)
        {
            string msg = null;
            switch (statusEx)
            {
                case PuzzleStatusEx.EmptyPuzzle:      // empty
                    msg = "";
                    break;
                case PuzzleStatusEx.InvalidPuzzle:    // invalid
                    msg = ResourceHelper.NotValidPuzzleText;
                    break;
                case PuzzleStatusEx.SolvedPuzzle:     // full
                    msg = ResourceHelper.SoleValidSolutionPuzzleSolvedText;
                    break;
                case PuzzleStatusEx.UnsolvablePuzzle: // cannot be solved
                    msg = ResourceHelper.NoValidSolutionText;
                    break;
                case PuzzleStatusEx.SoleSolutionPuzzle:   // only 1 solution
                    msg = ResourceHelper.SoleValidSolutionText;
                    break;
                case PuzzleStatusEx.MultipleSolutionPuzzle:   // more than 1 solution
                    msg = ResourceHelper.MultipleValidSolutionText;
                    break;
            }
            return (msg);
        }

        /// <summary>
        /// Classifies a puzzle in a fixed order. A null or empty state falls through to
        /// EmptyPuzzle. Otherwise it checks invalid, then full (reported as solved), and only then
        /// runs the solver. For example, a solver result holding two puzzles returns
        /// MultipleSolutionPuzzle.
        /// </summary>
        private PuzzleStatusEx CheckPuzzleStatusEx(PuzzleState state)
        {
            if (null != state && false == state.IsEmpty)
                {
                if (false == state.IsValid)
                    {
                    return (PuzzleStatusEx.InvalidPuzzle);
                    }
                else
                    {
                    if (true == state.IsFull)
                    {
                        return (PuzzleStatusEx.SolvedPuzzle);
                    }
                    else
                    {
                        SolverOptions options = new SolverOptions();
                        // Two is the smallest cap that still tells one solution apart from more
                        // than one.
                        options.MaximumSolutionsToFind = new SuDoKuInt(2);
                        options.CandidatesTechniques = Solver.AllAvailableCandidatesTechniques;
                        options.AllowBruteForce = true;
                        // Solver messages are not kept, because only the status and the solution
                        // count are read here.
                        options.SaveMessages = false;

                        SolverResults result = Solver.Solve(state, options);
                        // CannotBeSolved is checked before the count, so that status wins even if
                        // puzzles were returned.
                        if (result.Status == PuzzleStatus.CannotBeSolved)
                        {
                            return (PuzzleStatusEx.UnsolvablePuzzle);
                        }
                        else if (1 == result.Puzzles.Count)
                        {
                            return (PuzzleStatusEx.SoleSolutionPuzzle);
                        }
                        else if (result.Puzzles.Count > 1)
                        {
                            return (PuzzleStatusEx.MultipleSolutionPuzzle);
                        }
                        else
                        {
                            // A result with any other status and no puzzles throws, and the
                            // exception propagates to the caller.
                            throw new ArgumentOutOfRangeException("CheckPuzzleStatusEx");
                        }
                    }
                    }
            }
            return (PuzzleStatusEx.EmptyPuzzle);
        }

        /// <summary>
        /// Does not act on completion directly. It stores the flag in the message timer's Tag and
        /// starts the timer, so the tick handler can read the flag later.
        /// </summary>
        private void pnlSuDoKu_onUserFinished(bool userFinished)
        {
            timerMessage.Enabled = true;
            timerMessage.Tag = userFinished;
            timerMessage.Start();
        }

        /// <summary>
        /// Returns Yes, No or Cancel from a three-button warning, or returns No without asking. It
        /// asks only when a puzzle is loaded, the panel is not finished, _modified is set, at least
        /// one cell differs from _puzzleState, and the board does not analyse as Solved. A solved
        /// board returns No, so finishing a puzzle never triggers the prompt.
        /// </summary>
        private DialogResult PromptToSave()
        {
            if (null != _puzzleState)
            {
                if (false == pnlSuDoKu.Finished && true == _modified)
                {
                    // If any changes are made ...
                    for (int i = 0; i < pnlSuDoKu.CurrentPuzzle.CellNumber; ++i)
                    {
                        // The scan stops at the first differing cell. If every cell matches the
                        // original, the loop ends and No is returned.
                        if (!(pnlSuDoKu.CurrentPuzzle[i] == _puzzleState[i]))
                        {
                            if(PuzzleStatus.Solved !=
                                pnlSuDoKu.CurrentPuzzle.AnalyseSolutionStatus())
                            {
                                return MessageBox.Show(this, ResourceHelper.PuzzleNotFinishedText, ResourceHelper.WarningText,
                                    MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation,
                                    MessageBoxDefaultButton.Button1);
                            }
                            else
                            {
                                return DialogResult.No;
                            }
                        }
                    }
                }
            }
            return DialogResult.No;
        }

        /// <summary>
        /// Writes the binary game record in this order: four tag bytes, size, difficulty code,
        /// helped flag, hint count, timer count, undo-stack count and four reserved zero bytes.
        /// Then come one byte per cell, one record per undo entry, and one record per redo entry.
        /// The hint count is cast to ushort, so a count of 65536 would be stored as 0. Closing the
        /// writer at the end also closes the stream.
        /// </summary>
        private void SaveFullPuzzle(System.IO.Stream stream)
        {
            BinaryWriter writer = new BinaryWriter(stream);

            // "IS10" - iSudoku 1.0
            writer.Write((byte)'I');
            writer.Write((byte)'S');
            writer.Write((byte)'1');
            writer.Write((byte)'0');
            
            // 1. Size [1 byte]
            writer.Write(_puzzleState.PuzzleSize);
            // 2. Difficulty [1 byte]
            switch (_puzzleState.Difficulty)
            {
                // Difficulty is stored as a power-of-two code; for example, Medium is written as 4
                // and VeryHard as 16.
                case PuzzleDifficulty.VeryEasy:
                    writer.Write((byte)1);
                    break;
                case PuzzleDifficulty.Easy:
                    writer.Write((byte)2);
                    break;
                case PuzzleDifficulty.Medium:
                    writer.Write((byte)4);
                    break;
                case PuzzleDifficulty.Hard:
                    writer.Write((byte)8);
                    break;
                case PuzzleDifficulty.VeryHard:
                    writer.Write((byte)16);
                    break;
            }

            // 3. Helped Flag [1 byte]
            writer.Write(_helped ? (byte)1 : (byte)0);

            // 4. Hint Counts [2 bytes]
            writer.Write((ushort)_hintCounts);

            // 5. uint _timerCount [4 bytes]
            writer.Write(_timerCount);

            // 6. undoStack count, int[4 bytes]
            int undoStackCount = (null != _undoStack) ? (_undoStack.Count) : (-1);
            // A missing undo stack is recorded as -1, which keeps it distinct from an empty
            // stack's 0.
            writer.Write(undoStackCount);

            // 7. reserved - 4 bytes
            writer.Write(0);

            // 8. cells of the puzzle.
            for (int i = 0; i < _puzzleState.CellNumber; ++i)
            {
                // Each cell is written as one ASCII byte, the character '0' plus its value, so 5
                // becomes '5'. An empty cell becomes '.'. Values above 9 continue past '9'; for
                // example, 10 becomes ':'.
                if (_puzzleState[i].HasValue)
                {
                    writer.Write((byte)(_puzzleState[i].Value + '0'));
                }
                else
                {
                    writer.Write((byte)'.');
                }
            }

            // 9. Undo Stack
            if (null != _undoStack)
            {
                // Undo entries are written from index 0 upward in ValueAt order. A null entry
                // writes nothing.
                for (int i = 0; i < _undoStack.Count; ++i)
                {
                    CurrentPuzzleState state = _undoStack.ValueAt(i);
                    if (state != null)
                    {
                        StepInformation stepInformation = state.StepInfo;

                        // Each step record is 8 bytes: the candidates-action byte, the position as
                        // a ushort, a 32-bit mask of numbers and the user-action byte.
                        writer.Write((byte)(stepInformation.CandidatesAction));
                        writer.Write((ushort)(stepInformation.Position));
                        int flippedactiveNumbers = 0;

                        int n = 0;
                        // Packs the first 32 bits of Numbers into an int, setting bit n when index
                        // n is set. For example, indices 0 and 3 give 9. Indices past 31 are not
                        // read.
                        for (int j = 0; j < 4; ++j)
                        {
                            for (int k = 0; k < 8; ++k)
                            {
                                if (stepInformation.Numbers.Get(n) == true)
                                {
                                    flippedactiveNumbers |= (1 << n);
                                }
                                n++;
                            }
                        }

                        writer.Write((int)(flippedactiveNumbers));
                        writer.Write((byte)(stepInformation.UserAction));
                    }
                }
            }

            // 10. RedoStack
            if (null != _redoStack)
            {
                // Redo entries are walked from the last index down to 0, the opposite direction to
                // the undo loop, and each uses the same 8-byte layout.
                for (int i = _redoStack.Count - 1; i >= 0; --i)
                {
                    CurrentPuzzleState state = (CurrentPuzzleState)_redoStack.ValueAt(i);
                    if (state != null)
                    {
                        StepInformation stepInformation = (StepInformation)state.StepInfo;

                        writer.Write((byte)(stepInformation.CandidatesAction));
                        writer.Write((ushort)(stepInformation.Position));
                        int flippedactiveNumbers = 0;

                        int n = 0;
                        for (int j = 0; j < 4; ++j)
                        {
                            for (int k = 0; k < 8; ++k)
                            {
                                if (stepInformation.Numbers.Get(n) == true)
                                {
                                    flippedactiveNumbers |= (1 << n);
                                }
                                n++;
                            }
                        }

                        writer.Write((int)(flippedactiveNumbers));
                        writer.Write((byte)(stepInformation.UserAction));
                    }
                }
            }

            writer.Close();
        }

        /// <summary>
        /// Clears sb and fills it with a bordered grid that shows values and '.' for empty cells. A
        /// '|' marks each box's left edge and each row's end. For a 9x9 grid with 3x3 boxes,
        /// colCount is 3 + 9 + 1 = 13, so the top and bottom borders are '*', 11 dashes and '*'. No
        /// line break follows the bottom border.
        /// </summary>
        private void SavePuzzleWithoutCandidates(StringBuilder sb, PuzzleState state)
        {
            sb.Remove(0, sb.Length);

            // BoxSize.Height stands in for the number of box columns, which equals PuzzleSize /
            // BoxSize.Width when the size is Width times Height.
            int colCount = state.BoxSize.Height + (int)state.PuzzleSize + 1;
            sb.Append('*');
            sb.Append('-', colCount-2);
            sb.Append('*');
            sb.AppendLine();

            // row1 is the linear index of the current row's first cell and advances by PuzzleSize
            // per row; row2 counts rows to place the band separators.
            int row1 = 0, row2 = 0;
            for (int r = 0; r < state.PuzzleSize; ++r)
            {
                for (int c = 0; c < state.PuzzleSize; ++c)
                {
                    if((c % state.BoxSize.Width) == 0)
                    {
                        sb.Append('|');
                    }

                    if (state[row1 + c].HasValue)
                    {
                        sb.Append(state[row1 + c].Value.ToString());
                    }
                    else
                    {
                        sb.Append('.');
                    }
                }

                sb.Append('|');
                sb.AppendLine();

                row1 += (int)state.PuzzleSize;

                // A separator follows every BoxSize.Height-th row except the last row. For
                // example, with a height of 3 on 9 rows it appears after rows 2 and 5, counting
                // from 0.
                if (((row2 + 1) % (state.BoxSize.Height)) == 0 && (row2 != state.PuzzleSize - 1))
                {
                    sb.Append('|');
                    for (int i = 0; i < state.BoxSize.Height; ++i)
                    {
                        // Each separator segment is BoxSize.Width dashes, with '+' between boxes,
                        // so with 3x3 boxes a 9x9 line reads '|---+---+---|'.
                        sb.Append('-', (int)state.BoxSize.Width);

                        if (i != (state.BoxSize.Height - 1))
                        {
                            sb.Append('+');
                        }
                    }
                    sb.Append('|');
                    sb.AppendLine();
                }

                row2++;
            }

            sb.Append('*');
            sb.Append('-', colCount - 2);
            sb.Append('*');
        }

        /// <summary>
        /// Renders the game as text, either for saving (save is true) or for copying. When copying
        /// with SynchronizeCopyWithFileSettings off, the copy preferences choose the format and
        /// whether the original or the current board is used; in every other case the file-save
        /// preferences choose. Returns an empty string when no puzzle is loaded, and a format not
        /// in the switch also gives an empty string.
        /// </summary>
        private string SavePuzzleToTextString(bool save)
        {
            PuzzleState state;

            StringBuilder sb = new StringBuilder();

            if (null == _puzzleState)
                {
                return "";
                }

            FastBitArray[] possibleCandidates = null;
            PuzzleFormat format;
            if (false == save && false == Preferences.SynchronizeCopyWithFileSettings)
            {
                format = Preferences.CopyFormat;
                state = Preferences.CopyOrigPuzzleOnly ? (_puzzleState) : (pnlSuDoKu.CurrentPuzzle);
            }
            else
            {
                format = Preferences.FileSaveFormat;
                state = Preferences.FileSaveOrigPuzzleOnly ? (_puzzleState) : (pnlSuDoKu.CurrentPuzzle);
            }

            // A null chosen state throws instead of returning an empty string, unlike the
            // no-puzzle case above.
            if (state == null)
            {
                throw new ArgumentOutOfRangeException("Puzzle To Text");
            }

            switch (format)
            {
                case PuzzleFormat.OneLineCellNumber:
                    {
                        // The one-line format takes its layout entirely from PuzzleState.ToString.
                        sb.Append(state.ToString());
                        break;
                    }
                case PuzzleFormat.PuzzleSizexPuzzleSize:
                    {
                        // n walks the cells in row-major order. Rows are separated by line breaks
                        // with none after the last, so a 9x9 board gives 9 lines of 9 characters.
                        int n = 0;
                        for (int r = 0; r < state.PuzzleSize; ++r)
                        {
                            for (int c = 0; c < state.PuzzleSize; ++c)
                            {
                                if (state[n].HasValue)
                                {
                                    sb.Append(state[n].Value.ToString());
                                }
                                else
                                {
                                    sb.Append('.');
                                }
                                n++;
                            }

                            if (r != state.PuzzleSize - 1)
                            {
                                sb.AppendLine();
                            }
                        }
                        break;
                    }
                case PuzzleFormat.WithCandidates:
                    {
                        // The candidate array starts as a clone of
                        // PuzzleState.initialPossibleCandidates, and the solver then narrows it to
                        // the chosen board.
                        possibleCandidates = (FastBitArray[])PuzzleState.initialPossibleCandidates.Clone();
                        if (possibleCandidates == null)
                        {
                            return "";
                        }
                        Solver.UpdateCurrentPossibleCandidates(state, ref possibleCandidates);

                        // numOfCandsToDisplay is the largest candidate count in any cell and fixes
                        // one cell width so the columns line up.
                        int numOfCandsToDisplay = 0;
                        int n;
                        for (n = 0; n < possibleCandidates.Length; ++n)
                        {
                            if (possibleCandidates[n].CountSet > (int)numOfCandsToDisplay)
                            {
                                numOfCandsToDisplay = possibleCandidates[n].CountSet;
                            }
                        }

                        // If no cell has any candidate, the plain grid is written instead.
                        if (0 == numOfCandsToDisplay)
                        {
                            SavePuzzleWithoutCandidates(sb, state);
                            break;
                        }

                        // A cell is one leading space, up to numOfCandsToDisplay characters and
                        // one trailing space. For example, a maximum of 4 gives a width of 6, and
                        // a 9x9 board then has colCount 3 + 54 + 1 = 58.
                        int cellWidth = (int)(numOfCandsToDisplay + 2);

                        int colCount = state.BoxSize.Height + (int)state.PuzzleSize * cellWidth + 1;
                        sb.Append('*');
                        sb.Append('-', colCount - 2);
                        sb.Append('*');
                        sb.AppendLine();

                        int row1 = 0, row2 = 0;
                        for (int r = 0; r < state.PuzzleSize; ++r)
                        {
                            for (int c = 0; c < state.PuzzleSize; ++c)
                            {
                                if ((c % state.BoxSize.Width) == 0)
                                {
                                    sb.Append('|');
                                }

                                sb.Append(' ');

                                // A filled cell prints its value and then numOfCandsToDisplay
                                // spaces, which fills the width when the value is one character.
                                if (state[row1 + c].HasValue)
                                {
                                    sb.Append(state[row1 + c].Value.ToString());
                                    sb.Append(' ', numOfCandsToDisplay);
                                }
                                else if (possibleCandidates[row1 + c])
                                {
                                    // Candidates print 1-based with no separator; for example,
                                    // bits 0, 2 and 6 print '137'. The padding of max - cand + 1
                                    // spaces then fills the cell to cellWidth.
                                    int cand = 0;
                                    for (n = 0; n < possibleCandidates[row1 + c].Length; ++n)
                                    {
                                        if (possibleCandidates[row1 + c][n] == true)
                                        {
                                            sb.Append(((int)n + 1).ToString());
                                            cand++;
                                        }
                                    }
                                    sb.Append(' ', (int)(numOfCandsToDisplay - cand + 1));
                                }
                                else
                                {
                                    // A cell whose bit array converts to false gets blank padding
                                    // across its full width after the leading space.
                                    sb.Append(' ', (int)numOfCandsToDisplay + 1);
                                }
                            }

                            sb.Append('|');
                            sb.AppendLine();

                            row1 += (int)state.PuzzleSize;

                            // Same band rule as the plain grid, but each segment is BoxSize.Width
                            // * cellWidth dashes wide.
                            if (((row2 + 1) % (state.BoxSize.Height)) == 0 && (row2 != state.PuzzleSize - 1))
                            {
                                sb.Append('|');
                                for (int i = 0; i < state.BoxSize.Height; ++i)
                                {
                                    sb.Append('-', (int)(state.BoxSize.Width * cellWidth));

                                    if (i != (state.BoxSize.Height - 1))
                                    {
                                        sb.Append('+');
                                    }
                                }
                                sb.Append('|');
                                sb.AppendLine();
                            }
                            row2++;
                        }

                        sb.Append('*');
                        sb.Append('-', colCount - 2);
                        sb.Append('*');
                        break;
                    }
                case PuzzleFormat.WithoutCandidates:
                    {
                        SavePuzzleWithoutCandidates(sb, state);
                        break;
                    }
            }
            return (sb.ToString());
        }

        /// <summary>
        /// Writes the file-save text to the stream one byte per character, keeping the low 8 bits
        /// of each char, so '|' becomes 0x7C. Characters above 255 lose their high bits. An empty
        /// or null string throws, and SavePuzzle catches that as a failed save. A null stream
        /// writes nothing.
        /// </summary>
        private void SavePuzzleToTextStream(System.IO.Stream stream)
        {
            if (null != stream)
            {
                string str = SavePuzzleToTextString(true);
                if (str == "" || str == null)
                {
                    throw new ArgumentOutOfRangeException("Save puzzle to text.");
                }

                byte[] bytes = new byte[str.Length];
                for (int i = 0; i < bytes.Length; ++i)
                {
                    bytes[i] = (byte)str[i];
                }
                stream.Write(bytes, 0, bytes.Length);
            }
        }

        /// <summary>
        /// Shows a save dialog that starts in the remembered directory. It writes the binary format
        /// for the first filter and text for the second. _modified is cleared only when writing and
        /// closing finish without an exception. Any exception is caught and shown as a failed save,
        /// leaving _modified unchanged.
        /// </summary>
        private void SavePuzzle()
        {
            if (_puzzleState != null)
            {
                try
                {
                    SaveFileDialog sfd = new SaveFileDialog();
                    sfd.InitialDirectory = Preferences.LoadSaveDirectory;
                    sfd.Filter = "iSudoku files (*.isd)|*.isd|Text files (*.txt)|*.txt";
                    sfd.FilterIndex = 1;
                    // RestoreDirectory puts the process's current directory back after the dialog;
                    // the chosen folder is remembered separately in Preferences.LoadSaveDirectory.
                    sfd.RestoreDirectory = true;

                    if (DialogResult.OK == sfd.ShowDialog())
                    {
                        System.IO.Stream fileStream = sfd.OpenFile();
                        if (null != fileStream)
                        {
                            // record the directory.
                            Preferences.LoadSaveDirectory = Path.GetDirectoryName(sfd.FileName);

                            try
                            {
                                switch (sfd.FilterIndex)
                                {
                                    case 1: // isudoku files
                                        SaveFullPuzzle(fileStream);
                                        break;
                                    case 2: // text files
                                        SavePuzzleToTextStream(fileStream);
                                        break;
                                }
                            }
                            finally
                            {
                                // The stream is closed even when a writer throws, and the
                                // exception still reaches the outer catch.
                                fileStream.Close();
                            }
                            _modified = false;
                        }
                    }
                }
                catch (System.Exception)
                {
                    MessageBox.Show(this, ResourceHelper.FailToSavePuzzleText, ResourceHelper.ErrorText,
                        MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
        }

        /// <summary>
        /// When RightButtonForPencil is set, the context menu is removed and the pen and pencil
        /// buttons are unchecked and disabled. Otherwise the context menu is restored and the
        /// button matching Preferences.InputMode is checked.
        /// </summary>
        private void EnablePenPencilButtonAndContextMenu()
        {
            if (true == Preferences.RightButtonForPencil)
            {
                pnlSuDoKu.ContextMenuStrip = null;
            }
            else
            {
                pnlSuDoKu.ContextMenuStrip = contextMenuStrip1;
            }

            btnPen.Checked = (false == Preferences.RightButtonForPencil && InputMode.PenMode == Preferences.InputMode) ?
                true : false;
            btnPen.Enabled = !Preferences.RightButtonForPencil;

            btnPencil.Checked = (false == Preferences.RightButtonForPencil && InputMode.PencilMode == Preferences.InputMode) ?
                true : false;
            btnPencil.Enabled = !Preferences.RightButtonForPencil;
        }

        /// <summary>
        /// After an accepted options dialog, reapplies the preferences to the panel, the pen and
        /// pencil controls and the dialer pad, then repaints and refreshes the tool tips.
        /// Cancelling the dialog changes nothing here.
        /// </summary>
        private void toolbtnOptions_Click(object sender, System.EventArgs e)
        {
            HideDialerPad();

            using (OptionsDialog optionsDlg = new OptionsDialog())
            {
                if (DialogResult.OK == optionsDlg.ShowDialog(this))
                {
                    pnlSuDoKu.OnPreferences();

                    EnablePenPencilButtonAndContextMenu();

                    // NoDialer clears the pad; any other dialer type recreates it.
                    if ((uint)DialerType.NoDialer == (uint)Preferences.DialerType)
                    {
                        pnlSuDoKu.ClearDialerPad();
                    }
                    else
                    {
                        pnlSuDoKu.CreateDialerPad(false);
                    }

                    pnlSuDoKu.Invalidate();
                    SetToolTips();
                }
            }
        }

        /// <summary>
        /// Any exception from opening the help file is shown as a cannot-find-help error.
        /// </summary>
        private void toolbtnHelp_Click(object sender, EventArgs e)
        {
            try
            {
                Help.ShowHelp(this, ResourceHelper.HelpFileNameText);
            }
            catch (System.Exception)
            {
                MessageBox.Show(this, ResourceHelper.CannotFindHelpErrorText, ResourceHelper.ErrorText,
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private void aboutToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            using (AboutDialog aboutDlg = new AboutDialog())
            {
                aboutDlg.ShowDialog(this);
            }
        }

        private void enterRegistrationCodeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The status is captured before the dialog so the title and menu item are refreshed
            // only when the dialog changed it. The menu item stays visible unless the new status
            // is Registered.
            RegistrationStatus currentRegistrationStatus = Preferences.RegistrationStatus;
            using (RegistrateDialog registerDialog = new RegistrateDialog())
            {
                registerDialog.ShowDialog(this);
            }

            if (currentRegistrationStatus != Preferences.RegistrationStatus)
            {
                SetTitleText(null);
                enterRegistrationCodeToolStripMenuItem.Visible = (Preferences.RegistrationStatus != RegistrationStatus.Registered) ? (true) : (false);
            }
        }

        /// <summary>
        /// Builds the window title from the product name and version, an unregistered note when not
        /// Registered, and ' - ' followed by the given text. Null text is shown as 00:00:00.
        /// </summary>
        private void SetTitleText(string str)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(ResourceHelper.GetProductFullNameAndVersion(false));
            if (Preferences.RegistrationStatus != RegistrationStatus.Registered)
            {
                sb.AppendFormat(" ({0})", ResourceHelper.NotRegisteredText);
            }

            if(str == null)
            {
                str = "00:00:00";
            }

            sb.AppendFormat(" - {0}", str);

            Text = sb.ToString();
        }

        private void exitToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Restores the saved placement only when it is usable. A normal window must be at least
        /// 640x480. A maximized window gets its saved size and position applied before it is
        /// maximized. A smaller normal window is centered at the default size, and any other saved
        /// state leaves the start settings unchanged.
        /// </summary>
        private void OnOpenLoadWindowInfo()
        {
            if (FormWindowState.Normal == Preferences.WindowState &&
                Preferences.WindowSize.Width >= 640 &&
                Preferences.WindowSize.Height >= 480)
            {
                Size = Preferences.WindowSize;
                Location = Preferences.WindowPos;
                StartPosition = FormStartPosition.Manual;
                WindowState = Preferences.WindowState;
            }
            else if (FormWindowState.Maximized == Preferences.WindowState)
            {
                Size = Preferences.WindowSize;
                Location = Preferences.WindowPos;
                StartPosition = FormStartPosition.Manual;
                WindowState = FormWindowState.Maximized;
            }
            else if (FormWindowState.Normal == Preferences.WindowState)
            {
                StartPosition = FormStartPosition.CenterScreen;
            }
        }

        /// <summary>
        /// Closing runs in two stages: an optional exit confirmation, where any answer but Yes
        /// cancels, and then, if the close is still going ahead, the same save prompt used on
        /// restart. Cancel at the save prompt keeps the window open and No closes without saving. A
        /// failed save is reported by SavePuzzle and does not stop the close.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (true == Preferences.MsgExit)
            {
                // The default button is No, so pressing Enter keeps the window open.
                if (DialogResult.Yes != MessageBox.Show(this, ResourceHelper.ExitWarningText, ResourceHelper.WarningText,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2))
                {
                    e.Cancel = true;
                }
            }

            if (e.Cancel == false)
            {
                DialogResult dr = PromptToSave();
                switch (dr)
                {
                    case DialogResult.Yes:
                        SavePuzzle();
                        break;
                    case DialogResult.Cancel:
                        e.Cancel = true;
                        break;
                }
            }

            base.OnFormClosing(e);
        }

        /// <summary>
        /// Only TrialExpired blocks the action, after showing a message; Registered and every other
        /// status return true.
        /// </summary>
        private bool CheckRegistration()
        {
            if (RegistrationStatus.Registered == Preferences.RegistrationStatus)
            {
                return (true);
            }

            if (RegistrationStatus.TrialExpired == Preferences.RegistrationStatus)
            {
                MessageBox.Show(this, ResourceHelper.TrialDaysExpiredText, ResourceHelper.NotRegisteredText, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return (false);
            }

            return (true);
        }

        private void webSiteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Process.Start(ResourceHelper.AuthorWebSiteText);
        }

        /// <summary>
        /// Keeps the toolbar button and both menu items in step with the AutoUpdateCandidates
        /// preference.
        /// </summary>
        private void OnCandidateStatusChanged()
        {
            // for candidateButton
            candidateButton.Checked = Preferences.AutoUpdateCandidates;
            autoUpdateCandidatesToolStripMenuItem.Checked = Preferences.AutoUpdateCandidates;
            autoupdateCandidatesToolStripMenuItem1.Checked = Preferences.AutoUpdateCandidates;
        }

        /// <summary>
        /// Clones the panel's candidate array, lets the solver update the candidates for the
        /// current board, then compares every bit of the clone with the panel's candidates. Returns
        /// true when at least one bit differs.
        /// </summary>
        private bool UpdateAllCandidates()
        {
            FastBitArray[] bup = (FastBitArray[])pnlSuDoKu.PossibleCandidates.Clone();
            FastBitArray[] currentCandidates = pnlSuDoKu.PossibleCandidates;
            Solver.UpdateCurrentPossibleCandidates(pnlSuDoKu.CurrentPuzzle, ref currentCandidates);

            bool nochanges = true;
            for (int i = 0; i < bup.Length; ++i)
            {
                int n = bup[i].Length;
                for (int j = 0; j < n; ++j)
                {
                    if (bup[i].Get(j) != pnlSuDoKu.PossibleCandidates[i].Get(j))
                    {
                        nochanges = false;
                    }
                }
            }

            return (nochanges != true);
        }

        /// <summary>
        /// With auto-update on, candidates are recomputed only for a loaded, unfinished puzzle. If
        /// nothing changed, or no puzzle is active, it returns early and records no undo step. In
        /// every other case, including whenever auto-update is off, it tags the step, updates the
        /// hint text and saves an undo entry.
        /// </summary>
        private void DoAutoUpdateCandidates()
        {
            if (Preferences.AutoUpdateCandidates)
            {
                if (_puzzleState != null && pnlSuDoKu.Finished == false)
                {
                    if (UpdateAllCandidates() == true)
                    {
                        pnlSuDoKu.Invalidate();
                        // Candidates filled in automatically count as help, and the helped flag is
                        // written into saved game files.
                        _helped = true;
                    }
                    else
                    {
                        UpdateHintPanelText(HintType.UpdateCandidates);
                        return;
                    }
                }
                else
                {
                    return;
                }
            }

            // The tag is 4 when auto-update is off and 1 when it is on. It is set before the undo
            // entry is saved so the entry carries it.
            _stepInfo.CandidatesAction = (byte)((!Preferences.AutoUpdateCandidates) ? 4 : 1);
            UpdateHintPanelText(HintType.UpdateCandidates);
            OnUpdateCandidatesSaveUndoRedoInfo();
            if(Preferences.AutoUpdateCandidates)
            {
                // for auto update candidates, _stepInfo.CandidatesAction will be 2,
                // i.e, set this for all steps within an auto update candidates sequence.
                _stepInfo.CandidatesAction = (byte)2;
            }
        }

        private void candidateButton_Click(object sender, EventArgs e)
        {
            if (CheckRegistration())
            {
                // When CheckRegistration fails, the preference and the menu items are left
                // unchanged.
                Preferences.AutoUpdateCandidates = candidateButton.Checked;
                autoUpdateCandidatesToolStripMenuItem.Checked = Preferences.AutoUpdateCandidates;
                autoupdateCandidatesToolStripMenuItem1.Checked = Preferences.AutoUpdateCandidates;
                DoAutoUpdateCandidates();
            }
        }

        /// <summary>
        /// With fullPuzzle false, the state is treated as a fresh start. The timer restarts at 1
        /// and the hint count is zeroed. _modified is set so a later close prompts to save, and the
        /// undo history and step info are reset. With fullPuzzle true, for a loaded game file, it
        /// leaves the counters and history as they are, clears _modified and resumes the timer.
        /// </summary>
        private void AfterPuzzleNewedOrLoaded(bool fullPuzzle)
        {
            if (null != _puzzleState)
            {
                EnableAllItems();

                if (false == fullPuzzle)
                {
                    // for new puzzle:
                    timerPuzzle.Stop();
                    timerPuzzle.Enabled = false;
                    SetTitleText(null);
                    // Auto-filled candidates on a new puzzle mark the game as helped, just as a
                    // manual update does.
                    if (Preferences.AutoUpdateCandidates && true == UpdateAllCandidates())
                    {
                        _helped = true;
                    }
                    pnlSuDoKu.Invalidate();
                    _timerCount = 1;
                    timerPuzzle.Enabled = true;
                    timerPuzzle.Start();

                    _hintCounts = 0;
                    _modified = true;

                    // The undo base is captured after the candidate update and repaint, so the
                    // first entry already holds the auto-filled candidates.
                    AfterPuzzleNewedOrLoadedSaveUndoRedoInfo();
                    InitializeStepInfo();
                }
                else // for Full puzzle file:
                {
                    _modified = false;
                    SetTitleText(null);
                    timerPuzzle.Enabled = true;
                    timerPuzzle.Start();
                }
            }
        }

        /// <summary>
        /// Resets the history to a single entry. The undo stack is cleared, or created sized by
        /// MaxUndoSteps, and the starting board, candidates and hint text are pushed as its base.
        /// The redo stack is then emptied or created the same way.
        /// </summary>
        private void AfterPuzzleNewedOrLoadedSaveUndoRedoInfo()
        {
            // For New Puzzle
            UpdateHintPanelText(HintType.NewPuzzle);
            if (null != _undoStack)
            {
                _undoStack.Clear();
            }
            else
            {
                _undoStack = new PuzzleStateStack(Preferences.MaxUndoSteps);
            }

            // The same tag values as in DoAutoUpdateCandidates: 4 with auto-update off and 1 with
            // it on, set before the push so the base entry carries it.
            _stepInfo.CandidatesAction = (byte)((!Preferences.AutoUpdateCandidates) ? 4 : 1);
            CurrentPuzzleState state;
            // pnlHint.StatusText was set at the top of this method, so the base entry records the
            // new-puzzle hint; the version slot is null.
            state = new CurrentPuzzleState(pnlSuDoKu.CurrentPuzzle, pnlSuDoKu.PossibleCandidates, pnlHint.StatusText /*Hints*/,
                null /*version*/, _stepInfo);
            _undoStack.Push(state);

            if (Preferences.AutoUpdateCandidates)
            {
                // for auto update candidates, _stepInfo.CandidatesAction will be 2,
                // i.e, set this for all steps within an auto update candidates sequence.
                _stepInfo.CandidatesAction = (byte)2;
            }

            if (null != _redoStack)
            {
                _redoStack.Clear();
            }
            else
            {
                _redoStack = new PuzzleStateStack(Preferences.MaxUndoSteps);
            }

            // Runs last so the buttons reflect the one-entry undo stack and the empty redo stack.
            EnableUndoAndRedoButtons();
        }
    }
}
