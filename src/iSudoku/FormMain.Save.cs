/*
 * Handles the main form's save, restart, options, help, registration and closing commands, and
 * writes the current puzzle to disk or to text. Restarting and closing both go through
 * PromptToSave, and a Yes answer leads to SavePuzzle. SavePuzzle then picks either the binary .isd
 * writer (SaveFullPuzzle) or the text writer (SavePuzzleToTextString), based on the dialog's
 * filter index. The save path reads form state shared with the rest of the partial class:
 * _puzzleState holds the original givens, pnlSudoku.CurrentPuzzle holds the board being played,
 * and _undoStack/_redoStack hold the recorded steps. AfterPuzzleNewedOrLoaded and its helper reset
 * that state in a fixed order, so that the first undo entry always describes the starting board.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Syrobex.iSudoku.Collections;
using Syrobex.iSudoku.Controls;
using Syrobex.iSudoku.ElementType;
using Syrobex.iSudoku.Utilities;

namespace Syrobex.iSudoku {
    public partial class FormMain : Form {
        /// <summary>
        /// Does nothing when no puzzle is loaded. A Cancel answer to the save prompt aborts the
        /// restart. Yes saves first and then restarts. No restarts without saving.
        /// </summary>
        private void miRestartPuzzle_Click(object sender, EventArgs e) {
            if (_puzzleState == null) {
                return;
            }
            HideDialerPad();
            DialogResult result = PromptToSave();
            if (result == DialogResult.Yes) {
                SavePuzzle();
            } else if (result == DialogResult.Cancel) {
                return;
            }
            InitializeParamsOnNewPuzzle(false);
            // The stored original puzzle is handed back to the panel.
            // AfterPuzzleNewedOrLoaded(false) then resets the timer, the hint count and the
            // undo/redo history as it would for a new puzzle.
            pnlSudoku.OriginalPuzzle = _puzzleState;
            AfterPuzzleNewedOrLoaded(false);
        }

        private void miSavePuzzle_Click(object sender, EventArgs e) {
            HideDialerPad();
            SavePuzzle();
        }

        /// <summary>
        /// Updates the hint panel only for Solved or CannotBeSolved. Any other status leaves the
        /// panel text as it is.
        /// </summary>
        private void OnUserFinishMessagesOnStatus() {
            PuzzleStatus status = pnlSudoku.CurrentPuzzle.Status;
            if (status == PuzzleStatus.Solved) {
                UpdateHintPanelText(HintType.FinishedByUserAndPass);
            } else if (status == PuzzleStatus.CannotBeSolved) {
                UpdateHintPanelText(HintType.FinishedByUserAndFail);
            }
        }

        /// <summary>
        /// EmptyPuzzle maps to an empty string. A value not listed in the switch returns null, so
        /// callers must allow for both.
        /// </summary>
        private string PrepareMessageOnStatusEx(PuzzleStatusEx statusEx) {
            string message = null;
            switch (statusEx) {
                case PuzzleStatusEx.EmptyPuzzle:
                    message = "";
                    break;
                case PuzzleStatusEx.InvalidPuzzle:
                    message = ResourceHelper.NotValidPuzzleText;
                    break;
                case PuzzleStatusEx.SolvedPuzzle:
                    message = ResourceHelper.SoleValidSolutionPuzzleSolvedText;
                    break;
                case PuzzleStatusEx.UnsolvablePuzzle:
                    message = ResourceHelper.NoValidSolutionText;
                    break;
                case PuzzleStatusEx.SoleSolutionPuzzle:
                    message = ResourceHelper.SoleValidSolutionText;
                    break;
                case PuzzleStatusEx.MultipleSolutionPuzzle:
                    message = ResourceHelper.MultipleValidSolutionText;
                    break;
            }
            return message;
        }

        /// <summary>
        /// The checks run from cheapest to costliest: empty, then invalid, then full (already
        /// solved), and only then a full solver run. A puzzle that is both full and valid counts as
        /// solved without calling the solver.
        /// </summary>
        private PuzzleStatusEx CheckPuzzleStatusEx(PuzzleState state) {
            if (state == null || state.IsEmpty) {
                return PuzzleStatusEx.EmptyPuzzle;
            }
            if (!state.IsValid) {
                return PuzzleStatusEx.InvalidPuzzle;
            }
            if (state.IsFull) {
                return PuzzleStatusEx.SolvedPuzzle;
            }
            SolverOptions options = new SolverOptions();
            // Looking for at most two solutions is enough to tell a unique solution from several,
            // without enumerating every solution of a sparse grid.
            options.MaximumSolutionsToFind = new SudokuInt(2);
            options.CandidatesTechniques = Solver.AllAvailableCandidatesTechniques;
            options.AllowBruteForce = true;
            options.SaveMessages = false;
            SolverResults results = Solver.Solve(state, options);
            if (results.Status == PuzzleStatus.CannotBeSolved) {
                return PuzzleStatusEx.UnsolvablePuzzle;
            }
            if (results.Puzzles.Count == 1) {
                return PuzzleStatusEx.SoleSolutionPuzzle;
            }
            if (results.Puzzles.Count > 1) {
                return PuzzleStatusEx.MultipleSolutionPuzzle;
            }
            // Reached only if the solver reports neither CannotBeSolved nor at least one puzzle.
            // The exception is not caught here.
            throw new ArgumentOutOfRangeException("CheckPuzzleStatusEx");
        }

        /// <summary>
        /// The finish handling is deferred to timerMessage, with the bool carried in the timer's
        /// Tag.
        /// </summary>
        private void pnlSudoku_onUserFinished(bool userFinished) {
            timerMessage.Enabled = true;
            timerMessage.Tag = userFinished;
            timerMessage.Start();
        }

        /// <summary>
        /// Returns No without asking when there is no puzzle, the panel reports the puzzle
        /// finished, or nothing has been modified since the last save or load.
        /// </summary>
        private DialogResult PromptToSave() {
            if (_puzzleState == null || pnlSudoku.Finished || !_modified) {
                return DialogResult.No;
            }
            bool changed = false;
            // Compares the played board with the original givens cell by cell and stops at the
            // first difference. A board equal to the givens is treated as unchanged, even when
            // _modified is set.
            for (int cell = 0; cell < pnlSudoku.CurrentPuzzle.CellNumber; cell++) {
                if (!(pnlSudoku.CurrentPuzzle[cell] == _puzzleState[cell])) {
                    changed = true;
                    break;
                }
            }
            // The user is asked only if the board differs from the givens and is not yet solved.
            // The Yes/No/Cancel result is returned unchanged to the caller, which saves on Yes and
            // aborts on Cancel.
            if (changed && pnlSudoku.CurrentPuzzle.AnalyseSolutionStatus() != PuzzleStatus.Solved) {
                return MessageBox.Show(this, ResourceHelper.PuzzleNotFinishedText, ResourceHelper.WarningText, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
            }
            return DialogResult.No;
        }

        /// <summary>
        /// Writes the binary .isd layout: a 4-byte signature, the puzzle size, a difficulty byte,
        /// the helped flag, the hint count as ushort, the timer count, the undo count, an int 0,
        /// one byte per cell, then the undo steps followed by the redo steps. Disposing the
        /// BinaryWriter also closes the stream it wraps.
        /// </summary>
        private void SaveFullPuzzle(Stream stream) {
            using (BinaryWriter writer = new BinaryWriter(stream)) {
                writer.Write((byte)'I');
                writer.Write((byte)'S');
                writer.Write((byte)'1');
                writer.Write((byte)'0');
                writer.Write(_puzzleState.PuzzleSize);
                // Difficulty is stored as a single flag byte: VeryEasy 1, Easy 2, Medium 4, Hard
                // 8, VeryHard 16. For any other difficulty value no byte is written.
                switch (_puzzleState.Difficulty) {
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
                writer.Write((byte)(_helped ? 1 : 0));
                writer.Write((ushort)_hintCounts);
                writer.Write(_timerCount);
                // -1 records that no undo stack exists. Otherwise the stack's Count is written,
                // including any null entries that the loop below skips.
                int undoCount = -1;
                if (_undoStack != null) {
                    undoCount = _undoStack.Count;
                }
                writer.Write(undoCount);
                writer.Write(0);

                // Each cell becomes one byte: a value v is written as v + '0', so 5 becomes the
                // byte for '5' (53). An empty cell is written as '.'.
                for (int cell = 0; cell < _puzzleState.CellNumber; cell++) {
                    SudokuByte value = _puzzleState[cell];
                    if (value.HasValue) {
                        writer.Write((byte)(value.Value + '0'));
                    } else {
                        writer.Write((byte)'.');
                    }
                }

                // Each undo entry writes its candidates action, position, number mask and user
                // action, in stack index order.
                if (_undoStack != null) {
                    for (int index = 0; index < _undoStack.Count; index++) {
                        CurrentPuzzleState undoState = _undoStack.ValueAt(index);
                        if (undoState != null) {
                            StepInformation step = undoState.StepInfo;
                            writer.Write(step.CandidatesAction);
                            writer.Write(step.Position);
                            int numbers = 0;
                            // Packs the first 32 bits of the step's number set into an int. For
                            // example, with bits 0 and 4 set the mask is 1 | 16 = 17.
                            for (int bit = 0; bit < 32; bit++) {
                                if (step.Numbers.Get(bit)) {
                                    numbers |= 1 << bit;
                                }
                            }
                            writer.Write(numbers);
                            writer.Write(step.UserAction);
                        }
                    }
                }

                // No count comes before the redo steps. They follow the undo steps directly and
                // are written from the highest index down to 0, in the same per-step format.
                if (_redoStack != null) {
                    for (int index = _redoStack.Count - 1; index >= 0; index--) {
                        CurrentPuzzleState redoState = _redoStack.ValueAt(index);
                        if (redoState != null) {
                            StepInformation step = redoState.StepInfo;
                            writer.Write(step.CandidatesAction);
                            writer.Write(step.Position);
                            int numbers = 0;
                            for (int bit = 0; bit < 32; bit++) {
                                if (step.Numbers.Get(bit)) {
                                    numbers |= 1 << bit;
                                }
                            }
                            writer.Write(numbers);
                            writer.Write(step.UserAction);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears sb and draws a plain grid. Box separators depend on size being boxWidth ×
        /// boxHeight, so that each row holds boxHeight boxes across.
        /// </summary>
        private void SavePuzzleWithoutCandidates(StringBuilder sb, PuzzleState state) {
            sb.Remove(0, sb.Length);
            var boxSize = state.BoxSize;
            int size = (int)state.PuzzleSize;
            int boxWidth = (int)boxSize.Width;
            int boxHeight = (int)boxSize.Height;
            // Gives the width of the full border line. For a 9×9 grid with 3×3 boxes it is 3 + 9 +
            // 1 = 13, so the border is "*", then 11 dashes, then "*".
            int lineWidth = boxHeight + size + 1;

            sb.Append('*');
            sb.Append('-', lineWidth - 2);
            sb.Append('*');
            sb.AppendLine();
            for (int row = 0; row < size; row++) {
                for (int col = 0; col < size; col++) {
                    // A bar opens each box, so a 9×9 row reads like "|53.|.7.|...|": 3 bars, 9
                    // cells and a closing bar, 13 characters in total, matching the border.
                    if (col % boxWidth == 0) {
                        sb.Append('|');
                    }
                    SudokuByte value = state[row * size + col];
                    if (value.HasValue) {
                        sb.Append(value.Value.ToString());
                    } else {
                        sb.Append('.');
                    }
                }
                sb.Append('|');
                sb.AppendLine();
                // After every boxHeight rows, except the last row, a separator such as
                // "|---+---+---|" is added. Its length, 2 + boxHeight*boxWidth + (boxHeight - 1),
                // equals lineWidth.
                if ((row + 1) % boxHeight == 0 && row != size - 1) {
                    sb.Append('|');
                    for (int box = 0; box < boxHeight; box++) {
                        sb.Append('-', boxWidth);
                        if (box != boxHeight - 1) {
                            sb.Append('+');
                        }
                    }
                    sb.Append('|');
                    sb.AppendLine();
                }
            }
            sb.Append('*');
            sb.Append('-', lineWidth - 2);
            sb.Append('*');
        }

        /// <summary>
        /// With save true the file-save format and source are used. With save false the copy
        /// settings are used, unless SynchronizeCopyWithFileSettings makes copy follow the file
        /// settings. Returns an empty string when no puzzle is loaded.
        /// </summary>
        private string SavePuzzleToTextString(bool save) {
            if (_puzzleState == null) {
                return "";
            }
            StringBuilder sb = new StringBuilder();
            PuzzleFormat format;
            PuzzleState puzzle;
            if (!save && !Preferences.SynchronizeCopyWithFileSettings) {
                format = Preferences.CopyFormat;
                // OrigPuzzleOnly chooses the original givens (_puzzleState) instead of the board
                // as currently played.
                puzzle = Preferences.CopyOrigPuzzleOnly ? _puzzleState : pnlSudoku.CurrentPuzzle;
            } else {
                format = Preferences.FileSaveFormat;
                puzzle = Preferences.FileSaveOrigPuzzleOnly ? _puzzleState : pnlSudoku.CurrentPuzzle;
            }
            if (puzzle == null) {
                throw new ArgumentOutOfRangeException("Puzzle To Text");
            }
            switch (format) {
                case PuzzleFormat.OneLineCellNumber:
                    sb.Append(puzzle.ToString());
                    break;
                // Writes size lines of size characters, with '.' for empty cells and no line break
                // after the last row.
                case PuzzleFormat.PuzzleSizexPuzzleSize: {
                    int size = (int)puzzle.PuzzleSize;
                    for (int row = 0; row < size; row++) {
                        for (int col = 0; col < size; col++) {
                            SudokuByte value = puzzle[row * size + col];
                            if (value.HasValue) {
                                sb.Append(value.Value.ToString());
                            } else {
                                sb.Append('.');
                            }
                        }
                        if (row != size - 1) {
                            sb.AppendLine();
                        }
                    }
                    break;
                }
                case PuzzleFormat.WithCandidates: {
                    // Array.Clone copies the array of references, giving a separate array to pass
                    // by ref to the candidate update.
                    FastBitArray[] candidates = (FastBitArray[])PuzzleState.initialPossibleCandidates.Clone();
                    if (candidates == null) {
                        return "";
                    }
                    Solver.UpdateCurrentPossibleCandidates(puzzle, ref candidates);
                    // maxCount is the largest candidate count of any cell. It sets a common cell
                    // width so that every column lines up.
                    int maxCount = 0;
                    for (int cell = 0; cell < candidates.Length; cell++) {
                        if (candidates[cell].CountSet > maxCount) {
                            maxCount = candidates[cell].CountSet;
                        }
                    }
                    // When no cell has any candidates, the plain grid is drawn instead.
                    if (maxCount == 0) {
                        SavePuzzleWithoutCandidates(sb, puzzle);
                        break;
                    }

                    var boxSize = puzzle.BoxSize;
                    int size = (int)puzzle.PuzzleSize;
                    int boxWidth = (int)boxSize.Width;
                    int boxHeight = (int)boxSize.Height;
                    // Every cell takes maxCount + 2 characters. For 9×9 with 3×3 boxes and
                    // maxCount 3, the width is 3 + 9×5 + 1 = 49.
                    int lineWidth = boxHeight + size * (maxCount + 2) + 1;
                    sb.Append('*');
                    sb.Append('-', lineWidth - 2);
                    sb.Append('*');
                    sb.AppendLine();
                    for (int row = 0; row < size; row++) {
                        for (int col = 0; col < size; col++) {
                            int cell = row * size + col;
                            if (col % boxWidth == 0) {
                                sb.Append('|');
                            }
                            // Each cell has a leading space. A filled cell adds its value and then
                            // maxCount spaces, so with maxCount 3 the value 5 becomes " 5   ", 5
                            // characters.
                            sb.Append(' ');
                            SudokuByte value = puzzle[cell];
                            if (value.HasValue) {
                                sb.Append(value.Value.ToString());
                                sb.Append(' ', maxCount);
                            } else if (candidates[cell]) {
                                int count = 0;
                                for (int number = 0; number < candidates[cell].Length; number++) {
                                    if (candidates[cell][number]) {
                                        sb.Append((number + 1).ToString());
                                        count++;
                                    }
                                }
                                sb.Append(' ', maxCount - count + 1);
                            } else {
                                sb.Append(' ', maxCount + 1);
                            }
                        }
                        sb.Append('|');
                        sb.AppendLine();
                        if ((row + 1) % boxHeight == 0 && row != size - 1) {
                            sb.Append('|');
                            for (int box = 0; box < boxHeight; box++) {
                                // Each box's dash run spans boxWidth cells of maxCount + 2
                                // characters, which keeps the separator as wide as a cell row.
                                sb.Append('-', boxWidth * (maxCount + 2));
                                if (box != boxHeight - 1) {
                                    sb.Append('+');
                                }
                            }
                            sb.Append('|');
                            sb.AppendLine();
                        }
                    }
                    sb.Append('*');
                    sb.Append('-', lineWidth - 2);
                    sb.Append('*');
                    break;
                }
                case PuzzleFormat.WithoutCandidates:
                    SavePuzzleWithoutCandidates(sb, puzzle);
                    break;
            }
            return sb.ToString();
        }

        /// <summary>
        /// Each character is written as its low 8 bits, one byte per character, with no encoding
        /// preamble. An empty result throws, and SavePuzzle catches that as a failed save.
        /// </summary>
        private void SavePuzzleToTextStream(Stream stream) {
            if (stream == null) {
                return;
            }
            string text = SavePuzzleToTextString(true);
            if (string.IsNullOrEmpty(text)) {
                throw new ArgumentOutOfRangeException("Save puzzle to text.");
            }
            byte[] bytes = new byte[text.Length];
            for (int i = 0; i < bytes.Length; i++) {
                bytes[i] = (byte)text[i];
            }
            stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Any exception from the dialog, the stream or the writers is caught and reported with a
        /// single error message. _modified stays true in that case.
        /// </summary>
        private void SavePuzzle() {
            if (_puzzleState == null) {
                return;
            }
            try {
                using (SaveFileDialog dialog = new SaveFileDialog()) {
                    dialog.InitialDirectory = Preferences.LoadSaveDirectory;
                    dialog.Filter = "iSudoku files (*.isd)|*.isd|Text files (*.txt)|*.txt";
                    dialog.FilterIndex = 1;
                    dialog.RestoreDirectory = true;
                    if (dialog.ShowDialog() == DialogResult.OK) {
                        using (Stream stream = dialog.OpenFile()) {
                            if (stream != null) {
                                // The chosen folder is remembered as the starting folder for the
                                // next load or save dialog.
                                Preferences.LoadSaveDirectory = Path.GetDirectoryName(dialog.FileName);
                                // Filter index 1 is the .isd binary format and index 2 is the text
                                // format, matching the order in the Filter string.
                                if (dialog.FilterIndex == 1) {
                                    SaveFullPuzzle(stream);
                                } else if (dialog.FilterIndex == 2) {
                                    SavePuzzleToTextStream(stream);
                                }
                                stream.Close();
                                // Set only after a write that completed without throwing, so
                                // PromptToSave stays quiet until the next change.
                                _modified = false;
                            }
                        }
                    }
                }
            }
            catch (Exception) {
                MessageBox.Show(this, ResourceHelper.FailToSavePuzzleText, ResourceHelper.ErrorText, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// When the right mouse button is used for pencil marks, the panel's context menu is
        /// removed so that right-click stays free. The pen and pencil buttons are then disabled and
        /// unchecked. Otherwise the buttons follow InputMode.
        /// </summary>
        private void EnablePenPencilButtonAndContextMenu() {
            pnlSudoku.ContextMenuStrip = Preferences.RightButtonForPencil ? null : contextMenuStrip1;
            btnPen.Checked = !Preferences.RightButtonForPencil && Preferences.InputMode == InputMode.PenMode;
            btnPen.Enabled = !Preferences.RightButtonForPencil;
            btnPencil.Checked = !Preferences.RightButtonForPencil && Preferences.InputMode == InputMode.PencilMode;
            btnPencil.Enabled = !Preferences.RightButtonForPencil;
        }

        /// <summary>
        /// Changes are applied only when the dialog returns OK: the panel re-reads preferences, the
        /// dialer pad is created or cleared, and the hint click count resets to 0 before repaint.
        /// </summary>
        private void miOptions_Click(object sender, EventArgs e) {
            HideDialerPad();
            using (OptionsDialog dialog = new OptionsDialog()) {
                if (dialog.ShowDialog(this) == DialogResult.OK) {
                    pnlSudoku.OnPreferences();
                    EnablePenPencilButtonAndContextMenu();
                    if (Preferences.DialerType == DialerType.None) {
                        pnlSudoku.ClearDialerPad();
                    } else {
                        pnlSudoku.CreateDialerPad(false);
                    }
                    Preferences.CurHintOption.ClickCount = 0;
                    Preferences.CurHintOption.OnClickCountCalcBooleans();
                    pnlSudoku.Invalidate();
                    SetToolTips();
                }
            }
        }

        private void miHelp_Click(object sender, EventArgs e) {
            try {
                Help.ShowHelp(this, ResourceHelper.HelpFileNameText);
            }
            catch (Exception) {
                MessageBox.Show(this, ResourceHelper.CannotFindHelpErrorText, ResourceHelper.ErrorText, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private void miAbout_Click(object sender, EventArgs e) {
            using (AboutDialog dialog = new AboutDialog()) {
                dialog.ShowDialog(this);
            }
        }

        /// <summary>
        /// The title and the menu item are refreshed only if the registration status changed while
        /// the dialog was open. The item is hidden once the status is Registered.
        /// </summary>
        private void enterRegistrationCodeToolStripMenuItem_Click(object sender, EventArgs e) {
            RegistrationStatus previousStatus = Preferences.RegistrationStatus;
            using (RegistrateDialog dialog = new RegistrateDialog()) {
                dialog.ShowDialog(this);
            }
            if (previousStatus != Preferences.RegistrationStatus) {
                SetTitleText(null);
                enterRegistrationCodeToolStripMenuItem.Visible = Preferences.RegistrationStatus != RegistrationStatus.Registered;
            }
        }

        /// <summary>
        /// Builds the title as product name and version, an unregistered marker when applicable,
        /// then " - " and the given text. A null argument shows "00:00:00".
        /// </summary>
        private void SetTitleText(string str) {
            StringBuilder title = new StringBuilder();
            title.Append(ResourceHelper.GetProductFullNameAndVersion(false));
            if (Preferences.RegistrationStatus != RegistrationStatus.Registered) {
                title.AppendFormat(" ({0})", ResourceHelper.NotRegisteredText);
            }
            if (str == null) {
                str = "00:00:00";
            }
            title.AppendFormat(" - {0}", str);
            Text = title.ToString();
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e) {
            Close();
        }

        /// <summary>
        /// A Normal window is restored only if the saved size is at least 640×480; otherwise the
        /// form starts centered. For a Maximized window, bounds and state are restored. Any other
        /// saved state leaves the defaults.
        /// </summary>
        private void OnOpenLoadWindowInfo() {
            if (Preferences.WindowState == FormWindowState.Normal) {
                if (Preferences.WindowSize.Width >= 640 && Preferences.WindowSize.Height >= 480) {
                    Size = Preferences.WindowSize;
                    Location = Preferences.WindowPos;
                    StartPosition = FormStartPosition.Manual;
                    WindowState = Preferences.WindowState;
                } else {
                    StartPosition = FormStartPosition.CenterScreen;
                }
            } else if (Preferences.WindowState == FormWindowState.Maximized) {
                Size = Preferences.WindowSize;
                Location = Preferences.WindowPos;
                StartPosition = FormStartPosition.Manual;
                WindowState = FormWindowState.Maximized;
            }
        }

        /// <summary>
        /// With an invalid license the form closes without either prompt. Otherwise an optional
        /// exit confirmation, defaulting to No, runs first, and the save prompt follows only if the
        /// close was not cancelled.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e) {
            if (Preferences.RegistrationStatus != RegistrationStatus.InvalidLicense) {
                if (Preferences.MsgExit && DialogResult.Yes != MessageBox.Show(this, ResourceHelper.ExitWarningText, ResourceHelper.WarningText, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2)) {
                    e.Cancel = true;
                }
                if (!e.Cancel) {
                    DialogResult result = PromptToSave();
                    if (result == DialogResult.Yes) {
                        SavePuzzle();
                    } else if (result == DialogResult.Cancel) {
                        e.Cancel = true;
                    }
                }
            }
            // The base handler always runs, so the Closing event fires with the final Cancel
            // value.
            base.OnFormClosing(e);
        }

        private void miHelpAuthorWebsite_Click(object sender, EventArgs e) {
            CommonFunctions.OpenPage(ResourceHelper.AuthorWebSiteText, true);
        }

        private void OnCandidateStatusChanged() {
            candidateButton.Checked = Preferences.AutoUpdateCandidates;
            autoUpdateCandidatesToolStripMenuItem.Checked = Preferences.AutoUpdateCandidates;
            autoupdateCandidatesToolStripMenuItem1.Checked = Preferences.AutoUpdateCandidates;
        }

        /// <summary>
        /// Applies the solver's candidate update to the panel's candidates and returns true when a
        /// candidate bit differs from the pre-update copy.
        /// </summary>
        private bool UpdateAllCandidates() {
            FastBitArray[] previous = (FastBitArray[])pnlSudoku.PossibleCandidates.Clone();
            FastBitArray[] current = pnlSudoku.PossibleCandidates;
            Solver.UpdateCurrentPossibleCandidates(pnlSudoku.CurrentPuzzle, ref current);
            bool changed = false;
            for (int cell = 0; cell < previous.Length; cell++) {
                int length = previous[cell].Length;
                for (int number = 0; number < length; number++) {
                    if (previous[cell].Get(number) != pnlSudoku.PossibleCandidates[cell].Get(number)) {
                        changed = true;
                        break;
                    }
                }
            }
            return changed;
        }

        /// <summary>
        /// With auto-update on and no candidate change, only the hint text is refreshed and no undo
        /// entry is recorded. A change repaints the board and sets _helped.
        /// </summary>
        private void DoAutoUpdateCandidates() {
            if (Preferences.AutoUpdateCandidates) {
                if (_puzzleState == null || pnlSudoku.Finished) {
                    return;
                }
                if (!UpdateAllCandidates()) {
                    UpdateHintPanelText(HintType.UpdateCandidates);
                    return;
                }
                pnlSudoku.Invalidate();
                _helped = true;
            }
            // The step is recorded as an auto update or a user update. After the undo entry is
            // pushed, later steps are tagged AutoSetCandidates while auto-update stays on.
            _stepInfo.CandidatesAction = (byte)(Preferences.AutoUpdateCandidates ? CandidatesChanges.AutoUpdateCandidates : CandidatesChanges.UserSetCandidates);
            UpdateHintPanelText(HintType.UpdateCandidates);
            OnUpdateCandidatesSaveUndoRedoInfo();
            if (Preferences.AutoUpdateCandidates) {
                _stepInfo.CandidatesAction = (byte)CandidatesChanges.AutoSetCandidates;
            }
        }

        /// <summary>
        /// The button state becomes the preference, and both menu items are synced to it before the
        /// candidates are recomputed.
        /// </summary>
        private void candidateButton_Click(object sender, EventArgs e) {
            Preferences.AutoUpdateCandidates = candidateButton.Checked;
            autoUpdateCandidatesToolStripMenuItem.Checked = Preferences.AutoUpdateCandidates;
            autoupdateCandidatesToolStripMenuItem1.Checked = Preferences.AutoUpdateCandidates;
            DoAutoUpdateCandidates();
        }

        /// <summary>
        /// fullPuzzle false, used for new or restarted puzzles, resets the timer to 1, the hints to
        /// 0 and the undo/redo history, and marks the puzzle modified. true only marks it
        /// unmodified and restarts the timer, leaving the counters and history as they are.
        /// </summary>
        private void AfterPuzzleNewedOrLoaded(bool fullPuzzle) {
            if (_puzzleState == null) {
                return;
            }
            EnableAllItems();
            if (!fullPuzzle) {
                timerPuzzle.Stop();
                timerPuzzle.Enabled = false;
                SetTitleText(null);
                // Recomputing candidates on a new board counts as help when it changed any
                // candidate.
                if (Preferences.AutoUpdateCandidates && UpdateAllCandidates()) {
                    _helped = true;
                }
                pnlSudoku.Invalidate();
                _timerCount = 1u;
                timerPuzzle.Enabled = true;
                timerPuzzle.Start();
                _hintCounts = 0u;
                _modified = true;
                AfterPuzzleNewedOrLoadedSaveUndoRedoInfo();
                // Step info is reinitialized only after the starting state has been pushed,
                // because that first entry records the current _stepInfo.
                InitializeStepInfo();
            } else {
                _modified = false;
                SetTitleText(null);
                timerPuzzle.Enabled = true;
                timerPuzzle.Start();
            }
            Preferences.CurHintOption.ClickCount = 0;
            Preferences.CurHintOption.OnClickCountCalcBooleans();
        }

        /// <summary>
        /// The undo stack is emptied or created, and the starting board, its candidates, the hint
        /// text and the step info are pushed as its first entry. The redo stack is emptied, or
        /// created with the MaxUndoSteps limit, and the buttons are then refreshed.
        /// </summary>
        private void AfterPuzzleNewedOrLoadedSaveUndoRedoInfo() {
            UpdateHintPanelText(HintType.NewPuzzle);
            if (_undoStack != null) {
                _undoStack.Clear();
            } else {
                // Unlimited: an .isd file rebuilds the board by replaying every step from the start.
                _undoStack = new PuzzleStateStack(0);
            }
            _stepInfo.CandidatesAction = (byte)(Preferences.AutoUpdateCandidates ? CandidatesChanges.AutoUpdateCandidates : CandidatesChanges.UserSetCandidates);
            CurrentPuzzleState state = new CurrentPuzzleState(pnlSudoku.CurrentPuzzle, pnlSudoku.PossibleCandidates, pnlHint.StatusText, null, _stepInfo);
            _undoStack.Push(state);
            if (Preferences.AutoUpdateCandidates) {
                _stepInfo.CandidatesAction = (byte)CandidatesChanges.AutoSetCandidates;
            }
            if (_redoStack != null) {
                _redoStack.Clear();
            } else {
                _redoStack = new PuzzleStateStack(Preferences.MaxUndoSteps);
            }
            EnableUndoAndRedoButtons();
        }
    }
}
