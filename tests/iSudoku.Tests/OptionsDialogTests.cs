/*
 * Drives the options dialog through its real controls, found by name, to check that OK writes one
 * changed setting from each page into the static Preferences while Cancel leaves the defaults. The
 * tab shown last is written back in both cases. Each run resets Preferences first, so every
 * expected value is either the default or its changed counterpart.
 */
namespace Syrobex.iSudoku.Tests
{
    using System.Windows.Forms;
    using Xunit;

    public class OptionsDialogTests
    {
        // One control on each page is changed from its default, then OK or Cancel is clicked and
        // the dialog closed on the Clipboard page.
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void OkWritesEachPageAndCancelWritesNone(bool ok)
        {
            Preferences.ApplyDefaultParameters();
            Preferences.OptionsTabIndex = 2;
            using (OptionsDialog dialog = new OptionsDialog())
            {
                // The dialog is shown, not only constructed, so the tab check below sees the form
                // after it has loaded.
                dialog.Show();
                TabControl tabs = Find<TabControl>(dialog, "tabOptions");
                Assert.Equal(2, tabs.SelectedIndex);
                Find<ComboBox>(dialog, "cboDirectMethodClear").SelectedIndex = 1;
                Find<CheckBox>(dialog, "chkShowDialerPad").Checked = false;
                Find<RadioButton>(dialog, "rdoHintOption1").Checked = true;
                Find<CheckBox>(dialog, "chkMsgExit").Checked = false;
                Find<RadioButton>(dialog, "rdoFileFormat0").Checked = true;
                Find<CheckBox>(dialog, "chkUseSaveSettings").Checked = false;
                // The tab is moved after the edits. Both branches later expect 5, so the open tab
                // is stored even on Cancel.
                tabs.SelectedIndex = 5;
                Find<Button>(dialog, ok ? "btnOK" : "btnCancel").PerformClick();
                dialog.Close();
            }
            // With Cancel, each expected value is the default restored above, such as true here
            // and Round for the dialer.
            Assert.Equal(!ok, Preferences.DirectMethodClear);
            Assert.Equal(ok ? DialerType.None : DialerType.Round, Preferences.DialerType);
            Assert.Equal(ok ? HintOptions.Option2_1HT2S : HintOptions.Option4_1S, Preferences.HintOptions);
            Assert.Equal(!ok, Preferences.MsgExit);
            Assert.Equal(ok ? PuzzleFormat.OneLineCellNumber : PuzzleFormat.WithCandidates, Preferences.FileSaveFormat);
            Assert.Equal(!ok, Preferences.SynchronizeCopyWithFileSettings);
            Assert.Equal(5, Preferences.OptionsTabIndex);
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            // Passing true searches nested containers such as tab pages. If no control has the
            // name, indexing the empty result throws and fails the test.
            return (T)parent.Controls.Find(name, true)[0];
        }
    }
}
