namespace Syrobex.iSudoku.Tests
{
    using System;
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
    }
}
