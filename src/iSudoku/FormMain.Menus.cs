/*
 * Drives the main game window's menus, toolbar and buttons, keeping menu check marks in step with
 * the stored preferences and enabling items from whether a puzzle is loaded or finished.
 * Clear-all-candidates, copy and paste of puzzle text, and copy or save of the grid as an image
 * all work on the shared _puzzleState and the pnlSudoku panel. Design mode starts a blank puzzle
 * that both the panel's original and current puzzle refer to, and locks most controls. OK
 * validates the design and loads a clone as a normal game; Cancel disposes the design. Both return
 * to normal mode through RestoreNormalMode.
 */
namespace Syrobex.iSudoku
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Windows.Forms;
    using Syrobex.iSudoku.Collections;
    using Syrobex.iSudoku.Controls;
    using Syrobex.iSudoku.Utilities;

    public partial class FormMain : Form
    {
        /// <summary>
        /// Copies the preference values into the Tools menu check marks and derives each item's
        /// enabled state from them. The keyboard-input item is usable only when right-button pencil
        /// input is off and the dialer pad is off. The dialer pad item and all of its sub-items are
        /// enabled only while a dialer type other than None is set.
        /// </summary>
        private void SetMenuToolItemChecked()
        {
            this.autoupdateCandidatesToolStripMenuItem1.Checked = Preferences.AutoUpdateCandidates;
            this.useRButtonToInputCandidatesToolStripMenuItem.Checked = Preferences.RightButtonForPencil;
            this.allowKeyboardInputToolStripMenuItem.Checked = Preferences.AllowKeyboardInput;
            this.doNotUseDialerPadToolStripMenuItem.Checked = Preferences.DialerType == DialerType.None;
            this.useDialerPadToolStripMenuItem.Enabled = !this.doNotUseDialerPadToolStripMenuItem.Checked;
            this.useDialerPadToolStripMenuItem.Checked = Preferences.DialerType != DialerType.None;
            this.allowKeyboardInputToolStripMenuItem.Enabled = !this.useRButtonToInputCandidatesToolStripMenuItem.Checked && this.doNotUseDialerPadToolStripMenuItem.Checked;
            for (int i = 0; i < this.useDialerPadToolStripMenuItem.DropDownItems.Count; i++)
            {
                this.useDialerPadToolStripMenuItem.DropDownItems[i].Enabled = this.useDialerPadToolStripMenuItem.Checked;
            }
            this.noAnimationToolStripMenuItem.Checked = !Preferences.UseDialerAnimation;
            this.fadeEffectToolStripMenuItem.Checked = Preferences.DialerAnimationType == DialerAnimationType.FadeInFadeOut;
            this.spinToolStripMenuItem.Checked = Preferences.DialerAnimationType == DialerAnimationType.Spiral;
            this.radiateToolStripMenuItem.Checked = Preferences.DialerAnimationType == DialerAnimationType.Spoke;
            this.allowMultiNumberInputToolStripMenuItem.Checked = Preferences.AllowMultiInputDialer;
            this.highlightAllValuesToolStripMenuItem.Checked = Preferences.ValueFilter;
            this.highlightAllCandidatesToolStripMenuItem.Checked = Preferences.CandidatesFilter;
        }

        /// <summary>
        /// Check marks are refreshed on every opening, so preferences changed from the context menu
        /// or elsewhere show correctly. Candidate items need a loaded puzzle that is not yet
        /// finished. The dialer pad is hidden so it does not stay over the grid while the menu is
        /// open.
        /// </summary>
        private void miTools_DropDownOpening(object sender, EventArgs e)
        {
            this.SetMenuToolItemChecked();
            bool flag = (this._puzzleState != null) && !this.pnlSudoku.Finished;
            this.autoupdateCandidatesToolStripMenuItem1.Enabled = flag;
            this.clearAllCandidatesToolStripMenuItem.Enabled = flag;
            this.highlightAllCandidatesToolStripMenuItem.Enabled = flag;
            this.CheckPasteEnable();
            this.HideDialerPad();
        }

        /// <summary>
        /// The context menu counterpart of SetMenuToolItemChecked, covering only its three toggles.
        /// </summary>
        private void SetRMenuItemChecked()
        {
            this.autoUpdateCandidatesToolStripMenuItem.Checked = Preferences.AutoUpdateCandidates;
            this.filterOnValueToolStripMenuItem.Checked = Preferences.ValueFilter;
            this.filterOnCandidatesToolStripMenuItem.Checked = Preferences.CandidatesFilter;
        }

        /// <summary>
        /// Auto-update is turned off first; otherwise the cleared candidates could be filled in
        /// again by the automatic update.
        /// </summary>
        private void OnClearAllClearAllCandidates()
        {
            Preferences.AutoUpdateCandidates = false;
            this.OnCandidateStatusChanged();
            // The grid is repainted, the hint text is set and undo data is recorded only when
            // ClearAllCandidates returns true.
            if (this.ClearAllCandidates())
            {
                this.pnlSudoku.Invalidate();
                // The action is set to ClearAllCandidates only while the undo/redo entry is saved,
                // and is then put back to ClearAll on both paths.
                this._stepInfo.CandidatesAction = StepInformation.CandidatesActionType.ClearAllCandidates;
                this.pnlHint.StatusText = ResourceHelper.ClearCandidatesHintText;
                this.OnClearAllCandidatesSaveUndoRedoInfo();
            }
            this._stepInfo.CandidatesAction = StepInformation.CandidatesActionType.ClearAll;
        }

        /// <summary>
        /// Scans the cells for the first one that still has a candidate bit set. With no candidates
        /// anywhere, nothing happens and no warning is shown. At the first such cell, the optional
        /// warning is shown with No as the default button, and the loop always stops there, whether
        /// or not the user confirms.
        /// </summary>
        private void miToolsClearAllCandidates_Click(object sender, EventArgs e)
        {
            if (pnlSudoku.PossibleCandidates != null)
            {
                int i = 0;
                int num2 = pnlSudoku.PossibleCandidates.Length;
                while (i < num2)
                {
                    if (pnlSudoku.PossibleCandidates[i].CountSet != 0)
                    {
                        if (Preferences.MsgClearAllCandidates && (DialogResult.No == MessageBox.Show(this, ResourceHelper.ClearAllCandidatesWarningText, ResourceHelper.WarningText, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2)))
                        {
                            break;
                        }
                        this.OnClearAllClearAllCandidates();
                        break;
                    }
                    i++;
                }
            }
        }

        /// <summary>
        /// Changing right-button pencil input also affects whether the pen/pencil buttons and the
        /// context menu are enabled, so that state is refreshed at once.
        /// </summary>
        private void miToolsUseRButtonToInputCandidates_Click(object sender, EventArgs e)
        {
            this.useRButtonToInputCandidatesToolStripMenuItem.Checked = !this.useRButtonToInputCandidatesToolStripMenuItem.Checked;
            Preferences.RightButtonForPencil = this.useRButtonToInputCandidatesToolStripMenuItem.Checked;
            this.EnablePenPencilButtonAndContextMenu();
        }

        private void miToolsAllowKeyboardInput_Click(object sender, EventArgs e)
        {
            this.allowKeyboardInputToolStripMenuItem.Checked = !this.allowKeyboardInputToolStripMenuItem.Checked;
            Preferences.AllowKeyboardInput = this.allowKeyboardInputToolStripMenuItem.Checked;
        }

        /// <summary>
        /// Only the two states None and BuildIn are set here; unticking "do not use" always chooses
        /// the built-in dialer.
        /// </summary>
        private void miToolsDoNotUseDialerPad_Click(object sender, EventArgs e)
        {
            this.doNotUseDialerPadToolStripMenuItem.Checked = !this.doNotUseDialerPadToolStripMenuItem.Checked;
            DialerType type = this.doNotUseDialerPadToolStripMenuItem.Checked ? DialerType.None : DialerType.Round;
            Preferences.DialerType = type;
        }

        /// <summary>
        /// The four animation items act as a radio group: each handler clears all of them, then
        /// ticks its own.
        /// </summary>
        private void UncheckAllAnimationTypes()
        {
            this.noAnimationToolStripMenuItem.Checked = false;
            this.fadeEffectToolStripMenuItem.Checked = false;
            this.radiateToolStripMenuItem.Checked = false;
            this.spinToolStripMenuItem.Checked = false;
        }

        /// <summary>
        /// The pad computes its paths and step count when it is built: it is rebuilt, as OK in the
        /// Options dialog does, so that the next cell clicked plays the animation just chosen.
        /// </summary>
        private void OnDialerAnimationChanged()
        {
            if (Preferences.DialerType != DialerType.None)
            {
                this.pnlSudoku.CreateDialerPad(false);
            }
        }

        /// <summary>
        /// Only UseDialerAnimation is changed here; the stored animation type is kept, and the
        /// other items turn the animation back on.
        /// </summary>
        private void miToolsNoAnimation_Click(object sender, EventArgs e)
        {
            this.UncheckAllAnimationTypes();
            this.noAnimationToolStripMenuItem.Checked = true;
            Preferences.UseDialerAnimation = false;
            this.OnDialerAnimationChanged();
        }

        private void miToolsAniFadeEffect_Click(object sender, EventArgs e)
        {
            this.UncheckAllAnimationTypes();
            this.fadeEffectToolStripMenuItem.Checked = true;
            Preferences.DialerAnimationType = DialerAnimationType.FadeInFadeOut;
            Preferences.UseDialerAnimation = true;
            this.OnDialerAnimationChanged();
        }

        private void miToolsAniRadiate_Click(object sender, EventArgs e)
        {
            this.UncheckAllAnimationTypes();
            this.radiateToolStripMenuItem.Checked = true;
            Preferences.DialerAnimationType = DialerAnimationType.Spoke;
            Preferences.UseDialerAnimation = true;
            this.OnDialerAnimationChanged();
        }

        private void miToolsAniSpin_Click(object sender, EventArgs e)
        {
            this.UncheckAllAnimationTypes();
            this.spinToolStripMenuItem.Checked = true;
            Preferences.DialerAnimationType = DialerAnimationType.Spiral;
            Preferences.UseDialerAnimation = true;
            this.OnDialerAnimationChanged();
        }

        private void miToolsAllowMultiNumberInput_Click(object sender, EventArgs e)
        {
            this.allowMultiNumberInputToolStripMenuItem.Checked = !this.allowMultiNumberInputToolStripMenuItem.Checked;
            Preferences.AllowMultiInputDialer = this.allowMultiNumberInputToolStripMenuItem.Checked;
        }

        /// <summary>
        /// Invalidate repaints the grid so the highlighting changes at once instead of at the next
        /// paint.
        /// </summary>
        private void miToolsHighlightAllValues_Click(object sender, EventArgs e)
        {
            this.highlightAllValuesToolStripMenuItem.Checked = !this.highlightAllValuesToolStripMenuItem.Checked;
            Preferences.ValueFilter = this.highlightAllValuesToolStripMenuItem.Checked;
            this.pnlSudoku.Invalidate();
        }

        private void miToolsHighlightAllCandidates_Click(object sender, EventArgs e)
        {
            this.highlightAllCandidatesToolStripMenuItem.Checked = !this.highlightAllCandidatesToolStripMenuItem.Checked;
            Preferences.CandidatesFilter = this.highlightAllCandidatesToolStripMenuItem.Checked;
            this.pnlSudoku.Invalidate();
        }

        /// <summary>
        /// Accepts text only when GetPuzzleFormatAndSize reports a size of 9. num starts at -1, so
        /// text whose size is never set fails. Any exception during parsing also returns false, so
        /// malformed clipboard text never reaches the caller as an error.
        /// </summary>
        private bool StringContainsValidPuzzle(string @string)
        {
            try
            {
                PuzzleFormat format = default(PuzzleFormat);
                int num = -1;
                this.GetPuzzleFormatAndSize(@string, ref format, ref num);
                return (num == 9);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Paste is enabled only if the clipboard holds text that parses as a size-9 puzzle. This
        /// runs each time the Tools menu opens and whenever items are re-enabled.
        /// </summary>
        private void CheckPasteEnable()
        {
            bool flag = Clipboard.ContainsText();
            if (flag)
            {
                string text = Clipboard.GetText();
                if (text == null)
                {
                    flag = false;
                }
                else
                {
                    flag = this.StringContainsValidPuzzle(text);
                }
            }
            this.pasteToolStripMenuItem.Enabled = flag;
        }

        /// <summary>
        /// Every item here depends only on whether a puzzle is loaded, except Paste, which depends
        /// on the clipboard contents.
        /// </summary>
        private void EnableAllItems()
        {
            bool flag = this._puzzleState != null;
            this.saveToolStripMenuItem.Enabled = flag;
            this.restartPuzzleToolStripMenuItem.Enabled = flag;
            this.savePuzzleAsImageToolStripMenuItem.Enabled = flag;
            this.autoupdateCandidatesToolStripMenuItem1.Enabled = flag;
            this.clearAllCandidatesToolStripMenuItem.Enabled = flag;
            this.highlightAllValuesToolStripMenuItem.Enabled = flag;
            this.highlightAllCandidatesToolStripMenuItem.Enabled = flag;
            this.copyToolStripMenuItem.Enabled = flag;
            this.copyAsImageToolStripMenuItem.Enabled = flag;
            this.CheckPasteEnable();
            this.solvePuzzleStripMenuItem.Enabled = flag;
            this.propertiesToolStripMenuItem.Enabled = flag;
            this.solveButton.Enabled = flag;
            this.candidateButton.Enabled = flag;
            this.hintButton.Enabled = flag;
            this.configButton.Enabled = flag;
            this.toolbtnSave.Enabled = flag;
            this.toolbtnRestart.Enabled = flag;
        }

        /// <summary>
        /// Solve, hint and candidate controls need a puzzle that is not finished. For example, a
        /// solved grid leaves all five disabled even though a puzzle is loaded.
        /// </summary>
        private void CheckSolveButtonStatus()
        {
            bool flag = false;
            if ((this._puzzleState != null) && !this.pnlSudoku.Finished)
            {
                flag = true;
            }
            this.solveButton.Enabled = flag;
            this.solvePuzzleStripMenuItem.Enabled = flag;
            this.solvePuzzleToolStripMenuItem.Enabled = flag;
            this.hintButton.Enabled = flag;
            this.candidateButton.Enabled = flag;
        }

        /// <summary>
        /// MenuCanOpen works as a one-shot block set by the panel. When it is false, this one
        /// opening is cancelled and the flag is set back to true, so the next right-click opens the
        /// menu normally.
        /// </summary>
        private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
        {
            if (!pnlSudoku.MenuCanOpen)
            {
                e.Cancel = true;
                pnlSudoku.MenuCanOpen = true;
            }
            else
            {
                // MenuOpen is set here so the panel can tell that its context menu is showing.
                pnlSudoku.MenuOpen = true;
                this.SetRMenuItemChecked();
                this.contextMenuStrip1.Enabled = this._puzzleState != null;
                bool flag = (this._puzzleState != null) && !pnlSudoku.Finished;
                this.autoUpdateCandidatesToolStripMenuItem.Enabled = flag;
                this.clearAllCandidatesRToolStripMenuItem.Enabled = flag;
                this.filterOnCandidatesToolStripMenuItem.Enabled = flag;
                this.solvePuzzleToolStripMenuItem.Enabled = flag;
                this.HideDialerPad();
            }
        }

        /// <summary>
        /// The position is stored only in the Normal state, so a maximized or minimized window
        /// never replaces the saved restore position.
        /// </summary>
        private void FormMain_Move(object sender, EventArgs e)
        {
            if (base.WindowState == FormWindowState.Normal)
            {
                Preferences.WindowPos = base.Location;
            }
        }

        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // The text goes on the clipboard as a plain string: Mono, given a DataObject, reads
                // any later clipboard text, another program's too, with its binary deserializer and
                // throws. Passing true to SetDataObject keeps the data on the clipboard after the
                // application exits.
                Clipboard.SetDataObject(this.SavePuzzleToTextString(false), true);
            }
            catch (Exception)
            {
                // Clipboard access can fail, for example while another process holds the clipboard
                // open. Any failure is reported to the user instead of propagating.
                MessageBox.Show(this, string.Format(ResourceHelper.ClipboardErrorText, Environment.NewLine), ResourceHelper.ErrorText, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private void miPaste_Click(object sender, EventArgs e)
        {
            ElementType.FastBitArray[] possibleCandidates;
            // Yes saves the current puzzle before pasting, Cancel aborts the paste, and No pastes
            // without saving.
            switch (this.PromptToSave())
            {
                case DialogResult.Yes:
                    this.SavePuzzle();
                    break;

                case DialogResult.Cancel:
                    return;
            }
            int position = 0;
            PuzzleState puzzle = null;
            try
            {
                possibleCandidates = this.ReadPuzzleFromString(ref puzzle, Clipboard.GetText(), ref position, -1);
                // A parse that gives a grid with no filled cells is treated as a failure, so an
                // empty paste goes down the error path.
                if (puzzle.FilledCells == 0)
                {
                    throw new ArgumentNullException("Paste error.");
                }
            }
            catch (Exception)
            {
                MessageBox.Show(this, ResourceHelper.NotValidPuzzleText, ResourceHelper.ErrorText, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                // On failure the game is still reset to a new-puzzle state, and the panel is
                // pointed at whatever _puzzleState holds after that reset.
                this.InitializeParamsOnNewPuzzle(true);
                this.pnlSudoku.OriginalPuzzle = this._puzzleState;
                this.pnlSudoku.Invalidate();
                this.AfterPuzzleNewedOrLoaded(false);
                return;
            }
            this.InitializeParamsOnNewPuzzle(true);
            this._puzzleState = puzzle;
            this.pnlSudoku.OriginalPuzzle = puzzle;
            this.AfterPuzzleNewedOrLoaded(false);
            // Parsed candidates are applied after AfterPuzzleNewedOrLoaded, and only when the
            // panel already has a candidate array, so they are not replaced by the setup that runs
            // when the puzzle is loaded.
            if (possibleCandidates != null)
            {
                if (pnlSudoku.PossibleCandidates != null)
                {
                    pnlSudoku.PossibleCandidates = possibleCandidates;
                }
            }
        }

        /// <summary>
        /// Paints the whole panel onto a white, client-sized bitmap and returns only the puzzle
        /// area cut from it. When indices are included, the rectangle grows one cell up and left to
        /// take in the row and column labels. Inflate(2, 2) then adds a 2-pixel margin on every
        /// side. For example, a 360x360 grid at (50, 50) with 40-pixel cells becomes 400x400 at
        /// (10, 10), then 404x404 at (8, 8). The caller owns and must dispose the returned bitmap;
        /// the full-panel bitmap is disposed here.
        /// </summary>
        private Bitmap GetBitmapForCopyOrSave(bool save)
        {
            Rectangle puzzleRectangle = this.pnlSudoku.PuzzleRectangle;
            if ((!save && (Preferences.SynchronizeCopyWithFileSettings && Preferences.FileSaveImageWithIndices)) || ((!save && !Preferences.SynchronizeCopyWithFileSettings && Preferences.CopyImageWithIndices) || (save && Preferences.FileSaveImageWithIndices)))
            {
                puzzleRectangle.X -= (int)this.pnlSudoku.CellSize;
                puzzleRectangle.Y -= (int)this.pnlSudoku.CellSize;
                puzzleRectangle.Width += (int)this.pnlSudoku.CellSize;
                puzzleRectangle.Height += (int)this.pnlSudoku.CellSize;
            }
            puzzleRectangle.Inflate(2, 2);
            using (Bitmap bitmap = new Bitmap(this.pnlSudoku.ClientRectangle.Width, this.pnlSudoku.ClientRectangle.Height))
            {
                Bitmap image = new Bitmap(puzzleRectangle.Width, puzzleRectangle.Height);
                Graphics graphics = Graphics.FromImage(bitmap);
                Rectangle clientRectangle = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
                using (SolidBrush brush = new SolidBrush(Color.White))
                    graphics.FillRectangle(brush, clientRectangle);
                this.pnlSudoku.DoPaint(graphics, false);
                graphics.Dispose();
                // Copies the source rectangle to (0, 0) of the result, so the cropped image starts
                // at the puzzle's top-left corner.
                using (Graphics imageGraphics = Graphics.FromImage(image))
                    imageGraphics.DrawImage(bitmap, 0, 0, puzzleRectangle, GraphicsUnit.Pixel);
                return image;
            }
        }

        private void copyAsImageToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // Mono's clipboard keeps the bitmap itself, so it is not disposed here.
                Clipboard.SetImage(this.GetBitmapForCopyOrSave(false));
            }
            catch (Exception)
            {
                MessageBox.Show(this, string.Format(ResourceHelper.ClipboardErrorText, Environment.NewLine), ResourceHelper.ErrorText, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private void miSaveImageAs_Click(object sender, EventArgs e)
        {
            try
            {
                using (Bitmap bitmap = this.GetBitmapForCopyOrSave(true))
                {
                    SaveFileDialog dialog = new SaveFileDialog();
                    dialog.InitialDirectory = Preferences.ImageSaveDirectory;
                    // The order of the filter entries must match the FilterIndex cases below,
                    // which are 1-based: 1 BMP, 2 JPEG, 3 PNG, 4 GIF, 5 TIFF.
                    dialog.Filter = "Bitmap file (*.bmp)|*.bmp|JPEG file (*.jpg, *.jpeg)|*.jpg|PNG file (*.png)|*.png|GIF file (*.gif)|*.gif|TIFF file (*.tif, *.tiff)|*.tif";
                    dialog.FilterIndex = 1;
                    dialog.RestoreDirectory = true;
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        // The chosen folder is remembered for the next save, even if writing the
                        // file then fails.
                        Preferences.ImageSaveDirectory = Path.GetDirectoryName(dialog.FileName);
                        using (Stream stream = dialog.OpenFile())
                        if (stream != null)
                        {
                            switch (dialog.FilterIndex)
                            {
                                case 1:
                                    bitmap.Save(stream, ImageFormat.Bmp);
                                    break;

                                case 2:
                                    bitmap.Save(stream, ImageFormat.Jpeg);
                                    break;

                                case 3:
                                    bitmap.Save(stream, ImageFormat.Png);
                                    break;

                                case 4:
                                    bitmap.Save(stream, ImageFormat.Gif);
                                    break;

                                case 5:
                                    bitmap.Save(stream, ImageFormat.Tiff);
                                    break;
                            }
                            stream.Close();
                        }
                    }
                }
            }
            catch (Exception)
            {
                MessageBox.Show(this, ResourceHelper.FailToSavePuzzleText, ResourceHelper.ErrorText, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Design mode disables the main menu, the toolbar and the control buttons, and removes the
        /// grid's context menu. Number buttons stay enabled in both modes. Control buttons also
        /// need a loaded puzzle. EnableAllItems then sets the individual items from whether a
        /// puzzle exists.
        /// </summary>
        private void EnableControlsOnDesignMode()
        {
            bool flag = Preferences.CreateMode == CreateMode.NormalMode;
            this.menuStrip1.Enabled = flag;
            for (int i = 0; i < this._controlButtons.Count; i++)
            {
                TextStatefulButton button = (TextStatefulButton) this._controlButtons[i];
                if (button != null)
                {
                    button.Enabled = flag && (this._puzzleState != null);
                }
            }
            for (int j = 0; j < this._numberButtons.Count; j++)
            {
                TextStatefulButton button2 = (TextStatefulButton) this._numberButtons[j];
                if (button2 != null)
                {
                    button2.Enabled = flag;
                }
            }
            this.toolStrip1.Enabled = flag;
            if (flag)
            {
                this.EnablePenPencilButtonAndContextMenu();
            }
            else
            {
                this.pnlSudoku.ContextMenuStrip = null;
            }
            this.EnableAllItems();
        }

        /// <summary>
        /// Shows the design status together with the filled and empty cell counts. For example, a
        /// 9x9 grid with 25 givens shows 25 and 81 - 25 = 56. OK is disabled only while the design
        /// is empty.
        /// </summary>
        private void OnDesignPuzzleChanged()
        {
            PuzzleStatusEx ex = this.CheckPuzzleStatusEx(this._puzzleState);
            this.btnOK.Enabled = ex != PuzzleStatusEx.EmptyPuzzle;
            int num = this._puzzleState.FilledCells;
            string str = this.PrepareMessageOnStatusEx(ex);
            this.pnlHint.StatusText = string.Format(ResourceHelper.DesignPuzzleHintFormatText, new object[] { str, Environment.NewLine, num, this._puzzleState.CellNumber - num });
        }

        private void miDesignPuzzle_Click(object sender, EventArgs e)
        {
            // The quit warning is shown only when a puzzle is loaded; answering No keeps the
            // current game.
            if ((this._puzzleState == null) || (DialogResult.No != MessageBox.Show(this, ResourceHelper.QuitPuzzleWarningText, ResourceHelper.WarningText, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation)))
            {
                this.btnOK.Enabled = false;
                this.InitializeParamsOnNewPuzzle(true);
                // Undo and redo history are cleared so no move from the previous game can be
                // applied to the new design.
                if (this._undoStack != null)
                {
                    this._undoStack.Clear();
                }
                if (this._redoStack != null)
                {
                    this._redoStack.Clear();
                }
                PuzzleState state = new PuzzleState((byte) Preferences.PuzzleSize);
                this._puzzleState = state;
                if (state != null)
                {
                    Preferences.CreateMode = CreateMode.DesignMode;
                    this.pnlSudoku.OriginalPuzzle = this._puzzleState;
                    // The original and current puzzle refer to the same new state, so cells
                    // entered while designing change _puzzleState directly.
                    this.pnlSudoku.CurrentPuzzle = this._puzzleState;
                    for (int i = 0; i < this.pnlSudoku.PossibleCandidates.Length; i++)
                    {
                        // Every cell starts with all candidate bits set, as nothing is yet ruled
                        // out on an empty grid.
                        this.pnlSudoku.PossibleCandidates[i].SetAll(true);
                    }
                    this.EnableControlsOnDesignMode();
                    this.pnlHint.EnableButtons();
                    this.pnlHint.StatusText = string.Format(ResourceHelper.DesignStartText, Environment.NewLine);
                    this.pnlSudoku.Invalidate();
                }
            }
        }

        private void RestoreNormalMode()
        {
            Preferences.CreateMode = CreateMode.NormalMode;
            this.pnlHint.EnableButtons();
            this.EnableControlsOnDesignMode();
        }

        /// <summary>
        /// Invalid or unsolvable designs show an error and stay in design mode. A design with more
        /// than one solution needs confirmation, with No as the default button. An accepted design
        /// is loaded as a clone of the panel's current puzzle. The mode goes back to normal before
        /// AfterPuzzleNewedOrLoaded runs, and then the user is offered a save, with Yes as the
        /// default.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            PuzzleStatusEx ex = this.CheckPuzzleStatusEx(this._puzzleState);
            switch (ex)
            {
                case PuzzleStatusEx.InvalidPuzzle:
                case PuzzleStatusEx.UnsolvablePuzzle:
                    MessageBox.Show(this, string.Format(ResourceHelper.DesignPuzzleErrorText, Environment.NewLine), ResourceHelper.ErrorText, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;

                default:
                    if ((ex != PuzzleStatusEx.MultipleSolutionPuzzle) || (DialogResult.No != MessageBox.Show(this, string.Format(ResourceHelper.DesignPuzzleWarningText, Environment.NewLine), ResourceHelper.WarningText, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2)))
                    {
                        PuzzleState puzzle = (PuzzleState) this.pnlSudoku.CurrentPuzzle.Clone();
                        this._puzzleState = puzzle;
                        this.pnlSudoku.OriginalPuzzle = puzzle;
                        this.RestoreNormalMode();
                        this.AfterPuzzleNewedOrLoaded(false);
                        if (DialogResult.Yes == MessageBox.Show(this, ResourceHelper.DesignPuzzleSaveText, ResourceHelper.WarningText, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1))
                        {
                            this.SavePuzzle();
                        }
                    }
                    return;
            }
        }

        /// <summary>
        /// The quit warning is skipped when there is no puzzle or the design is still empty. The
        /// design state is disposed and both panel puzzle references are set to null, so the window
        /// goes back to the empty-puzzle hint in normal mode.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            PuzzleState state = this._puzzleState;
            if ((state == null) || (PuzzleStatusEx.EmptyPuzzle == this.CheckPuzzleStatusEx(state)) || (DialogResult.No != MessageBox.Show(this, ResourceHelper.QuitPuzzleWarningText, ResourceHelper.WarningText, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation)))
            {
                state = this._puzzleState;
                if (state != null)
                {
                    state.Dispose();
                    this._puzzleState = null;
                    this.Invalidate();
                }
                this.pnlSudoku.OriginalPuzzle = this._puzzleState;
                this.pnlSudoku.CurrentPuzzle = this._puzzleState;
                this.RestoreNormalMode();
                this.UpdateHintPanelText(HintType.EmptyPuzzle);
            }
        }

        /// <summary>
        /// Runs once: the timer is stopped and disabled on its first tick, and _licenseChecked is
        /// reset to false.
        /// </summary>
        private void timerReg_Tick(object sender, EventArgs e)
        {
            this._timerReg.Stop();
            this._timerReg.Enabled = false;
            this._licenseChecked = false;
        }

        /// <summary>
        /// ReleaseResources runs only on explicit disposal. Placing base.Dispose(true) in finally
        /// makes sure the form is still disposed when ReleaseResources throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.ReleaseResources();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
