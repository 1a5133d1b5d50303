/*
 * Builds the main puzzle window and tears it down again. The constructor runs a fixed sequence: it
 * lays out the designer controls, reads the stored first-use date, restores window settings, sets
 * up the controls, and fills in default solver options if none were supplied. It then hands the
 * current puzzle state to the board panel, sizes the layout, sets the title and hint text, and may
 * arm the reminder timer. ReleaseResources is the shutdown path: it saves preferences first, then
 * empties and disposes the undo and redo stacks, the puzzle state, the message, the button lists
 * and the reminder timer.
 */
namespace Syrobex.iSudoku
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Windows.Forms;
    using Syrobex.iSudoku.Controls;
    using Syrobex.iSudoku.ElementType;
    using Syrobex.iSudoku.Utilities;

    public partial class FormMain : Form
    {
        /// <summary>
        /// Shared with the board panel as its OriginalPuzzle in the constructor, and disposed and
        /// set to null in ReleaseResources.
        /// </summary>
        private PuzzleState _puzzleState;
        private SudokuMessage _message;
        /// <summary>
        /// The undo and redo histories are both cleared before disposal in ReleaseResources, so no
        /// saved states remain in them after shutdown.
        /// </summary>
        private Syrobex.iSudoku.Collections.PuzzleStateStack _undoStack;
        private Syrobex.iSudoku.Collections.PuzzleStateStack _redoStack;
        /// <summary>
        /// These button groups are passed to DisposeIfPossible on shutdown, which disposes a group
        /// only if it implements IDisposable.
        /// </summary>
        private ArrayList _controlButtons;
        private ArrayList _numberButtons;
        private ArrayList _inputButtons;
        private ArrayList _toolButtons;
        private ArrayList _hintButtons;
        private uint _timerCount;
        private bool _activated;
        /// <summary>
        /// Only filled with defaults in the constructor when it is still null after window info is
        /// loaded and the controls are set up.
        /// </summary>
        private SolverOptions _solverOptions;
        private uint _hintCounts;
        private int curNumber;
        private StepInformation _stepInfo;
        private bool _helped;
        private bool _modified;
        /// <summary>
        /// Created only when the reminder condition in the constructor holds, so it can stay null,
        /// and ReleaseResources checks for that.
        /// </summary>
        private Timer _timerReg;
        /// <summary>
        /// Set to true only as the last step of a constructor run with no exceptions.
        /// </summary>
        private bool _licenseChecked;

        /// <summary>
        /// Designer-managed controls, created by InitializeComponent before any other setup uses
        /// them.
        /// </summary>
        private MenuStrip menuStrip1;
        private SudokuPanel pnlSudoku;
        private ScalePanel pnlAssist;
        private ToolStripMenuItem puzzleToolStripMenuItem;
        private ToolStripMenuItem newToolStripMenuItem;
        private ToolStripMenuItem openToolStripMenuItem;
        private ToolStripMenuItem saveToolStripMenuItem;
        private ToolStripMenuItem setDifficultyToolStripMenuItem;
        private ToolStripMenuItem veryEasyToolStripMenuItem;
        private ToolStripMenuItem easyToolStripMenuItem;
        private ToolStripMenuItem normalToolStripMenuItem;
        private ToolStripMenuItem hardToolStripMenuItem;
        private ToolStripMenuItem veryHardToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem3;
        private ToolStripSeparator toolStripMenuItem2;
        private ToolStripMenuItem restartPuzzleToolStripMenuItem;
        private ToolStripMenuItem toolsStripMenuItem;
        private ToolStripSeparator toolStripMenuItem5;
        private ToolStripMenuItem exitToolStripMenuItem;
        private IContainer components;
        private ToolStripMenuItem solvePuzzleStripMenuItem;
        private TextStatefulButton btn1;
        private TextStatefulButton btn2;
        private TextStatefulButton btn3;
        private TextStatefulButton btn4;
        private TextStatefulButton btn5;
        private TextStatefulButton btn6;
        private TextStatefulButton btn7;
        private TextStatefulButton btn8;
        private TextStatefulButton btn9;
        private TextStatefulButton btn0;
        private TextStatefulButton btnPencil;
        private TextStatefulButton btnPen;
        private ToolStripButton toolbtnNew;
        private ToolStripButton toolbtnLoad;
        private ToolStripButton toolbtnSave;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripDropDownButton toolDDBtnDifficulty;
        private ToolStripMenuItem veryEasyToolStripMenuItem1;
        private ToolStripMenuItem easyToolStripMenuItem1;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton toolbtnOptions;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripButton toolbtnHelp;
        private ToolStripMenuItem mediumToolStripMenuItem1;
        private ToolStripMenuItem hardToolStripMenuItem1;
        private ToolStripMenuItem veryHardToolStripMenuItem1;
        private Timer timerPuzzle;
        private Timer timerMessage;
        private ToolStripSeparator toolStripMenuItem1;
        private ToolStripMenuItem optionsToolStripMenuItem;
        private ToolStripMenuItem helpToolStripMenuItem;
        private ToolStripMenuItem helpTopicsToolStripMenuItem;
        private ToolStripMenuItem enterRegistrationCodeToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem4;
        private ToolStripMenuItem aboutToolStripMenuItem;
        private ToolStrip toolStrip1;
        private ToolStripMenuItem webSiteToolStripMenuItem;
        private TextStatefulButton configButton;
        private TextStatefulButton candidateButton;
        private TextStatefulButton solveButton;
        private TextStatefulButton hintButton;
        private TextStatefulButton redoButton;
        private TextStatefulButton undoButton;
        private StatusPanel pnlHint;
        private ToolTip toolTip1;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem autoUpdateCandidatesToolStripMenuItem;
        private ToolStripMenuItem clearAllCandidatesRToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem7;
        private ToolStripMenuItem restartPuzzleToolStripMenuItem1;
        private ToolStripMenuItem solvePuzzleToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem8;
        private ToolStripMenuItem puzzleInfoToolStripMenuItem;
        private ToolStripButton toolbtnRestart;
        private ToolStripMenuItem languageToolStripMenuItem;
        private ToolStripMenuItem englishToolStripMenuItem;
        private ToolStripMenuItem simplifiedChineseToolStripMenuItem;
        private ToolStripMenuItem traditionalChineseToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem6;
        private ToolStripMenuItem inputToolStripMenuItem;
        private ToolStripMenuItem useRButtonToInputCandidatesToolStripMenuItem;
        private ToolStripMenuItem allowKeyboardInputToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem10;
        private ToolStripMenuItem useDialerPadToolStripMenuItem;
        private ToolStripMenuItem noAnimationToolStripMenuItem;
        private ToolStripMenuItem fadeEffectToolStripMenuItem;
        private ToolStripMenuItem radiateToolStripMenuItem;
        private ToolStripMenuItem spinToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem9;
        private ToolStripMenuItem allowMultiNumberInputToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem11;
        private ToolStripSeparator toolStripMenuItem12;
        private ToolStripMenuItem doNotUseDialerPadToolStripMenuItem;
        private ToolStripMenuItem filterOnValueToolStripMenuItem;
        private ToolStripMenuItem filterOnCandidatesToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem13;
        private ToolStripMenuItem propertiesToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem15;
        private ToolStripMenuItem autoupdateCandidatesToolStripMenuItem1;
        private ToolStripMenuItem clearAllCandidatesToolStripMenuItem;
        private ToolStripMenuItem highlightAllValuesToolStripMenuItem;
        private ToolStripMenuItem highlightAllCandidatesToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem14;
        private ToolStripMenuItem copyToolStripMenuItem;
        private ToolStripMenuItem copyAsImageToolStripMenuItem;
        private ToolStripMenuItem pasteToolStripMenuItem;
        private ToolStripMenuItem savePuzzleAsImageToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem16;
        private ToolStripMenuItem designPuzzleToolStripMenuItem;
        private ToolStripSeparator toolStripMenuItem17;
        private TextStatefulButton btnOK;
        private TextStatefulButton btnCancel;
        private OptionsDialog optionsDialog;


        /// <summary>
        /// The order of steps matters: the controls must exist before window info is applied, and
        /// solver defaults are decided only after InitializeControls. Layout, title and hint text
        /// come after the board has its puzzle.
        /// </summary>
        public FormMain()
        {
            // Any exception from the setup below disposes the partly built form and is rethrown to
            // the caller.
            try
            {
                // InitializeComponent scales the form to its font, and FormMain_Resize stores that
                // size and state: the stored ones are kept for OnOpenLoadWindowInfo.
                System.Drawing.Size windowSize = Preferences.WindowSize;
                FormWindowState windowState = Preferences.WindowState;
                InitializeComponent();
                Preferences.WindowSize = windowSize;
                Preferences.WindowState = windowState;

                // Read first use date.
                var firstUseDateTime = new DateTime();
                // A failed registry read is ignored, and firstUseDateTime keeps the default
                // DateTime value it was created with.
                try
                {
                    RegistryHelper.ReadFirstUseDateTime(ref firstUseDateTime);
                }
                catch (Exception)
                {
                }

                this.OnOpenLoadWindowInfo();

                this.InitializeControls();

                // Defaults: find at most one solution, use every available candidate technique,
                // disallow brute force, and keep the solver's messages.
                if (_solverOptions == null)
                {
                    _solverOptions = new SolverOptions();
                    _solverOptions.MaximumSolutionsToFind = new SudokuInt(0x1);
                    _solverOptions.CandidatesTechniques = Solver.AllAvailableCandidatesTechniques;
                    _solverOptions.AllowBruteForce = false;
                    _solverOptions.SaveMessages = true;
                }

                // Invalidate makes the panel repaint with the puzzle it was just given.
                this.pnlSudoku.OriginalPuzzle = _puzzleState;
                this.pnlSudoku.Invalidate();
                this.DoubleBuffered = true;

                // The resize handler is called directly so the first layout matches the starting
                // window size without waiting for a real resize event.
                FormMain_Resize(this, EventArgs.Empty);

                this.SetTitleText(null);
                this.UpdateHintPanelText(HintType.EmptyPuzzle);
                curNumber = 1;
                // Step info, the helped flag and the modified flag start fresh, so a new window
                // counts as an unchanged puzzle that has had no help.
                InitializeStepInfo();
                _helped = false;
                _modified = false;

                // Register
                if (Preferences.RegistrationStatus != RegistrationStatus.Trial || 0 == RegistrationHelper.CalcDaysLeft(firstUseDateTime))
                {
                    // The condition above starts the timer for any status other than Trial, or for
                    // a Trial copy whose day count from CalcDaysLeft is 0. A Trial with 5 days
                    // left gets no timer. The random value from the 374 to 583 range is multiplied
                    // by 1000 because Timer.Interval is in milliseconds, so a draw of 400 gives
                    // 400000 ms.
                    int sec = RandomHelper.GetRandomNumber(374, 583) * 1000;
                    _timerReg = new Timer();
                    _timerReg.Enabled = true;
                    _timerReg.Tick += new EventHandler(this.timerReg_Tick);
                    _timerReg.Interval = sec;
                    _timerReg.Start();

                }
                // Reached only when everything above succeeded, because any exception leaves
                // through the catch block first.
                _licenseChecked = true;

            }
            catch
            {
                // Disposing here frees the designer components and handles of a form that will
                // never be returned to the caller, and throw rethrows the original exception.
                base.Dispose(true);
                throw;
            }
        }

        /// <summary>
        /// Called during shutdown. Each field is null-checked before it is released, except the
        /// button lists, which go through DisposeIfPossible.
        /// </summary>
        private void ReleaseResources()
        {
            // Preferences are written before anything is disposed, so saving happens even if a
            // later disposal step throws.
            RegistryHelper.WritePreferences();

            if (components != null)
            {
                components.Dispose();
            }

            // Clearing first drops the stored puzzle states. Disposal then happens only if the
            // stack type implements IDisposable.
            if (_undoStack != null)
            {
                _undoStack.Clear();
                DisposeIfPossible(_undoStack);
            }

            if (_redoStack != null)
            {
                _redoStack.Clear();
                DisposeIfPossible(_redoStack);
            }

            // The field is set to null after disposal so that later code cannot use a disposed
            // state.
            if (_puzzleState != null)
            {
                ((IDisposable)_puzzleState).Dispose();
                _puzzleState = null;
            }

            if (_message != null)
            {
                ((IDisposable)_message).Dispose();
            }

            // Each list goes through the same type test, and a list that is not IDisposable is
            // left as it is.
            DisposeIfPossible(_controlButtons);
            DisposeIfPossible(_numberButtons);
            DisposeIfPossible(_inputButtons);
            DisposeIfPossible(_hintButtons);
            DisposeIfPossible(_toolButtons);

            // Disposing the timer stops further reminder ticks once the window is being released.
            if (_timerReg != null)
            {
                _timerReg.Dispose();
            }
        }

        /// <summary>
        /// Does nothing for null or for values that do not implement IDisposable, so callers do not
        /// need to check the type first.
        /// </summary>
        private static void DisposeIfPossible(object value)
        {
            var disposable = value as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

    }
}
