/*
 * Main-window handlers for the Sudoku board panel, its button groups and its menus. The solve
 * button runs the solver, shows the result, locks the board and pushes that state onto the undo
 * stack. Number and pen/pencil buttons act as radio groups that tell the panel which digit and
 * input mode to use. The two difficulty drop-downs mirror each other by item position, and the
 * checked position becomes Preferences.PuzzleDifficulty. InitializeControls must build the button
 * lists before it calls the button handlers that walk them; it then fills localized texts and skin
 * images and subscribes to the panel's puzzle events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Threading;
using Syrobex.SuDoKu.AlgorithmUtility;
using Syrobex.SuDoKu.Algorithm;
using Syrobex.SuDoKu.ElementType;
using Syrobex.iSuDoKu;
using Syrobex.iSuDoKu.Controls;
using Syrobex.iSuDoKu.ElementType;
using Syrobex.iSuDoKu.Utilities;
using Syrobex.iSuDoKu.Utilities.Threading;
using ResourceHelper = Syrobex.iSuDoKu.Utilities.ResourceHelper;
using Syrobex.iSuDoKu.ElementType.RegistrationAction;
using Syrobex.iSuDoKu.Utilities.Management;
using System.Management;


namespace Syrobex.iSuDoKu
{
	/// <summary>
	/// Summary description for FormMain.
	/// </summary>
	public partial class FormMain : System.Windows.Forms.Form
	{
		#region ToolBtns/
		private void toolsSolve_Click(object sender, System.EventArgs e)
		{
			// The dialer pad is closed first, even if registration or the confirmation stops the
			// solve.
			HideDialerPad();
			if (CheckRegistration())
			{
				// The warning is shown only when Preferences.MsgSolveAll is on; answering No
				// leaves the puzzle untouched.
				if( Preferences.MsgSolveAll && 
					DialogResult.No == MessageBox.Show(this, ResourceHelper.SolveAllWarningText, ResourceHelper.WarningText,
					MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1) )
					return;

				// Solving is skipped when no puzzle is loaded or the panel already reports
				// Finished.
				if (pnlSuDoKu.CurrentPuzzle != null && !pnlSuDoKu.Finished)
				{
					#region Solve/

					PuzzleState state = pnlSuDoKu.CurrentPuzzle;

					SolverResults results;
					SolverOptions options = _solverOptions;
					// The old AllowBruteForce value is kept so that _solverOptions gets it back
					// right after Solve returns.
					bool oldBruteForceOptions = options.AllowBruteForce;
					options.AllowBruteForce = true;

					results = Solver.Solve(state, _solverOptions);
					_solverOptions.AllowBruteForce = oldBruteForceOptions;

					// Each outcome gets its own hint. A failed solve is judged by the status of
					// _puzzleState: an invalid or unsolvable puzzle gets the NewPuzzle hint,
					// anything else gets FinishedByUserAndFail.
					if (results.Status != PuzzleStatus.Solved)
					{
						PuzzleStatusEx status = CheckPuzzleStatusEx(_puzzleState);
						if (status == PuzzleStatusEx.InvalidPuzzle || 
							status == PuzzleStatusEx.UnsolvablePuzzle )
						{
							UpdateHintPanelText(HintType.NewPuzzle);
						}
						else
						{
							UpdateHintPanelText(HintType.FinishedByUserAndFail);
						}
					}
					else
					{
						UpdateHintPanelText(HintType.SolvedByBruteForce);
					}
					// results.Puzzle is shown whether or not the solve worked. Locking the panel
					// and stopping the timer end play on this puzzle.
					pnlSuDoKu.CurrentPuzzle = results.Puzzle;
					pnlSuDoKu.Lock = true;
					ClearMessageRelatedParams();
					pnlSuDoKu.Invalidate();
					timerPuzzle.Stop();
					timerPuzzle.Enabled = false;
					// Redo history is cleared because the solved board is a new branch; the pushed
					// state holds the board, candidates, hint text and current step info, which
					// InitializeStepInfo then resets.
					_redoStack.Clear();
					SuDoKuPanel p = pnlSuDoKu;
					CurrentPuzzleState state2 =
						new CurrentPuzzleState(p.CurrentPuzzle, p.PossibleCandidates, pnlHint.StatusText, null, _stepInfo);
					_undoStack.Push(state2);
					EnableUndoAndRedoButtons();
					CheckSolveButtonStatus();
					InitializeStepInfo();
					// Marks the game as assisted; InitializeParamsOnNewPuzzle clears this flag
					// again.
					_helped = true;

					#endregion
				}
			}
		}
		/// <summary>
		/// Radio-group behaviour for the number pad: every button except causeControl is unchecked.
		/// Buttons are compared by reference, so a control that is not in _numberButtons unchecks
		/// all of them.
		/// </summary>
		private void UncheckAllNumberModes( object causeControl )
		{
			foreach(TextStatefulButton curButton in _numberButtons)
			{
				if(curButton != causeControl)
				{
					curButton.Checked = false ;
				}
			}

		}
		/// <summary>
		/// Same radio-group rule as UncheckAllNumberModes, for the pen and pencil buttons in
		/// _inputButtons.
		/// </summary>
		private void UncheckAllInputButtonModes( object causeControl )
		{
			foreach(TextStatefulButton curButton in _inputButtons)
			{
				if(curButton != causeControl)
				{
					curButton.Checked = false ;
				}
			}
		}
		private void UncheckToolButtonModes( object causeControl )
		{
			((TextStatefulButton)causeControl).Checked = false;
		}
		/// <summary>
		/// Styles one button group. category 0 gives a blue shadow, 1 red, 2 the assist panel's
		/// back colour, and 3 the hint panel's colour with Brightness 90. Any other value sets only
		/// the shared back image, and controls that are not TextStatefulButton are skipped.
		/// </summary>
		private void SetupTextStatefulButtonImages( IList buttons, int category )
		{
			foreach(Control btn in buttons)
			{
				TextStatefulButton facade = btn as TextStatefulButton ;
				if(null != facade)
				{
					switch( category )
					{
						case 0 :
							facade.ShadowColor = Color.Blue;
							break;
						case 1 :
							facade.ShadowColor = Color.Red;							
							break;
						case 2 :
							facade.ShadowColor = this.pnlAssist.BackColor;
							break;
						case 3 :
							facade.ShadowColor = this.pnlHint.BackColor;
							facade.Brightness = 90;
							break;								
					}
					facade.BackImage = ResourceHelper.ButtonBackImage;
					facade.BackColor = Color.Transparent;
				}
			}
		}
		#endregion
		
		private void numberButton_CheckedChanged(object sender, EventArgs e)
		{
			// Fires on both check and uncheck. Only a check unchecks the rest of the pad;
			// CurrentNumber is set from this button's Text either way.
			TextStatefulButton curButton = (TextStatefulButton)sender ;
			if(true == curButton.Checked)
			{
				UncheckAllNumberModes(curButton) ;
			}
			
			// Every number button's Text must parse as an integer, or int.Parse throws; btn0 also
			// carries the erase overlay image.
			pnlSuDoKu.CurrentNumber = int.Parse(curButton.Text);
			pnlSuDoKu.Invalidate();
			this.HideDialerPad();
		}

		private void HideDialerPad()
		{
			// Guards against pnlSuDoKu being null so every caller can close the pad without
			// checking.
			SuDoKuPanel sudokuControl = this.pnlSuDoKu;
			if(null != sudokuControl)
			{
				sudokuControl.HideDialerPad();
			}
		}

		private void inputButton_CheckedChanged(object sender, EventArgs e)
		{
			TextStatefulButton curButton = (TextStatefulButton)sender;
			if(true == curButton.Checked)
			{
				UncheckAllInputButtonModes(curButton) ;
			}
			// Buttons are matched by Name; a button that is neither pen nor pencil leaves
			// Preferences.InputMode unchanged.
			if(curButton.Name == btnPen.Name)
				Preferences.InputMode = InputMode.PenMode;
			else if(curButton.Name == btnPencil.Name)
				Preferences.InputMode = InputMode.PencilMode;
			
			// 切换后，应该趋于隐藏
			this.HideDialerPad();
		}

		/// <summary>
		/// Resets Checked after each click, so tool buttons behave as push buttons rather than
		/// toggles.
		/// </summary>
		private void toolButton_Clicked(object sender, EventArgs e)
		{
			((TextStatefulButton)sender).Checked = false;
		}

#region Difficulty
		// Sets the initial state of the difficulty level radio buttons.
		private void SetDifficulty()
		{
			// The enum value is used directly as the drop-down index, so the item order in both
			// menus must follow PuzzleDifficulty's values. Invalid falls back to Medium; other
			// items are not unchecked here.
			int final = (int)Preferences.PuzzleDifficulty;
			if (Preferences.PuzzleDifficulty == PuzzleDifficulty.Invalid) //如果不幸的话，使用缺省值
				final = (int)PuzzleDifficulty.Medium;

			// 修改iconCheck工具按钮的选中状态
			ToolStripMenuItem item = toolDDBtnDifficulty.DropDownItems[final] as ToolStripMenuItem;
			if (null != item)
			{
				item.Checked = true;
				item.CheckState = CheckState.Checked;
			}
			// 修改难度菜单设置的选中状态
			item = setDifficultyToolStripMenuItem.DropDownItems[final] as ToolStripMenuItem;
			if (null != item)
			{
				item.Checked = true;
				item.CheckState = CheckState.Checked;
			}
		}

		// 更改难度设置。
		private void difficultyMenuItem_CheckedChanged(object sender, EventArgs e)
		{
			ToolStripMenuItem targetItem;
			ToolStripItemCollection targetCollection;
			// Records whether sender came from the menu-bar drop-down; otherwise it is assumed to
			// come from the toolbar drop-down.
			bool inDDButton = false;
			int checkedIndex = -1;

			#region 从设计方面改进，从此就不必依赖各个Item的Checked情况啦
			targetCollection = this.setDifficultyToolStripMenuItem.DropDownItems;
			for (int i=0; i<targetCollection.Count; i++)
				if (sender == targetCollection[i])
				{
					inDDButton = true;
					break;
				}
			
			if(!inDDButton)
				targetCollection = this.toolDDBtnDifficulty.DropDownItems;

			int index = 0;
			// Checks sender, unchecks the rest of its own collection and records its position.
			// Every item must be a ToolStripMenuItem, since a null cast result would throw.
			foreach (ToolStripItem item in targetCollection )
			{
				targetItem = item as ToolStripMenuItem;

				if (targetItem != sender)
				{
					targetItem.Checked = false;
					targetItem.CheckState = CheckState.Unchecked;
				}
				else 
				{
					targetItem.Checked = true;
					targetItem.CheckState = CheckState.Checked;
					checkedIndex = index;
				}
				index++;
			}

			// 上面选上了之后，再同步另一组Items
			if (!inDDButton)
				targetCollection = this.setDifficultyToolStripMenuItem.DropDownItems;
			else
				targetCollection = this.toolDDBtnDifficulty.DropDownItems;

			// Mirrors the choice into the other collection by position. For example, picking the
			// fourth toolbar item (index 3) checks the fourth menu item and sets PuzzleDifficulty
			// to (PuzzleDifficulty)3, so both lists need the same count and order.
			for (int i=0; i<targetCollection.Count; i++)
			{
				targetItem = targetCollection[i] as ToolStripMenuItem;
				if (i != checkedIndex)
				{
					targetItem.Checked = false;
					targetItem.CheckState = CheckState.Unchecked;
				}
				else 
				{
					targetItem.Checked = true;
					targetItem.CheckState = CheckState.Checked;
				}
			}
			#endregion

			// checkedIndex stays -1 only when sender is in neither collection.
			if (checkedIndex == -1)
				throw new ArgumentOutOfRangeException("Difficulty Changed");

			Preferences.PuzzleDifficulty = (PuzzleDifficulty)checkedIndex;
		}
		#endregion

		#region InitializeControls
		// Localizes the strings on the toolbar buttons according to the current language.
		private void AddToolButtonsTexts()
		{
			toolbtnNew.Text= ResourceHelper.NewText;
			toolbtnLoad.Text = ResourceHelper.LoadText;
			toolbtnSave.Text = ResourceHelper.SaveText;
			toolbtnRestart.Text = ResourceHelper.RMenuRestartText;
			toolDDBtnDifficulty.Text = ResourceHelper.DifficultyText;
			toolbtnOptions.Text = ResourceHelper.OptionsText;
			toolbtnHelp.Text = ResourceHelper.HelpText;


			veryEasyToolStripMenuItem1.Text = ResourceHelper.VeryEasyText;
			easyToolStripMenuItem1.Text = ResourceHelper.EasyText;
			mediumToolStripMenuItem1.Text = ResourceHelper.MediumText;
			hardToolStripMenuItem1.Text = ResourceHelper.HardText;
			veryHardToolStripMenuItem1.Text = ResourceHelper.VeryHardText;

			this.btnOK.Text = ResourceHelper.FinishText;
			this.btnCancel.Text = ResourceHelper.CancelText;

		}

		// Reset the images on the toolbar buttons according to the current skin.
		private void AddToolButtonsImages()
		{
			toolbtnNew.Image = (Image)ResourceHelper.NewImage;
			toolbtnLoad.Image = (Image)ResourceHelper.LoadImage;
			toolbtnSave.Image = (Image)ResourceHelper.SaveImage;
			toolbtnRestart.Image = (Image)ResourceHelper.RestartImage;
			toolDDBtnDifficulty.Image = (Image)ResourceHelper.DifficultyImage;
			toolbtnOptions.Image = (Image)ResourceHelper.OptionsImage;
			toolbtnHelp.Image = (Image)ResourceHelper.HelpImage;


			veryEasyToolStripMenuItem1.Image = (Image)ResourceHelper.VeryEasyImage;
			easyToolStripMenuItem1.Image = (Image)ResourceHelper.EasyImage;
			mediumToolStripMenuItem1.Image = (Image)ResourceHelper.MediumImage;
			hardToolStripMenuItem1.Image = (Image)ResourceHelper.HardImage;
			veryHardToolStripMenuItem1.Image = (Image)ResourceHelper.VeryHardImage;
		}

		// Initializes state variables that hold the status of the puzzle and main window.
		// <param name="initializePuzzle">whether to initialize the puzzle state</param>
		private void InitializeParamsOnNewPuzzle(bool initializePuzzle)
		{
			// The message object is reused when it exists, so its references stay valid across
			// puzzles.
			if (_message != null)
			{
				_message.Clear();
			}
			else
			{
				_message = new SuDoKuMessage();
			}
			Utilities.MessageActionAnalyzer.CLogicAction.ClearAll();
			Utilities.MessageActionAnalyzer.DLogicAction.ClearAll();

			// The old puzzle state is disposed only when the caller asks; otherwise _puzzleState
			// stays as it is.
			if (initializePuzzle)
			{
				if (_puzzleState != null)
				{
					_puzzleState.Dispose();
					_puzzleState = null;
				}
			}
			_hintCounts = 0;
			_helped = false;
		}

		private void EnableUndoAndRedoButtons()
		{
			// Undo needs more than one entry because the bottom entry is the base state to return
			// to. For example, one push onto a stack of one makes Count 2 and enables undo; redo
			// needs any entry at all.
			bool undoEnable = (_undoStack.Count > 1);
			undoButton.Brightness = 
				(undoEnable ? 90 : 0);
			undoButton.Enabled = undoEnable ;

			bool redoEnable = (_redoStack.Count > 0);
			redoButton.Brightness = 
				(redoEnable ? 90 : 0);
			redoButton.Enabled = redoEnable ;
		}

		private void PrepareControlsLists()
		{
			// Builds the button groups that the radio-group, styling and brightness code walks.
			// Pen, pencil and the tool buttons appear in more than one list on purpose, and number
			// buttons run btn0 to btn9.
			_controlButtons = new ArrayList() ;
			_controlButtons.Add(this.btnPen) ;
			_controlButtons.Add(this.btnPencil) ;
			_controlButtons.Add(this.undoButton) ;
			_controlButtons.Add(this.redoButton) ;
			_controlButtons.Add(this.candidateButton) ;
			_controlButtons.Add(this.hintButton) ;
			_controlButtons.Add(this.solveButton) ;
			_controlButtons.Add(this.configButton) ;

			_numberButtons = new ArrayList() ;
			_numberButtons.Add(this.btn0) ;
			_numberButtons.Add(this.btn1) ;
			_numberButtons.Add(this.btn2) ;
			_numberButtons.Add(this.btn3) ;
			_numberButtons.Add(this.btn4) ;
			_numberButtons.Add(this.btn5) ;
			_numberButtons.Add(this.btn6) ;
			_numberButtons.Add(this.btn7) ;
			_numberButtons.Add(this.btn8) ;
			_numberButtons.Add(this.btn9) ;

			_inputButtons = new ArrayList() ;
			_inputButtons.Add(this.btnPen) ;
			_inputButtons.Add(this.btnPencil) ;

			_toolButtons = new ArrayList() ;
			_toolButtons.Add(this.undoButton) ;
			_toolButtons.Add(this.redoButton) ;
			_toolButtons.Add(this.candidateButton) ;
			_toolButtons.Add(this.hintButton) ;
			_toolButtons.Add(this.solveButton) ;
			_toolButtons.Add(this.configButton) ;

			_hintButtons = new ArrayList();
			_hintButtons.Add(this.btnOK);
			_hintButtons.Add(this.btnCancel) ;
		}

		// Sets the overlay images on various custom buttons.
		private void SetupControlsOverlayImages()
		{					
			btnPen.OverlayImage = ResourceHelper.ButtonPenImage;
			btnPencil.OverlayImage = ResourceHelper.ButtonPencilImage;
			btn0.OverlayImage = ResourceHelper.ButtonEraseImage;
			undoButton.OverlayImage = ResourceHelper.ButtonUndoImage;
			redoButton.OverlayImage = ResourceHelper.ButtonRedoImage;
			candidateButton.OverlayImage = ResourceHelper.ButtonAutoUpdateCandidatesImage;
			hintButton.OverlayImage = ResourceHelper.ButtonHintImage;
			solveButton.OverlayImage = ResourceHelper.ButtonSolveImage;
			btnOK.OverlayImage = ResourceHelper.FinishImage;
			btnCancel.OverlayImage = ResourceHelper.ButtonEraseImage;
			// The config button image is set apart in SetConfigButtonImage, not from a fixed
			// resource here.
			this.SetConfigButtonImage();
		}
	
		// Initializes the texts of menu items according to the current language.
		private void InitializeMenuTexts()
		{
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
			this.propertiesToolStripMenuItem.Text = ResourceHelper.PuzzleInfoText + "...";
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
			this.enterRegistrationCodeToolStripMenuItem.Text = ResourceHelper.RegistrateText + "...";
			this.webSiteToolStripMenuItem.Text = ResourceHelper.VisitAuthorWebSiteText;
			this.aboutToolStripMenuItem.Text = ResourceHelper.MenuAboutText;
			SetLanguageCheck();
			SetMenuToolItemChecked();
			// useMode is 0 only when registered, so the registration menu item shows just for
			// unregistered users.
			int useMode = (Preferences.RegistrationStatus == RegistrationStatus.Registered? 0 : 1) ;
			enterRegistrationCodeToolStripMenuItem.Visible  = (0 != useMode);

			this.autoUpdateCandidatesToolStripMenuItem.Text = ResourceHelper.RMenuAutoUpdateCanText;
			this.clearAllCandidatesRToolStripMenuItem.Text = ResourceHelper.ClearAllCandidatesText;
			this.filterOnValueToolStripMenuItem.Text = ResourceHelper.FilterForValueText;
			this.filterOnCandidatesToolStripMenuItem.Text = ResourceHelper.FilterForCandidatesText;
			this.restartPuzzleToolStripMenuItem1.Text = ResourceHelper.RMenuRestartText;
			this.solvePuzzleToolStripMenuItem.Text = ResourceHelper.RMenuSolveText;
			this.puzzleInfoToolStripMenuItem.Text = ResourceHelper.PuzzleInfoText + "...";
			this.autoUpdateCandidatesToolStripMenuItem.ToolTipText = ResourceHelper.TTRMenuAutoUpdateCanText;
			this.restartPuzzleToolStripMenuItem1.ToolTipText = ResourceHelper.RMenuRestartText;
			this.solvePuzzleToolStripMenuItem.ToolTipText= ResourceHelper.RMenuSolveText;
			this.puzzleInfoToolStripMenuItem.ToolTipText = ResourceHelper.PuzzleInfoText;
			// The right-click menu texts above are set before its check marks are refreshed.
			this.SetRMenuItemChecked();
		}

		// Initializes menu item images according to the current skin.
		private void InitializeMenuImages()
		{
			this.newToolStripMenuItem.Image = (Image)ResourceHelper.NewImage;
			this.openToolStripMenuItem.Image = (Image)ResourceHelper.LoadImage;
			this.saveToolStripMenuItem.Image = (Image)ResourceHelper.SaveImage;
			this.setDifficultyToolStripMenuItem.Image = (Image)ResourceHelper.DifficultyImage;
			this.veryEasyToolStripMenuItem.Image = (Image)ResourceHelper.VeryEasyImage;
			this.easyToolStripMenuItem.Image = (Image)ResourceHelper.EasyImage;
			this.normalToolStripMenuItem.Image = (Image)ResourceHelper.MediumImage;
			this.hardToolStripMenuItem.Image = (Image)ResourceHelper.HardImage;
			this.veryHardToolStripMenuItem.Image = (Image)ResourceHelper.VeryHardImage;
			this.optionsToolStripMenuItem.Image = (Image)ResourceHelper.OptionsImage;
			this.helpTopicsToolStripMenuItem.Image = (Image)ResourceHelper.HelpImage;
		}

		// Sets the check mark on the current language menu item.
		private void SetLanguageCheck()
		{
			// Only sets one check mark and never clears the others; a language outside these three
			// leaves none checked.
			if ((int)LanguageName.English == (int)Preferences.Language)
			{
				this.englishToolStripMenuItem.Checked = true;
			}
			else if (LanguageName.SimplifiedChinese == Preferences.Language)
			{
				simplifiedChineseToolStripMenuItem.Checked = true;
			}
			else if (LanguageName.TraditionalChinese == Preferences.Language)
			{
				this.traditionalChineseToolStripMenuItem.Checked = true;
			}
		}

		// Body of initialization
		private void InitializeControls()
		{
			this.Icon = ResourceHelper.MainIcon;
			// Initialize texts
			AddToolButtonsTexts();
			AddToolButtonsImages();
			InitializeMenuTexts();
			InitializeMenuImages();
			// The lists must exist before the handler calls below, because UncheckAllNumberModes
			// and UncheckAllInputButtonModes iterate them.
			PrepareControlsLists();
			//SET DIFFICULTY
			SetDifficulty();

			// Initialize numberpad and input
			numberButton_CheckedChanged(this.btn1, EventArgs.Empty);
			inputButton_CheckedChanged(this.btnPen, EventArgs.Empty);

			// Sets custom images on toolbar buttons
			SetupTextStatefulButtonImages(_numberButtons,0);
			SetupTextStatefulButtonImages(_inputButtons,1);
			SetupTextStatefulButtonImages(_toolButtons,2);
			SetupTextStatefulButtonImages(_hintButtons,3);
			
			// Set custom brightness as normal
			SetToolButtonsBrightness();

			// Sets overlay images on toolbar buttons
			SetupControlsOverlayImages();

			// Sets the functionality of pen and pencil buttons and their context menus
			EnablePenPencilButtonAndContextMenu();

			// Subscribes events
			this.pnlSuDoKu.UserFinished += new SuDoKuPanel.OnUserFinished(this.pnlSuDoKu_onUserFinished);
			// The panel's events are wired only after the controls are set up, so the set-up steps
			// above do not run these handlers.
			this.pnlSuDoKu.PuzzleChanging += new SuDoKuPanel.OnPuzzleChanging(this.pnlSuDoKu_PuzzleChanging);
			this.pnlSuDoKu.PuzzleChanged += new SuDoKuPanel.OnPuzzleChanged(this.pnlSuDoKu_PuzzleChanged);
			this.pnlSuDoKu.DesignPuzzleChanged += new SuDoKuPanel.OnDesignPuzzleChanged(this.OnDesignPuzzleChanged);

			SetToolTips();

			// Sets the check mark on the currently selected menu items
			this.SetRMenuItemChecked();
			// The candidate toggle starts from the saved AutoUpdateCandidates preference.
			this.candidateButton.Checked = 
				Preferences.AutoUpdateCandidates;
			// Enables/Disables current function
			EnableAllItems();
			// KeyPreview makes the form see key presses before the focused control does.
			this.KeyPreview = true;

		}
		#endregion
		
		#region Toolbar New, Load and Save buttons
		private void toolbtnNew_Click(object sender, EventArgs e)
		{
			this.HideDialerPad();
			// Yes saves and continues, No discards changes and continues, and Cancel stops before
			// any puzzle is generated.
			DialogResult dr = PromptToSave();
			if (DialogResult.Yes == dr)
			{
				// Saves the current puzzle in a file if it has been modified
				SavePuzzle();
			}
			else if (DialogResult.Cancel == dr) return;

			AsyncGeneratorDialog dlg = new AsyncGeneratorDialog() ;
			// Any result other than Cancel takes the generated puzzle.
			if (DialogResult.Cancel != dlg.ShowDialog())
			{
				// The old state is disposed before the new one is taken. dlg.State is still used
				// after the dialog itself is disposed.
				InitializeParamsOnNewPuzzle(true);
				_puzzleState = dlg.State;
				dlg.Dispose();

				// OriginalPuzzle is set before AfterPuzzleNewedOrLoaded, which gets false as its
				// argument.
				this.pnlSuDoKu.OriginalPuzzle = _puzzleState;
				AfterPuzzleNewedOrLoaded(false);
			}
			else
			{
				dlg.Dispose();
			}
		}
		#endregion

		#region LocalMenu
		/// <summary>
		/// These two handlers have no body, so choosing these menu items does nothing.
		/// </summary>
		private void tinyToolStripMenuItem_Click(object sender, System.EventArgs e)
		{

		}

		private void smallToolStripMenuItem_Click(object sender, System.EventArgs e)
		{

		}
		#endregion
	}
}
