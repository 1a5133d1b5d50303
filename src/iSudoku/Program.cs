/*
 * The program's start: works out the licence state (a stored key, else the trial days), shows the
 * trial, expired or invalid-licence notice it calls for, then runs the main window.
 */
namespace Syrobex.iSudoku
{
    using System;
    using System.Windows.Forms;
    using Syrobex.iSudoku.Utilities;

    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            if (CheckLicense())
            {
                Application.Run(new FormMain());
            }
        }

        /// <summary>
        /// Sets Preferences.RegistrationStatus and shows its notice. A stored key that does not
        /// verify, Cancel on the expired notice or no Try on the trial notice give false: the
        /// program ends. The first run writes the first-use date; an expired trial is flagged so.
        /// </summary>
        internal static bool CheckLicense()
        {
            string serialNumber = RegistryHelper.ReadSerialNumber();
            if (serialNumber.Length != 0)
            {
                if (RegistrationHelper.VerifyActivationCode(serialNumber))
                {
                    Preferences.RegistrationStatus = RegistrationStatus.Registered;
                    return true;
                }
                Preferences.RegistrationStatus = RegistrationStatus.InvalidLicense;
                using (InvalidLicenseDialog dlg = new InvalidLicenseDialog())
                {
                    dlg.ShowDialog();
                }
                return false;
            }

            Preferences.ApplyRegistrationParameters();
            string encryptedDateTime = null;
            if (!RegistryHelper.ReadFirstUseEncryptDateTime(ref encryptedDateTime))
            {
                RegistryHelper.WriteFirstUseDateTime(false);
            }
            DateTime firstUseDateTime = new DateTime();
            if (RegistryHelper.ReadFirstUseDateTime(ref firstUseDateTime) || 0 == RegistrationHelper.CalcDaysLeft(firstUseDateTime))
            {
                RegistryHelper.WriteFirstUseDateTime(true);
                Preferences.RegistrationStatus = RegistrationStatus.TrialExpired;
                using (ExpiredDialog dlg = new ExpiredDialog())
                {
                    return dlg.ShowDialog() == DialogResult.OK;
                }
            }
            using (TrialDialog dlg = new TrialDialog())
            {
                return dlg.ShowDialog() == DialogResult.OK;
            }
        }
    }
}
