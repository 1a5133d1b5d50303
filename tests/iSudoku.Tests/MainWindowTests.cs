namespace Syrobex.iSudoku.Tests
{
    using System;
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
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, Any).GetValue(o);
        }

        static void Click(Form form, string button)
        {
            Field<Button>(form, button).PerformClick();
        }

        static object Call(object o, string name, params object[] args)
        {
            try { return o.GetType().GetMethod(name, Any).Invoke(o, args); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        /// <summary>Clicks a menu item or a board button of the main window.</summary>
        static void Click(FormMain form, string item)
        {
            object control = Field<object>(form, item);
            if (control is ToolStripItem)
                ((ToolStripItem)control).PerformClick();
            else
                Call(control, "OnClick", EventArgs.Empty);
        }

        /// <summary>The main window as Main opens it for a new trial user; confirmations off.</summary>
        static FormMain Start()
        {
            NewUser();
            Answer<TrialDialog>(d => Click(d, "btnTry"));
            Assert.True(Program.CheckLicense());
            Preferences.MsgExit = Preferences.MsgSolveAll = Preferences.MsgClearAllCandidates = false;
            FormMain form = new FormMain();
            form.Show();
            return form;
        }

        /// <summary>Runs a job whose stand-in program records what it opened; returns the record.</summary>
        static string Opened(Action job)
        {
            string log = Path.GetTempFileName();
            string stubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs"));
            Environment.SetEnvironmentVariable("ISUDOKU_OPENED_LOG", log);
            Environment.SetEnvironmentVariable("PATH", stubs + ":" + Environment.GetEnvironmentVariable("PATH"));
            job();
            for (int i = 0; i < 50 && new FileInfo(log).Length == 0; i++)
                System.Threading.Thread.Sleep(100);
            return File.ReadAllText(log);
        }

        /// <summary>
        /// Answers the first window of type T (a MessageBox when T is Form) shown from now on;
        /// returns a function that tells whether it was shown.
        /// </summary>
        static Func<bool> Answer<T>(Action<T> answer) where T : Form
        {
            bool shown = false;
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible &&
                    (typeof(T) != typeof(Form) || f.GetType().Name == "MessageBoxForm"));
                if (form != null)
                {
                    timer.Dispose();
                    shown = true;
                    answer(form);
                }
            };
            timer.Start();
            return () => shown;
        }

        /// <summary>A machine where the program never ran: no first-use date, no key.</summary>
        static void NewUser()
        {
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
            Func<bool> trialShown = Answer<TrialDialog>(d => Click(d, "btnTry"));
            Assert.True(Program.CheckLicense());
            Assert.True(trialShown());
            Assert.Equal(RegistrationStatus.Trial, Preferences.RegistrationStatus);
            DateTime firstUse = new DateTime();
            Assert.False(RegistryHelper.ReadFirstUseDateTime(ref firstUse));
            Assert.Equal(DateTime.Today, firstUse);
            Assert.True(CommonFunctions.CheckValidLicense());
        }

        [Fact]
        public void ExpiredTrialShowsTheExpiredNoticeAndCancelEnds()
        {
            NewUser();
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
            Func<bool> invalidShown = Answer<InvalidLicenseDialog>(d => d.Close());
            Assert.False(Program.CheckLicense());
            Assert.True(invalidShown());
            Assert.Equal(RegistrationStatus.InvalidLicense, Preferences.RegistrationStatus);
            Assert.False(CommonFunctions.CheckValidLicense());
            NewUser();
        }
    
        [Fact]
        public void DifficultyMenuSetsTheDifficulty()
        {
            using (FormMain form = Start())
            {
                Click(form, "hardToolStripMenuItem");
                Assert.Equal(PuzzleDifficulty.Hard, Preferences.PuzzleDifficulty);
                Assert.True(Field<ToolStripMenuItem>(form, "hardToolStripMenuItem1").Checked);
                Click(form, "veryEasyToolStripMenuItem1");
                Assert.Equal(PuzzleDifficulty.VeryEasy, Preferences.PuzzleDifficulty);
                Assert.False(Field<ToolStripMenuItem>(form, "hardToolStripMenuItem").Checked);
            }
        }

        [Fact]
        public void ExitWritesThePreferencesTheNextStartReads()
        {
            FormMain form = Start();
            Click(form, "veryEasyToolStripMenuItem");
            Preferences.MsgExit = true;
            Func<bool> asked = Answer<Form>(f => f.DialogResult = DialogResult.Yes);
            Click(form, "exitToolStripMenuItem");
            Assert.True(asked());
            Assert.True(form.IsDisposed);
            Preferences.PuzzleDifficulty = PuzzleDifficulty.Hard;
            RegistryHelper.ReadPreferences();
            Assert.Equal(PuzzleDifficulty.VeryEasy, Preferences.PuzzleDifficulty);
            Assert.True(Preferences.MsgExit);
        }

        [Fact]
        public void DesignModeCancelGoesBackToAnEmptyBoard()
        {
            using (FormMain form = Start())
            {
                Click(form, "designPuzzleToolStripMenuItem");
                Assert.Equal(CreateMode.DesignMode, Preferences.CreateMode);
                Assert.False(Field<MenuStrip>(form, "menuStrip1").Enabled);
                Click(form, "btnCancel");
                Assert.Equal(CreateMode.NormalMode, Preferences.CreateMode);
                Assert.True(Field<MenuStrip>(form, "menuStrip1").Enabled);
                Assert.Null(Field<PuzzleState>(form, "_puzzleState"));
            }
        }

        [Fact]
        public void ToolsItemsSetTheirPreferences()
        {
            using (FormMain form = Start())
            {
                Preferences.RightButtonForPencil = Preferences.AllowKeyboardInput = Preferences.AllowMultiInputDialer = true;
                Preferences.DialerType = DialerType.Round;
                foreach (string item in new[] { "useRButtonToInputCandidatesToolStripMenuItem", "doNotUseDialerPadToolStripMenuItem",
                    "allowKeyboardInputToolStripMenuItem",
                    "doNotUseDialerPadToolStripMenuItem", "allowMultiNumberInputToolStripMenuItem", "noAnimationToolStripMenuItem" })
                {
                    Call(form, "miTools_DropDownOpening", form, EventArgs.Empty);
                    Click(form, item);
                }
                Assert.False(Preferences.RightButtonForPencil);
                Assert.False(Preferences.AllowKeyboardInput);
                Assert.False(Preferences.AllowMultiInputDialer);
                Assert.False(Preferences.UseDialerAnimation);
                Click(form, "radiateToolStripMenuItem");
                Assert.Equal(DialerAnimationType.Spoke, Preferences.DialerAnimationType);
                Assert.True(Preferences.UseDialerAnimation);
                Assert.False(Field<ToolStripMenuItem>(form, "noAnimationToolStripMenuItem").Checked);
                Assert.Equal(DialerType.Round, Preferences.DialerType);
            }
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
                Assert.Equal(ResourceHelper.MenuToolsText, Field<ToolStripMenuItem>(form, "toolsStripMenuItem").Text);
            }
        }

        [Fact]
        public void HelpAndWebSiteOpenTheirPages()
        {
            using (FormMain form = Start())
            {
                Assert.Contains("chmsee " + ResourceHelper.HelpFileNameText, Opened(() => Click(form, "helpTopicsToolStripMenuItem")));
                Assert.Contains("xdg-open " + ResourceHelper.AuthorWebSiteText, Opened(() => Click(form, "webSiteToolStripMenuItem")));
            }
        }

        [Fact]
        public void RegisterRefusesAWrongKey()
        {
            using (FormMain form = Start())
            {
                Func<bool> refused = null;
                Func<bool> shown = Answer<RegistrateDialog>(d =>
                {
                    Field<TextBox>(d, "txtboxRegistrationCode").Text = "ABCDE-FGHIJ-KLMNO-P";
                    refused = Answer<Form>(f => f.DialogResult = DialogResult.OK);
                    Click(d, "btnRegistrate");
                    Click(d, "btnOK");
                });
                Click(form, "enterRegistrationCodeToolStripMenuItem");
                Assert.True(shown() && refused());
                Assert.Equal(RegistrationStatus.Trial, Preferences.RegistrationStatus);
                Assert.Equal("", RegistryHelper.ReadSerialNumber());
            }
        }

        [Fact]
        public void AboutAndOptionsOpen()
        {
            using (FormMain form = Start())
            {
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
                Call(form, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 0, 0, -120));
                Assert.Equal(2, Field<int>(form, "curNumber"));
                Call(form, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 0, 0, 360));
                Assert.Equal(9, Field<int>(form, "curNumber"));
                Assert.True(Field<Controls.TextStatefulButton>(form, "btn9").Checked);
                Assert.False(Field<Controls.TextStatefulButton>(form, "btn2").Checked);
            }
        }

        [Fact]
        public void PenAndPencilButtonsSetTheInputMode()
        {
            Preferences.RightButtonForPencil = false;
            using (FormMain form = Start())
            {
                Click(form, "btnPencil");
                Assert.Equal(InputMode.PencilMode, Preferences.InputMode);
                Click(form, "btnPen");
                Assert.Equal(InputMode.PenMode, Preferences.InputMode);
            }
        }
    }
}
