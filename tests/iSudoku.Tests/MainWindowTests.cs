/*
 * End-to-end tests of program start and the main window: the licence check at start-up with its
 * trial, expired and invalid-key dialogs, then menu items, board buttons, mouse and keys, each
 * reached by reflection on private fields and handlers. A modal dialog blocks the thread that
 * shows it, so each answer is armed before the click as a WinForms timer. The timer ticks inside
 * the dialog's message loop and finds the window in Application.OpenForms. Start builds a window
 * after clearing the licence keys and accepting the trial, turns confirmations off and adds a
 * watchdog that closes a modal window left open. Preferences and the registry are process-wide
 * state shared by every test.
 */
namespace Syrobex.iSudoku.Tests
{
    using System;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;
    using Microsoft.Win32;
    using Syrobex.iSudoku.Utilities;
    using Xunit;

    /// <summary>
    /// The start's licence flow and the main window's jobs, run on the program's own code. Modal
    /// windows are answered from a timer while they are shown.
    /// </summary>
    public class MainWindowTests
    {
        /// <summary>
        /// Includes public members as well, so both private fields and public members of forms,
        /// dialogs and the board are found.
        /// </summary>
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        /// <summary>
        /// Looks on the object's runtime type. GetField does not return private fields declared in
        /// base classes, so the field has to be declared on that exact type.
        /// </summary>
        static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, Any).GetValue(o);
        }

        static void Click(Form form, string button)
        {
            Field<Button>(form, button).PerformClick();
        }

        /// <summary>
        /// Takes the first method with this name and as many parameters as arguments, so overloads
        /// with the same count are not told apart. Inherited protected methods such as OnClick,
        /// OnMouseMove and OnKeyDown are found as well, which is how input reaches controls. The
        /// inner exception is rethrown so that failures surface as the code's own.
        /// </summary>
        static object Call(object o, string name, params object[] args)
        {
            MethodInfo method = o.GetType().GetMethods(Any).First(m => m.Name == name && m.GetParameters().Length == args.Length);
            try { return method.Invoke(o, args); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        /// <summary>Clicks a menu item or a board button of the main window.</summary>
        static void Click(FormMain form, string item)
        {
            // Menu items are ToolStripItems and take PerformClick; the board buttons are Controls,
            // so their protected OnClick is called instead.
            object control = Field<object>(form, item);
            if (control is ToolStripItem)
                ((ToolStripItem)control).PerformClick();
            else
                Call(control, "OnClick", EventArgs.Empty);
        }

        /// <summary>The main window as Main opens it for a new trial user; confirmations off.</summary>
        static FormMain Start()
        {
            // The answer to the trial dialog is armed before CheckLicense, which shows that dialog
            // modally and returns only after Try has closed it.
            NewUser();
            Answer<TrialDialog>(d => Click(d, "btnTry"));
            Assert.True(Program.CheckLicense());
            // Turned off so that exit, solve-all and clear-all-candidates run without asking; the
            // exit test turns MsgExit back on.
            Preferences.MsgExit = Preferences.MsgSolveAll = Preferences.MsgClearAllCandidates = false;
            FormMain form = new FormMain();
            // Show, not Application.Run: the test thread goes on, and later modal dialogs run
            // their own message loops, in which the timers tick.
            form.Show();
            // A window no test answers is closed after seconds: the test fails instead of hanging.
            Form seen = null;
            // Every 5 seconds it looks for a visible modal form; the same form seen on two ticks
            // in a row is closed. A dialog that stays open is therefore closed 5 to 10 seconds
            // after it appears.
            Timer watchdog = new Timer { Interval = 5000 };
            watchdog.Tick += (s, e) =>
            {
                Form open = Application.OpenForms.OfType<Form>().FirstOrDefault(f => f.Visible && f.Modal);
                if (open != null && open == seen)
                    open.Close();
                seen = open;
            };
            watchdog.Start();
            // Tied to the window so that the timer stops ticking once the window is gone.
            form.Disposed += (s, e) => watchdog.Dispose();
            return form;
        }

        /// <summary>Runs a job whose stand-in program records what it opened; returns the record.</summary>
        static string Opened(Action job)
        {
            // The log file's name is passed in ISUDOKU_OPENED_LOG; the file is empty until
            // something writes to it.
            string log = Path.GetTempFileName();
            // The stubs directory, five levels above the test binaries' folder, is put first on
            // PATH so that programs there are found before the system's; ':' is the Unix path
            // separator. Both variables stay set for the rest of the process.
            string stubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs"));
            Environment.SetEnvironmentVariable("ISUDOKU_OPENED_LOG", log);
            Environment.SetEnvironmentVariable("PATH", stubs + ":" + Environment.GetEnvironmentVariable("PATH"));
            job();
            // Polls up to 50 times at 100 ms, about five seconds, because the job starts a program
            // without waiting for it. If the log is still empty, an empty string is returned.
            for (int i = 0; i < 50 && new FileInfo(log).Length == 0; i++)
                System.Threading.Thread.Sleep(100);
            return File.ReadAllText(log);
        }

        /// <summary>
        /// Answers the first window of type T shown in the next ten seconds (of the named type:
        /// MessageBoxForm is a MessageBox, DialogForm a file dialog); returns a function that tells
        /// whether it was shown.
        /// </summary>
        static Func<bool> Answer<T>(Action<T> answer, string typeName = null) where T : Form
        {
            // Runs on a UI-thread timer, so it can only find a form while a message loop is
            // running, e.g. inside the modal dialog that the next click opens. It stops at the
            // first match or after 200 ticks, 200 × 50 ms = 10 seconds, and answers only that one
            // form.
            bool shown = false;
            int ticks = 0;
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // Only visible forms count. typeName narrows T = Form down to the library's
                // internal window types, which cannot be named as T.
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible &&
                    (typeName == null || f.GetType().Name == typeName));
                // Disposed before the answer runs. An answer that opens another dialog, like
                // Register's refusal box, therefore cannot have this timer fire again inside it.
                if (form != null || ++ticks == 200)
                    timer.Dispose();
                if (form != null)
                {
                    shown = true;
                    answer(form);
                }
            };
            timer.Start();
            return () => shown;
        }

        /// <summary>Answers the next MessageBoxes in turn; returns how many were answered.</summary>
        static Func<int> AnswerMessages(params DialogResult[] results)
        {
            // Chains Answer calls: each answer sets the box's result, which closes a modal box,
            // then arms the next Answer for the following box. E.g. (Yes, Cancel) answers the
            // first box Yes and the second Cancel, and the function returned reports 2.
            int answered = 0;
            // Declared as null first so that the lambda can refer to itself.
            Action next = null;
            next = () => Answer<Form>(f =>
            {
                f.DialogResult = results[answered++];
                if (answered < results.Length)
                    next();
            }, "MessageBoxForm");
            next();
            return () => answered;
        }

        /// <summary>Answers the next file dialog with the file name given.</summary>
        static Func<bool> AnswerFile(string path)
        {
            // Types the path into the first combo box that accepts typing, then presses the first
            // button whose text is Save or Open, so it depends on the dialog's English texts.
            return Answer<Form>(f =>
            {
                Control[] all = Descendants(f).ToArray();
                all.OfType<ComboBox>().First(c => c.DropDownStyle != ComboBoxStyle.DropDownList).Text = path;
                all.OfType<Button>().First(b => b.Text == "Save" || b.Text == "Open").PerformClick();
            }, "DialogForm");
        }

        /// <summary>
        /// Depth first: each child comes before its own children.
        /// </summary>
        static System.Collections.Generic.IEnumerable<Control> Descendants(Control control)
        {
            foreach (Control child in control.Controls)
                foreach (Control c in new[] { child }.Concat(Descendants(child)))
                    yield return c;
        }

        /// <summary>A machine where the program never ran: no first-use date, no key.</summary>
        static void NewUser()
        {
            // false makes a missing key no error, so this also works where the keys were never
            // written.
            foreach (string key in new[] { @"SOFTWARE\Classes\CLSID\{E8E23C76-486A-4c38-BEE3-AAD805D3A922}",
                @"SOFTWARE\Classes\CLSID\{3A80BC0C-2F82-4ff9-9B00-80F00ACF72F2}", @"SOFTWARE\Bluefield Soft\iSudoku\Registration" })
            {
                Registry.LocalMachine.DeleteSubKeyTree(key, false);
            }
        }

        [Fact]
        public void NewUserGetsTheTrialAndTryGoesOn()
        {
            NewUser();
            // Armed before CheckLicense, which returns only after the trial dialog has been
            // answered.
            Func<bool> trialShown = Answer<TrialDialog>(d => Click(d, "btnTry"));
            Assert.True(Program.CheckLicense());
            Assert.True(trialShown());
            Assert.Equal(RegistrationStatus.Trial, Preferences.RegistrationStatus);
            // The check stores the first-use date, which reads back as today.
            DateTime firstUse = new DateTime();
            Assert.False(RegistryHelper.ReadFirstUseDateTime(ref firstUse));
            Assert.Equal(DateTime.Today, firstUse);
            Assert.True(CommonFunctions.CheckValidLicense());
        }

        [Fact]
        public void ExpiredTrialShowsTheExpiredNoticeAndCancelEnds()
        {
            NewUser();
            // The two writes, false then true, leave a first-use record that the check reads as an
            // expired trial, as the status below shows.
            RegistryHelper.WriteFirstUseDateTime(false);
            RegistryHelper.WriteFirstUseDateTime(true);
            Func<bool> expiredShown = Answer<ExpiredDialog>(d => Click(d, "btnCancel"));
            Assert.False(Program.CheckLicense());
            Assert.True(expiredShown());
            Assert.Equal(RegistrationStatus.TrialExpired, Preferences.RegistrationStatus);
            Assert.False(CommonFunctions.CheckValidLicense());
        }

        [Fact]
        public void StoredKeyThatDoesNotVerifyShowsInvalidLicenceAndEnds()
        {
            NewUser();
            RegistryHelper.SaveSerialNumber("WRONG-KEY");
            // Closing the dialog is its answer; the check then returns false.
            Func<bool> invalidShown = Answer<InvalidLicenseDialog>(d => d.Close());
            Assert.False(Program.CheckLicense());
            Assert.True(invalidShown());
            Assert.Equal(RegistrationStatus.InvalidLicense, Preferences.RegistrationStatus);
            Assert.False(CommonFunctions.CheckValidLicense());
            // Cleared again so that the stored key does not reach later tests.
            NewUser();
        }
    
        [Fact]
        public void TrialEndingWhileOpenClosesTheWindowAtTheNextCheckedJob()
        {
            FormMain form = Start();
            // Puts the first-use record into its expired state while the window is open.
            RegistryHelper.WriteFirstUseDateTime(true);
            // Clears the flag so that the next checked job runs the licence check again.
            typeof(FormMain).GetField("_licenseChecked", Any).SetValue(form, false);
            Click(form, "newToolStripMenuItem");
            // The window is disposed before a new puzzle is made: no puzzle state exists, and the
            // status ends as InvalidLicense rather than TrialExpired.
            Assert.True(form.IsDisposed);
            Assert.Equal(RegistrationStatus.InvalidLicense, Preferences.RegistrationStatus);
            Assert.Null(Field<PuzzleState>(form, "_puzzleState"));
        }

        [Fact]
        public void DifficultyMenuSetsTheDifficulty()
        {
            using (FormMain form = Start())
            {
                // The difficulty has items in two menus: a choice in one checks the matching item
                // in the other and unchecks the old one.
                Click(form, "hardToolStripMenuItem");
                Assert.Equal(PuzzleDifficulty.Hard, Preferences.PuzzleDifficulty);
                Assert.True(Field<ToolStripMenuItem>(form, "hardToolStripMenuItem1").Checked);
                Click(form, "veryEasyToolStripMenuItem1");
                Assert.Equal(PuzzleDifficulty.VeryEasy, Preferences.PuzzleDifficulty);
                Assert.False(Field<ToolStripMenuItem>(form, "hardToolStripMenuItem").Checked);
            }
        }

        [Fact]
        public void ToolsItemsSetTheirPreferences()
        {
            // Every preference starts opposite to what the clicks below should leave.
            Preferences.RightButtonForPencil = Preferences.AllowKeyboardInput = Preferences.AllowMultiInputDialer = true;
            Preferences.ValueFilter = Preferences.CandidatesFilter = Preferences.AutoUpdateCandidates = false;
            Preferences.DialerType = DialerType.Round;
            using (FormMain form = StartWith(Easy))
            {
                // doNotUseDialerPad is clicked twice, so the dialer ends as Round again, as
                // asserted after the loop. The Tools drop-down opening runs before each click so
                // that the items are refreshed from the current preferences first.
                foreach (string item in new[] { "useRButtonToInputCandidatesToolStripMenuItem", "doNotUseDialerPadToolStripMenuItem",
                    "allowKeyboardInputToolStripMenuItem", "doNotUseDialerPadToolStripMenuItem", "allowMultiNumberInputToolStripMenuItem",
                    "noAnimationToolStripMenuItem", "highlightAllValuesToolStripMenuItem", "highlightAllCandidatesToolStripMenuItem",
                    "autoupdateCandidatesToolStripMenuItem1" })
                {
                    Call(form, "miTools_DropDownOpening", form, EventArgs.Empty);
                    Click(form, item);
                }
                Assert.False(Preferences.RightButtonForPencil);
                Assert.False(Preferences.AllowKeyboardInput);
                Assert.False(Preferences.AllowMultiInputDialer);
                Assert.False(Preferences.UseDialerAnimation);
                Assert.True(Preferences.ValueFilter && Preferences.CandidatesFilter);
                Assert.True(Preferences.AutoUpdateCandidates);
                // Turning auto-update on fills the candidates at once: cell 0 gets the bits 4 and
                // 5.
                Assert.Equal(new[] { 4, 5 }, Board(form).PossibleCandidates[0].GetSetBits());
                Click(form, "radiateToolStripMenuItem");
                Assert.Equal(DialerAnimationType.Spoke, Preferences.DialerAnimationType);
                Assert.True(Preferences.UseDialerAnimation);
                Assert.False(Field<ToolStripMenuItem>(form, "noAnimationToolStripMenuItem").Checked);
                Assert.Equal(DialerType.Round, Preferences.DialerType);
                // The pad itself follows the menu: Radiate's six steps, then Spin's eight.
                DialerHelper pad = Field<DialerHelper>(Board(form), "_dialerHelper");
                Assert.Equal(6, pad.TotalSteps);
                Click(form, "spinToolStripMenuItem");
                Assert.Equal(8, pad.TotalSteps);
            }
        }

        [Fact]
        public void StoredWindowSizeAndStateComeBack()
        {
            // Stored normal bounds become the window's bounds when Start shows it.
            Preferences.WindowState = FormWindowState.Normal;
            Preferences.WindowSize = new Size(900, 700);
            Preferences.WindowPos = new Point(30, 40);
            using (FormMain form = Start())
                Assert.Equal(new Rectangle(30, 40, 900, 700), form.Bounds);
            // Without a window manager Show leaves a window normal: the state is the one it is built with.
            Preferences.WindowState = FormWindowState.Maximized;
            using (FormMain form = new FormMain())
                Assert.Equal(FormWindowState.Maximized, form.WindowState);
            // Put back, since preferences outlive the test.
            Preferences.WindowState = FormWindowState.Normal;
        }

        [Fact]
        public void LanguageMenuSwitchesTheTexts()
        {
            using (FormMain form = Start())
            {
                Click(form, "simplifiedChineseToolStripMenuItem");
                Assert.Equal(LanguageName.SimplifiedChinese, Preferences.Language);
                Assert.True(Field<ToolStripMenuItem>(form, "simplifiedChineseToolStripMenuItem").Checked);
                Click(form, "englishToolStripMenuItem");
                Assert.Equal(LanguageName.English, Preferences.Language);
                Assert.False(Field<ToolStripMenuItem>(form, "simplifiedChineseToolStripMenuItem").Checked);
                // After switching back, the menu text is the one ResourceHelper gives for the
                // current language.
                Assert.Equal(ResourceHelper.MenuToolsText, Field<ToolStripMenuItem>(form, "toolsStripMenuItem").Text);
            }
        }

        [Fact]
        public void HelpAndWebSiteOpenTheirPages()
        {
            using (FormMain form = Start())
            {
                // Each click's log is read separately; Contains lets the log hold text around the
                // command line that opened the help file or the web site.
                Assert.Contains("chmsee " + ResourceHelper.HelpFileNameText, Opened(() => Click(form, "helpTopicsToolStripMenuItem")));
                Assert.Contains("xdg-open " + ResourceHelper.AuthorWebSiteText, Opened(() => Click(form, "webSiteToolStripMenuItem")));
            }
        }

        [Fact]
        public void RegisterRefusesAWrongKey()
        {
            using (FormMain form = Start())
            {
                Func<int> refused = null;
                // Everything happens inside the registration dialog's answer: the code is typed,
                // the refusal box is armed before Register shows it, then OK closes the dialog.
                Func<bool> shown = Answer<RegistrateDialog>(d =>
                {
                    // Shaped in groups like a key, but not one that verifies.
                    Field<TextBox>(d, "txtboxRegistrationCode").Text = "ABCDE-FGHIJ-KLMNO-P";
                    refused = AnswerMessages(DialogResult.OK);
                    Click(d, "btnRegistrate");
                    Click(d, "btnOK");
                });
                Click(form, "enterRegistrationCodeToolStripMenuItem");
                Assert.True(shown());
                Assert.Equal(1, refused());
                Assert.Equal(RegistrationStatus.Trial, Preferences.RegistrationStatus);
                Assert.Equal("", RegistryHelper.ReadSerialNumber());
            }
        }

        [Fact]
        public void AboutAndOptionsOpen()
        {
            using (FormMain form = Start())
            {
                // Each dialog is answered by closing it; the function returned tells whether it
                // appeared.
                Func<bool> about = Answer<AboutDialog>(d => d.Close());
                Click(form, "aboutToolStripMenuItem");
                Assert.True(about());
                Func<bool> options = Answer<OptionsDialog>(d => d.Close());
                Click(form, "optionsToolStripMenuItem");
                Assert.True(options());
            }
        }

        [Fact]
        public void MouseWheelStepsTheNumberRoundTheButtons()
        {
            using (FormMain form = Start())
            {
                // OnMouseWheel is protected and reached through Call. The asserts fix the results:
                // 2 after one notch down (-120) and 9 after three notches up (+360), and the
                // checked number button moves with the number.
                Call(form, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 0, 0, -120));
                Assert.Equal(2, Field<int>(form, "curNumber"));
                Call(form, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 0, 0, 360));
                Assert.Equal(9, Field<int>(form, "curNumber"));
                Assert.True(Field<Controls.TextStatefulButton>(form, "btn9").Checked);
                Assert.False(Field<Controls.TextStatefulButton>(form, "btn2").Checked);
            }
        }
    
        // An easy puzzle that singles solve, and its solution.
        const string Easy = "..3.2.6..9..3.5..1..18.64....81.29..7.......8..67.82....26.95..8..2.3..9..5.1.3..";
        const string Solved = "483921657967345821251876493548132976729564138136798245372689514814253769695417382";

        static Controls.SudokuPanel Board(FormMain form)
        {
            return Field<Controls.SudokuPanel>(form, "pnlSudoku");
        }

        /// <summary>The main window with a puzzle pasted in: the paste job.</summary>
        static FormMain StartWith(string puzzle)
        {
            FormMain form = Start();
            Paste(form, puzzle);
            return form;
        }

        static void Paste(FormMain form, string puzzle)
        {
            // Not SetText: Mono would read every later clipboard text of this process as binary data.
            Clipboard.SetDataObject(puzzle);
            // The drop-down opening runs first, as when a user opens the menu, so that the paste
            // item is set from the clipboard text. PerformClick on a disabled ToolStripItem does
            // nothing.
            Call(form, "miTools_DropDownOpening", form, EventArgs.Empty);
            Click(form, "pasteToolStripMenuItem");
        }

        /// <summary>Moves the mouse over a cell of the board and presses the button.</summary>
        static void ClickCell(FormMain form, int pos, MouseButtons button = MouseButtons.Left)
        {
            Controls.SudokuPanel board = Board(form);
            // The centre of a cell from its index: column pos % 9, row pos / 9. E.g. with 40-pixel
            // cells, pos 10 is column 1, row 1, so x = X + 40 + 20 and y = Y + 40 + 20.
            int size = (int)board.CellSize;
            int x = board.PuzzleRectangle.X + pos % 9 * size + size / 2, y = board.PuzzleRectangle.Y + pos / 9 * size + size / 2;
            // The pointer is moved over the cell before the press, as with a real mouse.
            Call(board, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, x, y, 0));
            Call(board, "OnMouseDown", new MouseEventArgs(button, 1, x, y, 0));
        }

        /// <summary>Direct input: no dialer pad, the left button and the keys enter numbers.</summary>
        static FormMain StartDirect()
        {
            // No pad and the left button for pen entry, so a click on a cell enters the current
            // number directly.
            Preferences.DialerType = DialerType.None;
            Preferences.RightButtonForPencil = false;
            Preferences.AllowKeyboardInput = true;
            Preferences.InputMode = InputMode.PenMode;
            Preferences.Mode = SolvingMode.DirectMode;
            // Off, so the candidates stay empty until a test turns them on.
            Preferences.AutoUpdateCandidates = false;
            return StartWith(Easy);
        }

        static string Current(FormMain form)
        {
            return Board(form).CurrentPuzzle.ToString();
        }

        /// <summary>
        /// The paste leaves one step, so every entry after StartWith adds to 1: e.g. two numbers
        /// entered give 3.
        /// </summary>
        static int Undos(FormMain form)
        {
            return Field<Collections.PuzzleStateStack>(form, "_undoStack").Count;
        }

        [Fact]
        public void PasteOpensThePuzzleAndCopyGivesItBack()
        {
            using (FormMain form = StartWith(Easy))
            {
                Assert.Equal(Easy, Current(form));
                Assert.True(Field<ToolStripMenuItem>(form, "saveToolStripMenuItem").Enabled);
                Preferences.SynchronizeCopyWithFileSettings = false;
                Preferences.CopyFormat = PuzzleFormat.WithoutCandidates;
                // Non-puzzle text is placed first, so the paste below can only succeed with what
                // Copy puts there.
                Clipboard.SetDataObject("no puzzle");
                Click(form, "copyToolStripMenuItem");
                Paste(form, Clipboard.GetText());
                Assert.Equal(Easy, Current(form));
            }
        }

        [Fact]
        public void CopyAsImageAndSaveImageDrawTheBoard()
        {
            using (FormMain form = StartWith(Easy))
            {
                // Cleared so that ContainsImage can only be true because of this copy.
                Clipboard.Clear();
                Click(form, "copyAsImageToolStripMenuItem");
                Assert.True(Clipboard.ContainsImage());
                // A new name in the temp folder; the file has to start with the BMP signature
                // "BM".
                string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".bmp");
                Func<bool> asked = AnswerFile(file);
                Click(form, "savePuzzleAsImageToolStripMenuItem");
                Assert.True(asked());
                Assert.Equal("BM", new string(File.ReadAllText(file).Take(2).ToArray()));
            }
        }

        [Fact]
        public void NumberButtonsMouseAndKeysEnterNumbers()
        {
            using (FormMain form = StartDirect())
            {
                Click(form, "btn4");
                Assert.Equal(4, Board(form).CurrentNumber);
                ClickCell(form, 0);
                Assert.Equal(4, Board(form).CurrentPuzzle[0].Value);
                // The pointer rests in cell 1, one and a half cells across and one pixel down, and
                // the key 8 enters there.
                Call(Board(form), "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0,
                    Board(form).PuzzleRectangle.X + (int)Board(form).CellSize * 3 / 2, Board(form).PuzzleRectangle.Y + 1, 0));
                Call(form, "OnKeyDown", new KeyEventArgs(Keys.D8));
                Assert.Equal(8, Board(form).CurrentPuzzle[1].Value);
                Assert.True(Field<Controls.TextStatefulButton>(form, "btn8").Checked);
                // The paste plus two entries: three undo steps.
                Assert.Equal(3, Undos(form));
            }
        }

        [Fact]
        public void PencilEntersCandidatesAndUndoRedoStepThroughTheEntries()
        {
            using (FormMain form = StartDirect())
            {
                Click(form, "btn4");
                ClickCell(form, 0);
                // In pencil mode the same click on cell 1 switches on candidate 4 (index 3) and
                // enters no value.
                Click(form, "btnPencil");
                ClickCell(form, 1);
                Assert.True(Board(form).PossibleCandidates[1][3]);
                Assert.False(Board(form).CurrentPuzzle[1].HasValue);
                Click(form, "btnPen");
                Assert.Equal(InputMode.PenMode, Preferences.InputMode);
                // Two undos take back the candidate and then the 4 in cell 0, which leaves the
                // pasted givens.
                Click(form, "undoButton");
                Click(form, "undoButton");
                Assert.Equal(Easy, Current(form));
                Assert.False(Board(form).PossibleCandidates[1][3]);
                Click(form, "redoButton");
                Assert.Equal(4, Board(form).CurrentPuzzle[0].Value);
                // Still enabled after one redo, since the candidate step is left to redo.
                Assert.True(Field<Controls.TextStatefulButton>(form, "redoButton").Enabled);
            }
        }

        [Fact]
        public void RestartGoesBackToTheGivens()
        {
            using (FormMain form = StartDirect())
            {
                Click(form, "btn4");
                ClickCell(form, 0);
                // Restart asks one question, answered No; the board goes back to the givens with a
                // single undo step.
                Func<int> asked = AnswerMessages(DialogResult.No);
                Click(form, "restartPuzzleToolStripMenuItem");
                Assert.Equal(1, asked());
                Assert.Equal(Easy, Current(form));
                Assert.Equal(1, Undos(form));
            }
        }

        [Fact]
        public void SolveFillsTheBoard()
        {
            using (FormMain form = StartWith(Easy))
            {
                Click(form, "solvePuzzleStripMenuItem");
                Assert.Equal(Solved, Current(form));
                // A solved board is locked and the hint button is off.
                Assert.True(Board(form).Lock);
                Assert.False(Field<Controls.TextStatefulButton>(form, "hintButton").Enabled);
            }
        }

        [Fact]
        public void HintEntersOneNumberOfTheSolution()
        {
            using (FormMain form = StartDirect())
            {
                Preferences.HintOptions = HintOptions.Option4_1S;
                Click(form, "hintButton");
                string board = Current(form);
                // Easy has 32 givens, so one hint makes 33; every filled cell must agree with
                // Solved, and empty cells pass.
                Assert.Equal(33, Board(form).CurrentPuzzle.FilledCells);
                Assert.True(board.Zip(Solved, (a, b) => a == '.' || a == b).All(same => same));
                Assert.Equal(2, Undos(form));
            }
        }

        [Fact]
        public void CandidatesModeAndClearAllCandidates()
        {
            using (FormMain form = StartDirect())
            {
                // Both set, so candidates mode shows the candidates and going back to direct mode
                // clears them, as the asserts below follow.
                Preferences.CandidatesMethodShow = Preferences.DirectMethodClear = true;
                Click(form, "configButton");
                Assert.Equal(SolvingMode.CandidatesMode, Preferences.Mode);
                Assert.True(Preferences.AutoUpdateCandidates);
                Assert.Equal(new[] { 4, 5 }, Board(form).PossibleCandidates[0].GetSetBits());
                Call(form, "miTools_DropDownOpening", form, EventArgs.Empty);
                // Clear-all turns auto-update off and empties cell 0; candidateButton then turns
                // it back on and refills the two candidates.
                Click(form, "clearAllCandidatesToolStripMenuItem");
                Assert.False(Preferences.AutoUpdateCandidates);
                Assert.Equal(0, Board(form).PossibleCandidates[0].CountSet);
                Click(form, "candidateButton");
                Assert.True(Preferences.AutoUpdateCandidates);
                Assert.Equal(2, Board(form).PossibleCandidates[0].CountSet);
                Click(form, "configButton");
                Assert.Equal(SolvingMode.DirectMode, Preferences.Mode);
                Assert.Equal(0, Board(form).PossibleCandidates[0].CountSet);
            }
        }

        [Fact]
        public void SaveAndOpenGiveBackTheGame()
        {
            // A new file for each run; the first window saves to it and a second one opens it.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".isd");
            using (FormMain form = StartDirect())
            {
                Click(form, "btn4");
                ClickCell(form, 0);
                Func<bool> saved = AnswerFile(file);
                Click(form, "saveToolStripMenuItem");
                Assert.True(saved());
            }
            using (FormMain form = Start())
            {
                Func<bool> opened = AnswerFile(file);
                Click(form, "openToolStripMenuItem");
                Assert.True(opened());
                // The board keeps the 4 entered in cell 0, while the game's givens are still Easy.
                Assert.Equal("4" + Easy.Substring(1), Current(form));
                Assert.Equal(Easy, Field<PuzzleState>(form, "_puzzleState").ToString());
            }
        }

        [Fact]
        public void PropertiesShowThePuzzle()
        {
            using (FormMain form = StartWith(Easy))
            {
                Func<bool> shown = Answer<PuzzleInfo>(d => d.Close());
                Click(form, "propertiesToolStripMenuItem");
                Assert.True(shown());
            }
        }

        [Fact]
        public void NewPuzzleHasTheChosenDifficulty()
        {
            using (FormMain form = Start())
            {
                Click(form, "easyToolStripMenuItem");
                Click(form, "newToolStripMenuItem");
                PuzzleState puzzle = Field<PuzzleState>(form, "_puzzleState");
                Assert.Equal(PuzzleDifficulty.Easy, puzzle.Difficulty);
                // The new puzzle is both the game and the board.
                Assert.Equal(puzzle.ToString(), Current(form));
            }
        }

        [Fact]
        public void DesignModeCancelDropsTheDesignAndOkOpensIt()
        {
            Preferences.DialerType = DialerType.None;
            using (FormMain form = Start())
            {
                // Design mode disables the menus until OK or Cancel is pressed.
                Click(form, "designPuzzleToolStripMenuItem");
                Assert.Equal(CreateMode.DesignMode, Preferences.CreateMode);
                Assert.False(Field<MenuStrip>(form, "menuStrip1").Enabled);
                Click(form, "btnCancel");
                Assert.Equal(CreateMode.NormalMode, Preferences.CreateMode);
                Assert.True(Field<MenuStrip>(form, "menuStrip1").Enabled);
                // Cancel leaves no game.
                Assert.Null(Field<PuzzleState>(form, "_puzzleState"));
                Click(form, "designPuzzleToolStripMenuItem");
                Controls.SudokuPanel board = Board(form);
                int size = (int)board.CellSize;
                // Each given is clicked at the centre of the area GetPencilPositionInRectangle
                // gives for its digit within its cell; empty cells are skipped. Easy[pos] - '0'
                // turns the character into its digit, e.g. '3' gives 3.
                for (int pos = 0; pos < 81; pos++)
                {
                    if (Easy[pos] == '.')
                        continue;
                    Rectangle cell = new Rectangle(board.PuzzleRectangle.X + pos % 9 * size, board.PuzzleRectangle.Y + pos / 9 * size, size, size);
                    Rectangle digit = Paint.PaintHelper.GetPencilPositionInRectangle(cell, Easy[pos] - '0');
                    Point at = new Point(digit.X + digit.Width / 2, digit.Y + digit.Height / 2);
                    Call(board, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, at.X, at.Y, 0));
                    Call(board, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, at.X, at.Y, 0));
                }
                // OK asks once, answered No, and the design then opens as the game.
                Func<int> saveAsked = AnswerMessages(DialogResult.No);
                Click(form, "btnOK");
                Assert.Equal(1, saveAsked());
                Assert.Equal(CreateMode.NormalMode, Preferences.CreateMode);
                Assert.Equal(Easy, Current(form));
            }
        }

        [Fact]
        public void ExitAsksToSaveAChangedGameAndWritesThePreferencesTheNextStartReads()
        {
            // Not in a using block: exit disposes the window itself, which the test checks.
            FormMain form = StartDirect();
            Click(form, "veryEasyToolStripMenuItem");
            Click(form, "btn4");
            ClickCell(form, 0);
            // Switches to candidates mode, which the next read of the preferences must give back.
            Click(form, "configButton");
            // With MsgExit on and the game changed, exit shows two boxes. The first pair ends with
            // Cancel and the window stays; the second ends with No and the window closes.
            Preferences.MsgExit = true;
            Func<int> answered = AnswerMessages(DialogResult.Yes, DialogResult.Cancel);
            Click(form, "exitToolStripMenuItem");
            Assert.Equal(2, answered());
            Assert.False(form.IsDisposed);
            answered = AnswerMessages(DialogResult.Yes, DialogResult.No);
            Click(form, "exitToolStripMenuItem");
            Assert.Equal(2, answered());
            Assert.True(form.IsDisposed);
            // Changed in memory after the exit, so the values read back can only come from what
            // the exit wrote.
            Preferences.PuzzleDifficulty = PuzzleDifficulty.Hard;
            Preferences.MsgExit = false;
            Preferences.Mode = SolvingMode.DirectMode;
            RegistryHelper.ReadPreferences();
            Assert.Equal(PuzzleDifficulty.VeryEasy, Preferences.PuzzleDifficulty);
            Assert.True(Preferences.MsgExit);
            Assert.Equal(SolvingMode.CandidatesMode, Preferences.Mode);
        }
    }
}
