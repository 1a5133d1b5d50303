/*
 * Solves the current puzzle on request, sets up the main window's buttons and menus, keeps its two
 * difficulty menus in step, and starts a new puzzle through AsyncGeneratorDialog.
 * InitializeControls runs the setup in a fixed order: texts and images first, then the button
 * lists, which later steps read, then button colours, overlays and the board's event hookups.
 * Solving and starting a new puzzle both repeat the licence check until it first succeeds, and
 * close the window when it fails. Solving and the undo and redo buttons share _undoStack and
 * _redoStack: solving clears redo and pushes the solved board, and EnableUndoAndRedoButtons reads
 * both counts.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using Syrobex.iSudoku;
using Syrobex.iSudoku.Controls;
using Syrobex.iSudoku.ElementType;
using Syrobex.iSudoku.Utilities;

namespace Syrobex.iSudoku
{
    public partial class FormMain : Form
    {
        /// <summary>
        /// Runs the solver with brute force switched on, shows its grid locked, stops the timer and
        /// records the result as a new undo entry. Nothing happens when the board has no puzzle or
        /// is already finished.
        /// </summary>
        private void miSolvePuzzle_Click(object sender, EventArgs e) {
            // _licenseChecked turns true only on a passing check, and from then on the check is
            // skipped. A failure sets the registration status to InvalidLicense and closes the
            // main window.
            if (!this._licenseChecked) {
                bool flag = CommonFunctions.CheckValidLicense();
                this._licenseChecked = flag;
                if (!flag) {
                    Preferences.RegistrationStatus = RegistrationStatus.InvalidLicense;
                    this.Close();
                    return;
                }
            }

            this.HideDialerPad();
            // With MsgSolveAll set, the user is asked first; No stops here, and Yes, the default
            // button, goes on.
            if (Preferences.MsgSolveAll && (DialogResult.No == MessageBox.Show(this, ResourceHelper.SolveAllWarningText, ResourceHelper.WarningText, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1)))
            {
                return;
            }
            if ((this.pnlSudoku.CurrentPuzzle != null) && !this.pnlSudoku.Finished)
            {
                SolverResults results;
                // Brute force is forced on for this one call and the user's setting is put back
                // straight after, so _solverOptions keeps its own value for every later use.
                bool allowBruteForce = this._solverOptions.AllowBruteForce;
                this._solverOptions.AllowBruteForce = true;
                results = Solver.Solve(this.pnlSudoku.CurrentPuzzle, this._solverOptions);
                this._solverOptions.AllowBruteForce = allowBruteForce;

                // When the solver gives up, CheckPuzzleStatusEx on _puzzleState chooses the hint:
                // InvalidPuzzle and UnsolvablePuzzle get the NewPuzzle hint, and every other
                // status gets FinishedByUserAndFail.
                if (results.Status != PuzzleStatus.Solved) {
                    PuzzleStatusEx puzzleStatusEx =
                        (this.CheckPuzzleStatusEx(this._puzzleState));

                    switch (puzzleStatusEx) {
                        case PuzzleStatusEx.InvalidPuzzle:
                        case PuzzleStatusEx.UnsolvablePuzzle:
                            this.UpdateHintPanelText(HintType.NewPuzzle);
                            break;
                        default:
                            this.UpdateHintPanelText(HintType.FinishedByUserAndFail);
                            break;
                    }
                }
                else {
                    this.UpdateHintPanelText(HintType.SolvedByBruteForce);
                }

                // The solver's grid replaces the board whether or not it was solved, and the board
                // is then locked.
                this.pnlSudoku.CurrentPuzzle = results.Puzzle;
                this.pnlSudoku.Lock = true;

                ClearMessageRelatedParams();

                this.pnlSudoku.Invalidate();
                this.timerPuzzle.Stop();
                this.timerPuzzle.Enabled = false;

                // Redo is cleared because it no longer follows the new board. The entry copies the
                // board and its candidates, holds no hint message, and becomes the newest undo
                // step.
                this._redoStack.Clear();
                CurrentPuzzleState state = new CurrentPuzzleState(this.pnlSudoku.CurrentPuzzle, this.pnlSudoku.PossibleCandidates,
                    this.pnlHint.StatusText, null, this._stepInfo);
                this._undoStack.Push(state);
                EnableUndoAndRedoButtons();

                CheckSolveButtonStatus();
                this.InitializeStepInfo();
                // _helped stays set until InitializeParamsOnNewPuzzle clears it for the next
                // puzzle.
                this._helped = true;
            }
        }

        #region Setup controls

        /// <summary>
        /// Unchecks every number button except causeControl. Equals here compares the button
        /// objects themselves. A button that is already unchecked raises no CheckedChanged, because
        /// Checked ignores an unchanged value.
        /// </summary>
        private void UncheckAllNumberModes(object causeControl) {
            foreach (TextStatefulButton item in this._numberButtons) {
                if (!item.Equals(causeControl)) {
                    item.Checked = false;
                }
            }
        }

        /// <summary>
        /// Does the same for the pen and pencil buttons, leaving causeControl as it is.
        /// </summary>
        private void UncheckAllInputButtonModes(object causeControl) {
            foreach (TextStatefulButton item in this._inputButtons) {
                if (!item.Equals(causeControl)) {
                    item.Checked = false;
                }
            }
        }

        /// <summary>
        /// Unchecks causeControl itself. It throws InvalidCastException unless causeControl is a
        /// TextStatefulButton.
        /// </summary>
        private void UncheckToolButtonModes(object causeControl) {
            TextStatefulButton t = (TextStatefulButton) causeControl;
            t.Checked = false;
        }

        /// <summary>
        /// Categories select the shadow colour: 0 blue, 1 red, 2 the assist panel's back colour,
        /// and 3 the hint panel's back colour with Brightness 90. Any other category keeps the
        /// current shadow. Entries that are not TextStatefulButton are skipped.
        /// </summary>
        private void SetupTextStatefulButtonImages(IList buttons, int category) {
            foreach (Control control in buttons) {
                TextStatefulButton b = control as TextStatefulButton;
                if (b != null) {
                    switch (category) {
                        case 0:
                            b.ShadowColor = Color.Blue;
                            break;

                        case 1:
                            b.ShadowColor = Color.Red;
                            break;

                        case 2:
                            b.ShadowColor = this.pnlAssist.BackColor;
                            break;

                        case 3:
                            b.ShadowColor = this.pnlHint.BackColor;
                            // Brightness is set before BackImage, so the image rebuilt last
                            // already uses 90. That gives an adjust rate of (90 - 100) / 200 =
                            // -0.05.
                            b.Brightness = 90;
                            break;
                    }
                    b.BackImage = ResourceHelper.ButtonBackImage;
                    // TextStatefulButton enables SupportsTransparentBackColor in its constructor,
                    // so Transparent is accepted here.
                    b.BackColor = Color.Transparent;
                }
            }
        }

        #endregion

        #region Picture and Main Menu clicking

        /// <summary>
        /// The other number buttons are unchecked before CurrentNumber is set, so this button's
        /// number is the value left in place. int.Parse requires every number button's Text to be a
        /// number; btn0's text would parse to 0. The number is set whether the button is checked or
        /// unchecked.
        /// </summary>
        private void numberButton_CheckedChanged(object sender, EventArgs e) {
            TextStatefulButton buttonClicked = (TextStatefulButton) sender;
            if (buttonClicked.Checked) {
                this.UncheckAllNumberModes(buttonClicked);
            }
            this.pnlSudoku.CurrentNumber = int.Parse(buttonClicked.Text);
            this.pnlSudoku.Invalidate();

            this.HideDialerPad();
        }

        /// <summary>
        /// Does nothing while pnlSudoku is null.
        /// </summary>
        private void HideDialerPad()
        {
            if (this.pnlSudoku != null)
                this.pnlSudoku.HideDialerPad();
        }

        /// <summary>
        /// The other input buttons are unchecked first. The mode is then taken from sender's Name:
        /// btnPen selects pen mode, btnPencil selects pencil mode, and any other name leaves
        /// InputMode unchanged. This happens whether sender is checked or not.
        /// </summary>
        private void inputButton_CheckedChanged(object sender, EventArgs e)
        {
            TextStatefulButton buttonClicked = (TextStatefulButton) sender;
            if (buttonClicked.Checked) {
                UncheckAllInputButtonModes(buttonClicked);
            }
            if (buttonClicked.Name == btnPen.Name) {
                Preferences.InputMode = InputMode.PenMode;
            } else if (buttonClicked.Name == btnPencil.Name) {
                Preferences.InputMode = InputMode.PencilMode;
            }

            this.HideDialerPad();
        }

        /// <summary>
        /// TextStatefulButton toggles Checked in OnClick before raising Click, so this clears any
        /// check the click just made. Tool buttons therefore act as plain push buttons.
        /// </summary>
        private void toolButton_Clicked(object sender, EventArgs e) {
            TextStatefulButton buttonClicked = (TextStatefulButton) sender;
            buttonClicked.Checked = false;
        }

        /// <summary>
        /// The difficulty's enum value is the item's position in both drop-down lists;
        /// miDifficulty_CheckedChanged relies on the same mapping in reverse. Invalid falls back to
        /// position 2, labelled Medium. This only checks an item and unchecks none.
        /// </summary>
        private void SetDifficulty() {
            int i = (int) Preferences.PuzzleDifficulty;
            if (Preferences.PuzzleDifficulty == PuzzleDifficulty.Invalid) {
                i = 2;
            }

            ToolStripMenuItem item2 = (ToolStripMenuItem) this.toolDDBtnDifficulty.DropDownItems[i];
            if (item2 != null) {
                item2.Checked = true;
                item2.CheckState = CheckState.Checked;
            }
            ToolStripMenuItem item1 = (ToolStripMenuItem) this.setDifficultyToolStripMenuItem.DropDownItems[i];
            if (item1 != null) {
                item1.Checked = true;
                item1.CheckState = CheckState.Checked;
            }
        }

        /// <summary>
        /// Finds which of the two difficulty menus holds sender, checks sender alone in that menu,
        /// checks the item at the same position in the other menu, and stores that position as the
        /// difficulty. For example, picking the third toolbar item leaves b false, so selectedIndex
        /// becomes 2, the menu bar's third item is checked, and PuzzleDifficulty becomes
        /// (PuzzleDifficulty)2.
        /// </summary>
        private void miDifficulty_CheckedChanged(object sender, EventArgs e) {
            ToolStripItemCollection items;
            int i;
            int selectedIndex = -1;
            int index = 0;
            ToolStripItemCollection itemCollection =
                this.setDifficultyToolStripMenuItem.DropDownItems;
            bool b = false;
            for (i = 0; i < itemCollection.Count; i++) {
                if (sender == itemCollection[i]) {
                    b = true;
                    break;
                }
            }
            if (!b) {
                itemCollection = this.toolDDBtnDifficulty.DropDownItems;
            }

            // The cast in foreach needs every item in the list to be a ToolStripMenuItem; a
            // separator would throw.
            foreach (ToolStripMenuItem item in itemCollection) {
                if (item != sender) {
                    item.Checked = false;
                    item.CheckState = CheckState.Unchecked;
                }
                else {
                    item.Checked = true;
                    item.CheckState = CheckState.Checked;
                    selectedIndex = index;
                }
                index++;
            }
            // The mirrored menu is the one sender is not in.
            if (!b) {
                items = this.setDifficultyToolStripMenuItem.DropDownItems;
            }
            else {
                items = this.toolDDBtnDifficulty.DropDownItems;
            }
            for (i = 0; i < items.Count; i++) {
                ToolStripMenuItem item2 = (ToolStripMenuItem) items[i];
                if (i != selectedIndex) {
                    item2.Checked = false;
                    item2.CheckState = CheckState.Unchecked;
                }
                else
                {
                    item2.Checked = true;
                    item2.CheckState = CheckState.Checked;
                }
            }
            // A sender found in neither menu leaves selectedIndex at -1. By this point both menus
            // are already fully unchecked.
            if (selectedIndex == -1) {
                throw new ArgumentOutOfRangeException("Difficulty Changed");
            }
            Preferences.PuzzleDifficulty = (PuzzleDifficulty) selectedIndex;
        }

        #endregion

        #region InitializeControls

        /// <summary>
        /// Sets localized texts on the toolbar buttons, the toolbar difficulty list and the hint
        /// panel's OK and Cancel buttons.
        /// </summary>
        private void AddToolButtonsTexts() {
            this.toolbtnNew.Text = ResourceHelper.NewText;
            this.toolbtnLoad.Text = ResourceHelper.LoadText;
            this.toolbtnSave.Text = ResourceHelper.SaveText;
            this.toolbtnRestart.Text = ResourceHelper.RMenuRestartText;
            this.toolDDBtnDifficulty.Text = ResourceHelper.DifficultyText;
            this.toolbtnOptions.Text = ResourceHelper.OptionsText;
            this.toolbtnHelp.Text = ResourceHelper.HelpText;

            this.veryEasyToolStripMenuItem1.Text = ResourceHelper.VeryEasyText;
            this.easyToolStripMenuItem1.Text = ResourceHelper.EasyText;
            this.mediumToolStripMenuItem1.Text = ResourceHelper.MediumText;
            this.hardToolStripMenuItem1.Text = ResourceHelper.HardText;
            this.veryHardToolStripMenuItem1.Text = ResourceHelper.VeryHardText;

            this.btnOK.Text = ResourceHelper.FinishText;
            this.btnCancel.Text = ResourceHelper.CancelText;
        }

        /// <summary>
        /// Sets images on the same toolbar items. The five difficulty items get the same images as
        /// their counterparts on the menu bar.
        /// </summary>
        private void AddToolButtonsImages() {
            this.toolbtnNew.Image = ResourceHelper.NewImage;
            this.toolbtnLoad.Image = ResourceHelper.LoadImage;
            this.toolbtnSave.Image = ResourceHelper.SaveImage;
            this.toolbtnRestart.Image = ResourceHelper.RestartImage;
            this.toolDDBtnDifficulty.Image = ResourceHelper.DifficultyImage;
            this.toolbtnOptions.Image = ResourceHelper.OptionsImage;
            this.toolbtnHelp.Image = ResourceHelper.HelpImage;

            this.veryEasyToolStripMenuItem1.Image = ResourceHelper.VeryEasyImage;
            this.easyToolStripMenuItem1.Image = ResourceHelper.EasyImage;
            this.mediumToolStripMenuItem1.Image = ResourceHelper.MediumImage;
            this.hardToolStripMenuItem1.Image = ResourceHelper.HardImage;
            this.veryHardToolStripMenuItem1.Image = ResourceHelper.VeryHardImage;
        }

        /// <summary>
        /// Reuses _message when it exists, and clears both logic action sets of
        /// MessageActionAnalyzer. Only when initializePuzzle is true does it dispose _puzzleState
        /// and set it to null. For that reason miNewPuzzle_Click calls it before assigning the
        /// generated state.
        /// </summary>
        private void InitializeParamsOnNewPuzzle(bool initializePuzzle) {
            if (this._message != null) {
                this._message.Clear();
            }
            else {
                this._message = new SudokuMessage();
            }
            Utilities.MessageActionAnalyzer.CLogicAction.ClearAll();
            Utilities.MessageActionAnalyzer.DLogicAction.ClearAll();

            if (initializePuzzle) {
                if (this._puzzleState != null) {
                    this._puzzleState.Dispose();
                    this._puzzleState = null;
                }
            }

            this._hintCounts = 0;
            _helped = false;
        }

        /// <summary>
        /// Undo is enabled only with two or more entries on the undo stack, and redo with one or
        /// more on the redo stack. A disabled button is also drawn at Brightness 0, half
        /// brightness, while an enabled one uses 90.
        /// </summary>
        private void EnableUndoAndRedoButtons() {
            bool flag = this._undoStack.Count > 1;
            this.undoButton.Brightness = flag ? 90 : 0;
            this.undoButton.Enabled = flag;

            flag = this._redoStack.Count > 0;
            this.redoButton.Brightness = flag ? 90 : 0;
            this.redoButton.Enabled = flag;
        }

        /// <summary>
        /// Buttons may sit in more than one list; btnPen, for example, is in both _controlButtons
        /// and _inputButtons. _numberButtons holds btn0 to btn9 in order. InitializeControls builds
        /// these lists before any step that walks them.
        /// </summary>
        private void PrepareControlsLists() {
            this._controlButtons = new ArrayList();
            this._controlButtons.Add(this.btnPen);
            this._controlButtons.Add(this.btnPencil);
            this._controlButtons.Add(this.undoButton);
            this._controlButtons.Add(this.redoButton);
            this._controlButtons.Add(this.candidateButton);
            this._controlButtons.Add(this.hintButton);
            this._controlButtons.Add(this.solveButton);
            this._controlButtons.Add(this.configButton);

            this._numberButtons = new ArrayList();
            this._numberButtons.Add(this.btn0);
            this._numberButtons.Add(this.btn1);
            this._numberButtons.Add(this.btn2);
            this._numberButtons.Add(this.btn3);
            this._numberButtons.Add(this.btn4);
            this._numberButtons.Add(this.btn5);
            this._numberButtons.Add(this.btn6);
            this._numberButtons.Add(this.btn7);
            this._numberButtons.Add(this.btn8);
            this._numberButtons.Add(this.btn9);

            this._inputButtons = new ArrayList();
            this._inputButtons.Add(this.btnPen);
            this._inputButtons.Add(this.btnPencil);

            this._toolButtons = new ArrayList();
            this._toolButtons.Add(this.undoButton);
            this._toolButtons.Add(this.redoButton);
            this._toolButtons.Add(this.candidateButton);
            this._toolButtons.Add(this.hintButton);
            this._toolButtons.Add(this.solveButton);
            this._toolButtons.Add(this.configButton);

            this._hintButtons = new ArrayList();
            this._hintButtons.Add(this.btnOK);
            this._hintButtons.Add(this.btnCancel);
        }

        /// <summary>
        /// btn0 and the hint panel's Cancel button share the erase image. The config button's image
        /// comes from SetConfigButtonImage.
        /// </summary>
        private void SetupControlsOverlayImages() {
            this.btnPen.OverlayImage = ResourceHelper.ButtonPenImage;
            this.btnPencil.OverlayImage = ResourceHelper.ButtonPencilImage;
            this.btn0.OverlayImage = ResourceHelper.ButtonEraseImage;

            this.undoButton.OverlayImage = ResourceHelper.ButtonUndoImage;
            this.redoButton.OverlayImage = ResourceHelper.ButtonRedoImage;
            this.candidateButton.OverlayImage = ResourceHelper.ButtonAutoUpdateCandidatesImage;
            this.hintButton.OverlayImage = ResourceHelper.ButtonHintImage;
            this.solveButton.OverlayImage = ResourceHelper.ButtonSolveImage;

            this.btnOK.OverlayImage = ResourceHelper.FinishImage;
            this.btnCancel.OverlayImage = ResourceHelper.ButtonEraseImage;

            this.SetConfigButtonImage();
        }

        /// <summary>
        /// Sets localized texts on the menu bar, then the checks that depend on preferences, then
        /// the texts and tooltips of the second set of menu items.
        /// </summary>
        private void InitializeMenuTexts() {
            this.designPuzzleToolStripMenuItem.Text = ResourceHelper.DesignPuzzleText;

            this.puzzleToolStripMenuItem.Text = ResourceHelper.MenuPuzzleText;
            this.newToolStripMenuItem.Text = ResourceHelper.MenuNewPuzzleText;
            this.setDifficultyToolStripMenuItem.Text = ResourceHelper.MenuSetDifficultyText;
            this.veryEasyToolStripMenuItem.Text = ResourceHelper.VeryEasyText;
            this.easyToolStripMenuItem.Text = ResourceHelper.EasyText;
            this.normalToolStripMenuItem.Text = ResourceHelper.MediumText;
            this.hardToolStripMenuItem.Text = ResourceHelper.HardText;
            this.veryHardToolStripMenuItem.Text = ResourceHelper.VeryHardText;
            this.openToolStripMenuItem.Text = ResourceHelper.MenuOpenPuzzleText;
            this.saveToolStripMenuItem.Text = ResourceHelper.MenuSavePuzzleText;
            this.restartPuzzleToolStripMenuItem.Text = ResourceHelper.MenuRestartPuzzleText;
            this.propertiesToolStripMenuItem.Text = string.Format("{0}...", ResourceHelper.PuzzleInfoText);
            this.exitToolStripMenuItem.Text = ResourceHelper.MenuExitText;

            this.toolsStripMenuItem.Text = ResourceHelper.MenuToolsText;
            this.savePuzzleAsImageToolStripMenuItem.Text = ResourceHelper.SaveImageAsText;
            this.autoupdateCandidatesToolStripMenuItem1.Text = ResourceHelper.RMenuAutoUpdateCanText;
            this.clearAllCandidatesToolStripMenuItem.Text = ResourceHelper.ClearAllCandidatesText;
            this.inputToolStripMenuItem.Text = ResourceHelper.OptionInputText;
            this.useRButtonToInputCandidatesToolStripMenuItem.Text = ResourceHelper.RBtnInputCandidatesText;
            this.allowKeyboardInputToolStripMenuItem.Text = ResourceHelper.OptionInputAllowKeyboardText;
            this.doNotUseDialerPadToolStripMenuItem.Text = ResourceHelper.DoNotUseDialerPadText;
            this.useDialerPadToolStripMenuItem.Text = ResourceHelper.OptionInputShowDialerPadText;
            this.allowMultiNumberInputToolStripMenuItem.Text = ResourceHelper.OptionInputAllowMultipleInputText;
            this.noAnimationToolStripMenuItem.Text = ResourceHelper.NoAnimationText;
            this.fadeEffectToolStripMenuItem.Text = ResourceHelper.OptionInputFIFOText;
            this.radiateToolStripMenuItem.Text = ResourceHelper.OptionInputSpokeText;
            this.spinToolStripMenuItem.Text = ResourceHelper.OptionInputSpiralText;
            this.highlightAllValuesToolStripMenuItem.Text = ResourceHelper.FilterForValueText;
            this.highlightAllCandidatesToolStripMenuItem.Text = ResourceHelper.FilterForCandidatesText;
            this.copyToolStripMenuItem.Text = ResourceHelper.CopyText;
            this.copyAsImageToolStripMenuItem.Text = ResourceHelper.CopyAsImageText;
            this.pasteToolStripMenuItem.Text = ResourceHelper.PasteText;

            this.solvePuzzleStripMenuItem.Text = ResourceHelper.MenuSolvePuzzleText;

            this.optionsToolStripMenuItem.Text = ResourceHelper.OptionsText;
            this.languageToolStripMenuItem.Text = ResourceHelper.LanguageText;
            this.englishToolStripMenuItem.Text = ResourceHelper.EnglishText;
            this.simplifiedChineseToolStripMenuItem.Text = ResourceHelper.SimplifiedChineseText;
            this.traditionalChineseToolStripMenuItem.Text = ResourceHelper.TraditionalChineseText;

            this.helpToolStripMenuItem.Text = ResourceHelper.HelpText;
            this.helpTopicsToolStripMenuItem.Text = ResourceHelper.MenuHelpTopicsText;
            this.enterRegistrationCodeToolStripMenuItem.Text = string.Format("{0}...", ResourceHelper.EnterNameAndKeyText);
            this.webSiteToolStripMenuItem.Text = ResourceHelper.VisitAuthorWebSiteText;
            this.aboutToolStripMenuItem.Text = ResourceHelper.MenuAboutText;

            this.SetLanguageCheck();

            this.SetMenuToolItemChecked();

            // The registration entry stays visible for every status except Registered.
            bool enabled = Preferences.RegistrationStatus == RegistrationStatus.Registered;
            this.enterRegistrationCodeToolStripMenuItem.Visible = !enabled;

            this.autoUpdateCandidatesToolStripMenuItem.Text = ResourceHelper.RMenuAutoUpdateCanText;
            this.clearAllCandidatesRToolStripMenuItem.Text = ResourceHelper.ClearAllCandidatesText;
            this.filterOnValueToolStripMenuItem.Text = ResourceHelper.FilterForValueText;
            this.filterOnCandidatesToolStripMenuItem.Text = ResourceHelper.FilterForCandidatesText;
            this.restartPuzzleToolStripMenuItem1.Text = ResourceHelper.RMenuRestartText;
            this.solvePuzzleToolStripMenuItem.Text = ResourceHelper.RMenuSolveText;
            this.puzzleInfoToolStripMenuItem.Text = string.Format("{0}...", ResourceHelper.PuzzleInfoText);

            this.autoUpdateCandidatesToolStripMenuItem.ToolTipText = ResourceHelper.TTRMenuAutoUpdateCanText;
            this.restartPuzzleToolStripMenuItem1.ToolTipText = ResourceHelper.RMenuRestartText;
            this.solvePuzzleToolStripMenuItem.ToolTipText = ResourceHelper.RMenuSolveText;
            this.puzzleInfoToolStripMenuItem.ToolTipText = ResourceHelper.PuzzleInfoText;
            this.SetRMenuItemChecked();
        }

        private void InitializeMenuImages() {
            this.newToolStripMenuItem.Image = ResourceHelper.NewImage;
            this.openToolStripMenuItem.Image = ResourceHelper.LoadImage;
            this.saveToolStripMenuItem.Image = ResourceHelper.SaveImage;
            this.setDifficultyToolStripMenuItem.Image = ResourceHelper.DifficultyImage;
            this.veryEasyToolStripMenuItem.Image = ResourceHelper.VeryEasyImage;
            this.easyToolStripMenuItem.Image = ResourceHelper.EasyImage;
            this.normalToolStripMenuItem.Image = ResourceHelper.MediumImage;
            this.hardToolStripMenuItem.Image = ResourceHelper.HardImage;
            this.veryHardToolStripMenuItem.Image = ResourceHelper.VeryHardImage;
            this.optionsToolStripMenuItem.Image = ResourceHelper.OptionsImage;
            this.helpTopicsToolStripMenuItem.Image = ResourceHelper.HelpImage;
        }

        /// <summary>
        /// Checks only the item for the current language and unchecks none. A language outside
        /// these three checks nothing.
        /// </summary>
        private void SetLanguageCheck() {
            if (Preferences.Language == LanguageName.English) {
                this.englishToolStripMenuItem.Checked = true;
            }
            else if (Preferences.Language == LanguageName.SimplifiedChinese) {
                this.simplifiedChineseToolStripMenuItem.Checked = true;
            }
            else if (Preferences.Language == LanguageName.TraditionalChinese) {
                this.traditionalChineseToolStripMenuItem.Checked = true;
            }
        }

        /// <summary>
        /// The button lists must exist before the handler calls and colour setup that read them.
        /// Each button's shadow and back image are set before its overlay.
        /// </summary>
        private void InitializeControls() {
            this.Icon = ResourceHelper.MainIcon;

            this.AddToolButtonsTexts();
            this.AddToolButtonsImages();
            this.InitializeMenuTexts();
            this.InitializeMenuImages();
            this.PrepareControlsLists();

            this.SetDifficulty();

            // Calling the handlers directly sets the starting number from btn1 and switches to pen
            // mode, without changing either button's Checked.
            this.numberButton_CheckedChanged(this.btn1, EventArgs.Empty);
            this.inputButton_CheckedChanged(this.btnPen, EventArgs.Empty);
            this.SetupTextStatefulButtonImages(this._numberButtons, 0);
            this.SetupTextStatefulButtonImages(this._inputButtons, 1);
            this.SetupTextStatefulButtonImages(this._toolButtons, 2);
            this.SetupTextStatefulButtonImages(this._hintButtons, 3);

            this.SetToolButtonsBrightness();
            
            this.SetupControlsOverlayImages();

            this.EnablePenPencilButtonAndContextMenu();

            // The board's events are subscribed only after the buttons are fully set up.
            pnlSudoku.UserFinished += pnlSudoku_onUserFinished;
            pnlSudoku.PuzzleChanging += pnlSudoku_PuzzleChanging;
            pnlSudoku.PuzzleChanged += pnlSudoku_PuzzleChanged;
            pnlSudoku.DesignPuzzleChanged += OnDesignPuzzleChanged;
            this.SetToolTips();
            this.SetRMenuItemChecked();

            // Setting Checked raises CheckedChanged only when the preference differs from the
            // button's current state.
            this.candidateButton.Checked = Preferences.AutoUpdateCandidates;
            this.EnableAllItems();

            // Needed for form level key capturing
            this.KeyPreview = true;
        }

        #endregion InitializeControls

        #region File operations

        /// <summary>
        /// Starts a new puzzle after the licence check. Yes to the save prompt saves and continues,
        /// No continues without saving, and Cancel stops with the current game untouched.
        /// </summary>
        private void miNewPuzzle_Click(object sender, EventArgs e) {
            if (!this._licenseChecked) {
                bool flag = CommonFunctions.CheckValidLicense();
                this._licenseChecked = flag;
                if (!flag) {
                    Preferences.RegistrationStatus = RegistrationStatus.InvalidLicense;
                    this.Close();
                    return;
                }
            }
            this.HideDialerPad();
            DialogResult dlgResult = this.PromptToSave();
            if (dlgResult == DialogResult.Yes) {
                this.SavePuzzle();
            }
            else if (dlgResult == DialogResult.Cancel) {
                return;
            }

            AsyncGeneratorDialog dlg = new AsyncGeneratorDialog();
            // Cancel comes from the dialog's Cancel button or its close box. The current game then
            // stays as it is; a run still in progress is asked to stop, and its result is ignored.
            if (dlg.ShowDialog() == DialogResult.Cancel) {
                dlg.Dispose();
                return;
            }
            // The old state is disposed here, before dlg.State takes its place.
            this.InitializeParamsOnNewPuzzle(true);
            // The state is read before the dialog is disposed. After OK, State holds the generated
            // puzzle.
            this._puzzleState = dlg.State;
            dlg.Dispose();
            this.pnlSudoku.OriginalPuzzle = this._puzzleState;
            this.AfterPuzzleNewedOrLoaded(false);
        }

        private void tinyToolStripMenuItem_Click(object sender, EventArgs e) {
        }

        private void smallToolStripMenuItem_Click(object sender, EventArgs e) {
        }

        #endregion File operations
    }
}
