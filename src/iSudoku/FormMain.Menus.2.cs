/*
 * Holds the handlers for the main sudoku form's menus, toolbar and context menu, plus the helpers
 * that enable or disable controls. Option toggles write straight into Preferences, and the panel
 * is repainted when the option changes how it is drawn. Most enabling depends on whether
 * _puzzleState is set and whether pnlSuDoKu reports Finished, while paste depends on what the
 * clipboard holds. Puzzles are copied and pasted as text, and copied or saved as images that are
 * rendered off-screen from the panel. Design mode starts from a fresh empty PuzzleState and ends
 * through btnOK_Click (validate, clone, back to normal) or btnCancel_Click (dispose).
 * Preferences.CreateMode is the shared switch that EnableControlsOnDesignMode reads, so it is
 * always set before that method runs.
 */
using System;
namespace Syrobex.iSuDoKu
{
	public partial class FormMain : System.Windows.Forms.Form
	{
		/// <summary>
		/// Returns without asking when there is no candidate array or when every cell's CountSet is
		/// zero, so the warning only appears when there are candidates to clear.
		/// </summary>
		private void clearAllCandidatesToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			Syrobex.iSuDoKu.Controls.SuDoKuPanel sudokuPanel = this.pnlSuDoKu;
			if (sudokuPanel.PossibleCandidates == null)
			{
				return;
			}
			bool hasCandidates = false;
			int length = sudokuPanel.PossibleCandidates.Length;
			for (int i = 0; i < length; i++)
			{
				if (sudokuPanel.PossibleCandidates[i].CountSet != 0)
				{
					hasCandidates = true;
					break;
				}
			}
			if (!hasCandidates)
			{
				return;
			}
			// When Preferences.MsgClearAllCandidates is false the prompt is skipped and candidates
			// are cleared at once. Otherwise only an explicit No aborts, and No is the default
			// button (Button2), so pressing Enter keeps the candidates.
			if (!Preferences.MsgClearAllCandidates || System.Windows.Forms.DialogResult.No != System.Windows.Forms.MessageBox.Show(this, Syrobex.iSuDoKu.Utilities.ResourceHelper.ClearAllCandidatesWarningText, Syrobex.iSuDoKu.Utilities.ResourceHelper.WarningText, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Exclamation, System.Windows.Forms.MessageBoxDefaultButton.Button2))
			{
				this.OnClearAllClearAllCandidates();
			}
		}

		/// <summary>
		/// The toggles in this file invert the item's Checked state and store the new value in
		/// Preferences. This one also calls EnablePenPencilButtonAndContextMenu so that the
		/// pen/pencil controls follow the right-button choice.
		/// </summary>
		private void useRButtonToInputCandidatesToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			bool useRButtonToInputCandidatesToolStripMenuItem = !this.useRButtonToInputCandidatesToolStripMenuItem.Checked;
			this.useRButtonToInputCandidatesToolStripMenuItem.Checked = useRButtonToInputCandidatesToolStripMenuItem;
			Preferences.RightButtonForPencil = this.useRButtonToInputCandidatesToolStripMenuItem.Checked;
			this.EnablePenPencilButtonAndContextMenu();
		}

		private void allowKeyboardInputToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			bool allowKeyboardInputToolStripMenuItem = !this.allowKeyboardInputToolStripMenuItem.Checked;
			this.allowKeyboardInputToolStripMenuItem.Checked = allowKeyboardInputToolStripMenuItem;
			Preferences.AllowKeyboardInput = this.allowKeyboardInputToolStripMenuItem.Checked;
		}

		/// <summary>
		/// The item is phrased negatively: checked maps to DialerType.None and unchecked to
		/// DialerType.Circular. No other dialer type can be chosen from this menu.
		/// </summary>
		private void doNotUseDialerPadToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			bool doNotUseDialerPadToolStripMenuItem = !this.doNotUseDialerPadToolStripMenuItem.Checked;
			this.doNotUseDialerPadToolStripMenuItem.Checked = doNotUseDialerPadToolStripMenuItem;
			DialerType dialerType;
			if (!this.doNotUseDialerPadToolStripMenuItem.Checked)
			{
				dialerType = DialerType.Circular;
			}
			else
			{
				dialerType = DialerType.None;
			}
			Preferences.DialerType = dialerType;
		}

		/// <summary>
		/// Lets the four animation items act as a radio group: each click handler below clears all
		/// four and then checks only itself.
		/// </summary>
		private void UncheckAllAnimationTypes()
		{
			this.noAnimationToolStripMenuItem.Checked = false;
			this.fadeEffectToolStripMenuItem.Checked = false;
			this.radiateToolStripMenuItem.Checked = false;
			this.spinToolStripMenuItem.Checked = false;
		}

		/// <summary>
		/// Only turns UseDialerAnimation off. DialerAnimationType keeps its last value, so that
		/// style applies again if animation is re-enabled.
		/// </summary>
		private void noAnimationToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			this.UncheckAllAnimationTypes();
			this.noAnimationToolStripMenuItem.Checked = true;
			Preferences.UseDialerAnimation = false;
		}

		private void fadeEffectToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			this.UncheckAllAnimationTypes();
			this.fadeEffectToolStripMenuItem.Checked = true;
			Preferences.UseDialerAnimation = true;
			Preferences.DialerAnimationType = DialerAnimationType.FadeInFadeOut;
		}

		/// <summary>
		/// Each animation choice switches UseDialerAnimation on and sets its own style: fade maps
		/// to FadeInFadeOut, radiate to Spoke and spin to Spiral.
		/// </summary>
		private void radiateToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			this.UncheckAllAnimationTypes();
			this.radiateToolStripMenuItem.Checked = true;
			Preferences.UseDialerAnimation = true;
			Preferences.DialerAnimationType = DialerAnimationType.Spoke;
		}

		private void spinToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			this.UncheckAllAnimationTypes();
			this.spinToolStripMenuItem.Checked = true;
			Preferences.UseDialerAnimation = true;
			Preferences.DialerAnimationType = DialerAnimationType.Spiral;
		}

		private void allowMultiNumberInputToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			bool allowMultiNumberInputToolStripMenuItem = !this.allowMultiNumberInputToolStripMenuItem.Checked;
			this.allowMultiNumberInputToolStripMenuItem.Checked = allowMultiNumberInputToolStripMenuItem;
			Preferences.AllowMultiInputDialer = this.allowMultiNumberInputToolStripMenuItem.Checked;
		}

		/// <summary>
		/// The two highlight toggles only change how the grid is drawn, so they store the filter
		/// flag and invalidate the panel rather than touching puzzle data.
		/// </summary>
		private void highlightAllValuesToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			bool highlightAllValuesToolStripMenuItem = !this.highlightAllValuesToolStripMenuItem.Checked;
			this.highlightAllValuesToolStripMenuItem.Checked = highlightAllValuesToolStripMenuItem;
			Preferences.ValueFilter = this.highlightAllValuesToolStripMenuItem.Checked;
			this.pnlSuDoKu.Invalidate();
		}

		private void highlightAllCandidatesToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			bool highlightAllCandidatesToolStripMenuItem = !this.highlightAllCandidatesToolStripMenuItem.Checked;
			this.highlightAllCandidatesToolStripMenuItem.Checked = highlightAllCandidatesToolStripMenuItem;
			Preferences.CandidatesFilter = this.highlightAllCandidatesToolStripMenuItem.Checked;
			this.pnlSuDoKu.Invalidate();
		}

		/// <summary>
		/// A string counts as a puzzle only if GetPuzzleFormatAndSize reports size 9. Any exception
		/// raised while parsing becomes false instead of propagating. puzzleSize starts at -1, so a
		/// call that never sets it also yields false.
		/// </summary>
		private bool StringContainsValidPuzzle(string @string)
		{
			PuzzleFormat puzzleFormat = default(PuzzleFormat);
			int puzzleSize = -1;
			try
			{
				this.GetPuzzleFormatAndSize(@string, ref puzzleFormat, ref puzzleSize);
				return puzzleSize == 9;
			}
			catch (System.Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Paste is enabled only when the clipboard holds text that parses as a size-9 puzzle. The
		/// whole clipboard text is parsed each time this runs.
		/// </summary>
		private void CheckPasteEnable()
		{
			bool contains = System.Windows.Forms.Clipboard.ContainsText();
			if (contains)
			{
				string text = System.Windows.Forms.Clipboard.GetText();
				if (text == null)
				{
					contains = false;
				}
				else
				{
					contains = this.StringContainsValidPuzzle(text);
				}
			}
			this.pasteToolStripMenuItem.Enabled = contains;
		}

		/// <summary>
		/// Enables every puzzle-dependent item exactly when _puzzleState is non-null, even for a
		/// finished puzzle. The paste item is the exception: CheckPasteEnable decides it from the
		/// clipboard instead.
		/// </summary>
		private void EnableAllItems()
		{
			bool retvalue = this._puzzleState != null;
			this.saveToolStripMenuItem.Enabled = retvalue;
			this.restartPuzzleToolStripMenuItem.Enabled = retvalue;
			this.savePuzzleAsImageToolStripMenuItem.Enabled = retvalue;
			this.autoupdateCandidatesToolStripMenuItem1.Enabled = retvalue;
			this.clearAllCandidatesToolStripMenuItem.Enabled = retvalue;
			this.highlightAllValuesToolStripMenuItem.Enabled = retvalue;
			this.highlightAllCandidatesToolStripMenuItem.Enabled = retvalue;
			this.copyToolStripMenuItem.Enabled = retvalue;
			this.copyAsImageToolStripMenuItem.Enabled = retvalue;
			this.CheckPasteEnable();
			this.solvePuzzleStripMenuItem.Enabled = retvalue;
			this.propertiesToolStripMenuItem.Enabled = retvalue;
			this.solveButton.Enabled = retvalue;
			this.candidateButton.Enabled = retvalue;
			this.hintButton.Enabled = retvalue;
			this.configButton.Enabled = retvalue;
			this.toolbtnSave.Enabled = retvalue;
			this.toolbtnRestart.Enabled = retvalue;
		}

		/// <summary>
		/// Narrower than EnableAllItems: the solve, hint and candidate controls also need the panel
		/// not to be Finished. Calling it after EnableAllItems turns them back off once a puzzle is
		/// complete.
		/// </summary>
		private void CheckSolveButtonStatus()
		{
			bool retvalue = false;
			if (this._puzzleState != null)
			{
				if (!this.pnlSuDoKu.Finished)
				{
					retvalue = true;
				}
			}
			this.solveButton.Enabled = retvalue;
			this.solvePuzzleStripMenuItem.Enabled = retvalue;
			this.solvePuzzleToolStripMenuItem.Enabled = retvalue;
			this.hintButton.Enabled = retvalue;
			this.candidateButton.Enabled = retvalue;
		}

		/// <summary>
		/// The panel can veto a single opening. When MenuCanOpen is false, this opening is
		/// cancelled and the flag is reset to true, so the next right-click opens normally.
		/// </summary>
		private void contextMenuStrip1_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{
			bool retvalue;
			Syrobex.iSuDoKu.Controls.SuDoKuPanel panel = this.pnlSuDoKu;
			if (!panel.MenuCanOpen)
			{
				e.Cancel = true;
				this.pnlSuDoKu.MenuCanOpen = true;
			}
			else
			{
				// Marks the panel's menu as open and syncs the right-button check mark. The whole
				// menu is enabled only with a puzzle loaded, and the puzzle items only while it is
				// unfinished. Hides the dialer pad so it is not shown together with the menu.
				panel.MenuOpen = true;
				this.SetRMenuItemChecked();
				this.contextMenuStrip1.Enabled = this._puzzleState != null;
				retvalue = this._puzzleState != null && !this.pnlSuDoKu.Finished;
				this.autoUpdateCandidatesToolStripMenuItem.Enabled = retvalue;
				this.clearAllCandidatesRToolStripMenuItem.Enabled = retvalue;
				this.filterOnCandidatesToolStripMenuItem.Enabled = retvalue;
				this.solvePuzzleToolStripMenuItem.Enabled = retvalue;
				this.HideDialerPad();
			}
		}

		/// <summary>
		/// Stores the location only in the Normal window state, so moving while minimized or
		/// maximized never overwrites the saved position.
		/// </summary>
		private void FormMain_Move(object sender, System.EventArgs e)
		{
			if (this.WindowState == System.Windows.Forms.FormWindowState.Normal)
			{
				Preferences.WindowPos = this.Location;
			}
		}

		/// <summary>
		/// Copies the puzzle text produced by SavePuzzleToTextString(false). Any clipboard failure
		/// is shown as an error box whose format string receives a NewLine argument.
		/// </summary>
		private void copyToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			try
			{
				System.Windows.Forms.Clipboard.SetText(this.SavePuzzleToTextString(false));
			}
			catch (System.Exception)
			{
				System.Windows.Forms.MessageBox.Show(this, string.Format(Syrobex.iSuDoKu.Utilities.ResourceHelper.ClipboardErrorText, System.Environment.NewLine), Syrobex.iSuDoKu.Utilities.ResourceHelper.ErrorText, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
			}
		}

		/// <summary>
		/// Yes saves the current puzzle first and Cancel aborts the paste. Any other answer
		/// continues without saving.
		/// </summary>
		private void pasteToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			Syrobex.iSuDoKu.ElementType.FastBitArray[] possibleCandidates;
			PuzzleState newPuzzle;
			Syrobex.iSuDoKu.Controls.SuDoKuPanel panel;
			int fileFormatVersion;
			System.Windows.Forms.DialogResult dialogResult = this.PromptToSave();
			if (dialogResult == System.Windows.Forms.DialogResult.Yes)
			{
				this.SavePuzzle();
			}
			else if (dialogResult == System.Windows.Forms.DialogResult.Cancel)
			{
				return;
			}
			fileFormatVersion = 0;
			newPuzzle = null;
			possibleCandidates = null;
			try
			{
				possibleCandidates = this.ReadPuzzleFromString(ref newPuzzle, System.Windows.Forms.Clipboard.GetText(), ref fileFormatVersion, -1);
				// A puzzle that parses but has no filled cells is turned into an exception, so it
				// takes the same error path as text that fails to parse.
				if (newPuzzle.FilledCells == 0)
				{
					throw new System.ArgumentNullException("Paste error.");
				}
			}
			catch (System.Exception)
			{
				// After a failed paste the form is still reinitialised, and the panel is re-bound
				// to whatever _puzzleState holds after InitializeParamsOnNewPuzzle, then redrawn.
				System.Windows.Forms.MessageBox.Show(this, Syrobex.iSuDoKu.Utilities.ResourceHelper.NotValidPuzzleText, Syrobex.iSuDoKu.Utilities.ResourceHelper.ErrorText, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
				this.InitializeParamsOnNewPuzzle(true);
				this.pnlSuDoKu.OriginalPuzzle = this._puzzleState;
				this.pnlSuDoKu.Invalidate();
				this.AfterPuzzleNewedOrLoaded(false);
				return;
			}
			// Order matters: parameters are reset before the new puzzle is assigned, the panel
			// then gets it as OriginalPuzzle, and AfterPuzzleNewedOrLoaded runs. Only after that
			// do candidates read from the text replace the panel's array, and only when the panel
			// already has one.
			this.InitializeParamsOnNewPuzzle(true);
			this._puzzleState = newPuzzle;
			this.pnlSuDoKu.OriginalPuzzle = newPuzzle;
			this.AfterPuzzleNewedOrLoaded(false);
			if (possibleCandidates != null)
			{
				panel = this.pnlSuDoKu;
				if (panel.PossibleCandidates != null)
				{
					panel.PossibleCandidates = possibleCandidates;
				}
			}
		}

		/// <summary>
		/// Renders the whole panel into a client-sized bitmap on white, then crops it to the puzzle
		/// rectangle. Indices are included for a save when FileSaveImageWithIndices is set. For a
		/// copy, FileSaveImageWithIndices decides when SynchronizeCopyWithFileSettings is on, and
		/// CopyImageWithIndices decides otherwise.
		/// </summary>
		private System.Drawing.Bitmap GetBitmapForCopyOrSave(bool save)
		{
			System.Drawing.Bitmap retvalue;
			System.Drawing.Graphics g;
			System.Drawing.Bitmap image;
			System.Drawing.Color backColor;
			System.Drawing.Rectangle rect;
			System.Drawing.Rectangle rect2 = this.pnlSuDoKu.PuzzleRectangle;
			if (!save && Preferences.SynchronizeCopyWithFileSettings && Preferences.FileSaveImageWithIndices || (!save && !Preferences.SynchronizeCopyWithFileSettings && Preferences.CopyImageWithIndices || save && Preferences.FileSaveImageWithIndices))
			{
				// Widens the crop by one cell on the top and left, where the row and column
				// indices sit; the right and bottom edges stay put. For example, PuzzleRectangle
				// (40,40,360,360) with CellSize 40 becomes (0,0,400,400), and the Inflate(1,1)
				// below then gives (-1,-1,402,402).
				rect2.X = rect2.X - (int)this.pnlSuDoKu.CellSize;
				rect2.Y = rect2.Y - (int)this.pnlSuDoKu.CellSize;
				rect2.Width = (int)this.pnlSuDoKu.CellSize + rect2.Width;
				rect2.Height = (int)this.pnlSuDoKu.CellSize + rect2.Height;
			}
			rect2.Inflate(1, 1);
			System.Drawing.Rectangle rect6;
			System.Drawing.Rectangle rect5 = this.pnlSuDoKu.ClientRectangle;
			rect6 = this.pnlSuDoKu.ClientRectangle;
			// The full-panel bitmap is only scratch space and is disposed before returning. The
			// caller owns the cropped image that is returned and must dispose it.
			retvalue = new System.Drawing.Bitmap(rect6.Width, rect5.Height);
			image = new System.Drawing.Bitmap(rect2.Width, rect2.Height);
			g = System.Drawing.Graphics.FromImage(retvalue);
			rect = new System.Drawing.Rectangle(0, 0, retvalue.Width, retvalue.Height);
			backColor = System.Drawing.Color.White;
			using (System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(backColor))
			{
				g.FillRectangle(brush, rect);
			}
			this.pnlSuDoKu.DoPaint(g, false);
			g.Dispose();
			using (System.Drawing.Graphics g2 = System.Drawing.Graphics.FromImage(image))
			{
				// Copies just the rect2 region of the full render to the origin of the smaller
				// image, using pixel units.
				g2.DrawImage(retvalue, 0, 0, rect2, System.Drawing.GraphicsUnit.Pixel);
			}
			if (retvalue != null)
			{
				retvalue.Dispose();
			}
			return image;
		}

		private void copyAsImageToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			try
			{
				System.Drawing.Bitmap image = this.GetBitmapForCopyOrSave(false);
				System.Windows.Forms.Clipboard.SetImage(image);
				if (image != null)
				{
					image.Dispose();
				}
			}
			catch (System.Exception)
			{
				System.Windows.Forms.MessageBox.Show(this, string.Format(Syrobex.iSuDoKu.Utilities.ResourceHelper.ClipboardErrorText, System.Environment.NewLine), Syrobex.iSuDoKu.Utilities.ResourceHelper.ErrorText, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
			}
		}

		/// <summary>
		/// The rendered image is disposed in the outer finally whether the dialog is confirmed,
		/// cancelled or fails. Any exception, including from rendering, shows the failed-save
		/// message.
		/// </summary>
		private void savePuzzleAsImageToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			try
			{
				System.Drawing.Bitmap image = this.GetBitmapForCopyOrSave(true);
				try
				{
					System.IO.Stream istream;
					System.Windows.Forms.SaveFileDialog previewDialog = new System.Windows.Forms.SaveFileDialog();
					previewDialog.InitialDirectory = Preferences.ImageSaveDirectory;
					previewDialog.Filter = "Bitmap file (*.bmp)|*.bmp|JPEG file (*.jpg, *.jpeg)|*.jpg|PNG file (*.png)|*.png|GIF file (*.gif)|*.gif|TIFF file (*.tif, *.tiff)|*.tif";
					previewDialog.FilterIndex = 1;
					previewDialog.RestoreDirectory = true;
					if (previewDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
					{
						istream = previewDialog.OpenFile();
						if (istream != null)
						{
							try
							{
								// FilterIndex is 1-based, so subtracting one maps the five filters
								// in order to 0 (Bmp), 1 (Jpeg), 2 (Png), 3 (Gif) and 4 (Tiff).
								switch (previewDialog.FilterIndex - 1)
								{
									case 0:
										{
											image.Save(istream, System.Drawing.Imaging.ImageFormat.Bmp);
											break;
										}
									case 1:
										{
											image.Save(istream, System.Drawing.Imaging.ImageFormat.Jpeg);
											break;
										}
									case 2:
										{
											image.Save(istream, System.Drawing.Imaging.ImageFormat.Png);
											break;
										}
									case 3:
										{
											image.Save(istream, System.Drawing.Imaging.ImageFormat.Gif);
											break;
										}
									case 4:
										{
											image.Save(istream, System.Drawing.Imaging.ImageFormat.Tiff);
											break;
										}
								}
							}
							finally
							{
								// The stream is closed even when encoding throws. The exception
								// still reaches the outer catch and its error box.
								istream.Close();
							}
						}
					}
				}
				finally
				{
					if (image != null)
					{
						image.Dispose();
					}
				}
			}
			catch (System.Exception)
			{
				System.Windows.Forms.MessageBox.Show(this, Syrobex.iSuDoKu.Utilities.ResourceHelper.FailToSavePuzzleText, Syrobex.iSuDoKu.Utilities.ResourceHelper.ErrorText, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
			}
		}

		/// <summary>
		/// Runs in both modes. In NormalMode it enables the menu, toolbar and number buttons; in
		/// DesignMode it disables them. Control buttons also need a loaded puzzle. Null entries in
		/// either button list are skipped.
		/// </summary>
		private void EnableControlsOnDesignMode()
		{
			bool retvalue = Preferences.CreateMode == CreateMode.NormalMode;
			this.menuStrip1.Enabled = retvalue;
			int i;
			int j = 0;
			Syrobex.iSuDoKu.Controls.TextStatefulButton button;
			if (0 < this._controlButtons.Count)
			{
				do
				{
					Syrobex.iSuDoKu.Controls.TextStatefulButton button2 = (Syrobex.iSuDoKu.Controls.TextStatefulButton)this._controlButtons[j];
					if (button2 != null)
					{
						button2.Enabled = retvalue && this._puzzleState != null;
					}
					j = j + 1;
				}
				while (j < this._controlButtons.Count);
			}
			i = 0;
			if (0 < this._numberButtons.Count)
			{
				do
				{
					button = (Syrobex.iSuDoKu.Controls.TextStatefulButton)this._numberButtons[i];
					if (button != null)
					{
						button.Enabled = retvalue;
					}
					i = i + 1;
				}
				while (i < this._numberButtons.Count);
			}
			this.toolStrip1.Enabled = retvalue;
			// In normal mode the panel's context menu is restored through
			// EnablePenPencilButtonAndContextMenu; in design mode it is detached so right-clicks
			// show nothing.
			if (retvalue)
			{
				this.EnablePenPencilButtonAndContextMenu();
			}
			else
			{
				this.pnlSuDoKu.ContextMenuStrip = null;
			}
			// The menu items are then re-evaluated from _puzzleState alone.
			this.EnableAllItems();
		}

		/// <summary>
		/// Refreshes the design hint. OK is enabled unless the grid is empty. The format receives
		/// the status message, a newline, the filled count and the empty count (CellNumber minus
		/// filled): 25 givens in an 81-cell grid gives 25 and 56.
		/// </summary>
		private void OnDesignPuzzleChanged()
		{
			object[] param;
			int count;
			Syrobex.iSuDoKu.PuzzleStatusEx statusEx = CheckPuzzleStatusEx(this._puzzleState);
			string text;
			this.btnOK.Enabled = statusEx != Syrobex.iSuDoKu.PuzzleStatusEx.EmptyPuzzle;
			count = this._puzzleState.FilledCells;
			text = this.PrepareMessageOnStatusEx(statusEx);
			param = new object[4];
			param[0] = text;
			param[1] = System.Environment.NewLine;
			param[2] = count;
			param[3] = this._puzzleState.CellNumber - count;
			this.pnlHint.StatusText = string.Format(Syrobex.iSuDoKu.Utilities.ResourceHelper.DesignPuzzleHintFormatText, param);
		}

		private void designPuzzleToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			// With a puzzle loaded, only an explicit No keeps it; with none, design mode starts at
			// once.
			if (this._puzzleState == null || System.Windows.Forms.MessageBox.Show(this, Syrobex.iSuDoKu.Utilities.ResourceHelper.QuitPuzzleWarningText, Syrobex.iSuDoKu.Utilities.ResourceHelper.WarningText, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Exclamation) != System.Windows.Forms.DialogResult.No)
			{
				this.btnOK.Enabled = false;
				this.InitializeParamsOnNewPuzzle(true);
				int i;
				PuzzleState designPuzzle;
				// Undo and redo history belongs to the discarded puzzle, so both stacks are
				// emptied before the blank design grid is created.
				Syrobex.iSuDoKu.Collections.PuzzleStateStack undoStack = this._undoStack;
				if (undoStack != null)
				{
					undoStack.Clear();
				}
				Syrobex.iSuDoKu.Collections.PuzzleStateStack redoStack = this._redoStack;
				if (redoStack != null)
				{
					redoStack.Clear();
				}
				designPuzzle = new Syrobex.iSuDoKu.PuzzleState((byte)Preferences.PuzzleSize);
				this._puzzleState = designPuzzle;
				if (designPuzzle != null)
				{
					// CreateMode must be DesignMode before EnableControlsOnDesignMode runs,
					// because that method reads it to decide what to disable. The panel's original
					// and current puzzles are both given the same new PuzzleState reference.
					Preferences.CreateMode = Syrobex.iSuDoKu.CreateMode.DesignMode;
					this.pnlSuDoKu.OriginalPuzzle = this._puzzleState;
					this.pnlSuDoKu.CurrentPuzzle = this._puzzleState;
					i = 0;
					if (0 < this.pnlSuDoKu.PossibleCandidates.Length)
					{
						do
						{
							// Every cell starts with all candidate bits set, since nothing is
							// placed yet.
							this.pnlSuDoKu.PossibleCandidates[i].SetAll(true);
							i = i + 1;
						}
						while (i < this.pnlSuDoKu.PossibleCandidates.Length);
					}
					this.EnableControlsOnDesignMode();
					this.pnlHint.EnableButtons();
					this.pnlHint.StatusText = string.Format(Syrobex.iSuDoKu.Utilities.ResourceHelper.DesignStartText, System.Environment.NewLine);
					this.pnlSuDoKu.Invalidate();
				}
			}
		}

		/// <summary>
		/// CreateMode is set first, because EnableControlsOnDesignMode reads it to re-enable normal
		/// controls.
		/// </summary>
		private void RestoreNormalMode()
		{
			Preferences.CreateMode = Syrobex.iSuDoKu.CreateMode.NormalMode;
			this.pnlHint.EnableButtons();
			this.EnableControlsOnDesignMode();
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// Invalid or unsolvable designs are rejected outright. A design with several solutions
			// needs confirmation, with No as the default button; any other status is accepted.
			Syrobex.iSuDoKu.PuzzleStatusEx puzzleStatusEx = CheckPuzzleStatusEx(this._puzzleState);
			if (puzzleStatusEx == Syrobex.iSuDoKu.PuzzleStatusEx.InvalidPuzzle || puzzleStatusEx == Syrobex.iSuDoKu.PuzzleStatusEx.UnsolvablePuzzle)
			{
				System.Windows.Forms.MessageBox.Show(this, string.Format(Syrobex.iSuDoKu.Utilities.ResourceHelper.DesignPuzzleErrorText, System.Environment.NewLine), Syrobex.iSuDoKu.Utilities.ResourceHelper.ErrorText, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
				return;
			}
			if (puzzleStatusEx == Syrobex.iSuDoKu.PuzzleStatusEx.MultipleSolutionPuzzle && System.Windows.Forms.DialogResult.No == System.Windows.Forms.MessageBox.Show(this, string.Format(Syrobex.iSuDoKu.Utilities.ResourceHelper.DesignPuzzleWarningText, System.Environment.NewLine), Syrobex.iSuDoKu.Utilities.ResourceHelper.WarningText, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Exclamation, System.Windows.Forms.MessageBoxDefaultButton.Button2))
			{
				return;
			}
			// A clone of the panel's current grid becomes both _puzzleState and the panel's
			// original, so later play starts from the finished design.
			PuzzleState puzzleState = (PuzzleState)this.pnlSuDoKu.CurrentPuzzle.Clone();
			this._puzzleState = puzzleState;
			this.pnlSuDoKu.OriginalPuzzle = puzzleState;
			this.RestoreNormalMode();
			this.AfterPuzzleNewedOrLoaded(false);
			// Offers to save the accepted design, with Yes as the default button.
			if (System.Windows.Forms.DialogResult.Yes == System.Windows.Forms.MessageBox.Show(this, Syrobex.iSuDoKu.Utilities.ResourceHelper.DesignPuzzleSaveText, Syrobex.iSuDoKu.Utilities.ResourceHelper.WarningText, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Exclamation, System.Windows.Forms.MessageBoxDefaultButton.Button1))
			{
				this.SavePuzzle();
			}
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			PuzzleState puzzleState = this._puzzleState;
			// Asks for confirmation only when a non-empty design exists; a missing or empty grid
			// is discarded without a prompt.
			if (puzzleState == null || CheckPuzzleStatusEx(puzzleState) == Syrobex.iSuDoKu.PuzzleStatusEx.EmptyPuzzle || System.Windows.Forms.MessageBox.Show(this, Syrobex.iSuDoKu.Utilities.ResourceHelper.QuitPuzzleWarningText, Syrobex.iSuDoKu.Utilities.ResourceHelper.WarningText, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Exclamation) != System.Windows.Forms.DialogResult.No)
			{
				PuzzleState current = this._puzzleState;
				if (current != null)
				{
					// The puzzle is disposed and the field nulled, so the panel is then given null
					// for both original and current puzzles and the hint panel shows the
					// empty-puzzle text.
					current.Dispose();
					this._puzzleState = null;
					this.Invalidate();
				}
				this.pnlSuDoKu.OriginalPuzzle = this._puzzleState;
				this.pnlSuDoKu.CurrentPuzzle = this._puzzleState;
				this.RestoreNormalMode();
				this.UpdateHintPanelText(Syrobex.iSuDoKu.HintType.EmptyPuzzle);
			}
		}

		/// <summary>
		/// DisposeResources runs only on an explicit dispose. base.Dispose(true) sits in finally so
		/// the base form is still cleaned up if DisposeResources throws.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					this.DisposeResources();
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
