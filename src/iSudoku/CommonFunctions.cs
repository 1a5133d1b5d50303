/*
 * Functions shared by the main window and the licence dialogs: the licence check the main window
 * repeats while it runs, and opening a web page or a mail message in the desktop's program.
 */
namespace Syrobex.iSudoku
{
    using System;
    using System.Diagnostics;
    using System.Windows.Forms;
    using Syrobex.iSudoku.Utilities;

    internal static class CommonFunctions
    {
        /// <summary>
        /// Registered: the stored key verifies. Trial: days are left and the trial is not flagged
        /// expired. Any other status fails.
        /// </summary>
        public static bool CheckValidLicense()
        {
            switch (Preferences.RegistrationStatus)
            {
                case RegistrationStatus.Registered:
                    return RegistrationHelper.VerifyActivationCode(RegistryHelper.ReadSerialNumber());
                case RegistrationStatus.Trial:
                    DateTime firstUseDateTime = new DateTime();
                    return !RegistryHelper.ReadFirstUseDateTime(ref firstUseDateTime) && RegistrationHelper.CalcDaysLeft(firstUseDateTime) > 0;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Opens a web page or a mailto: address; a failure is shown, not thrown.
        /// </summary>
        public static void OpenPage(string url, bool isWebPage)
        {
            try
            {
                // Mono's shell execute runs no program for an address: xdg-open opens it there.
                if (Environment.OSVersion.Platform == PlatformID.Unix)
                    Process.Start("xdg-open", url);
                else
                    Process.Start(url);
            }
            catch (Exception)
            {
                MessageBox.Show(String.Format(ResourceHelper.OpenPageFailContentText, url), ResourceHelper.OpenPageFailTitleText, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
    }
}
