/*
 * Builds a fixed-size trial reminder dialog that works out the remaining trial days once, in the
 * constructor, and redraws them in every Paint as a bar split into seven segments. The constructor
 * reads the registration status. In trial mode it also reads the first-use date and converts it to
 * a day count; any other status or failure ends with a Cancel result. The Paint handler places the
 * bar in the gap between lblText and btnTry, so it depends on the layout set by
 * InitializeComponent. Try and a successful key entry return OK, while Buy Now leaves the dialog
 * open.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Syrobex.iSudoku.Utilities;

namespace Syrobex.iSudoku
{
    public class TrialDialog : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label lblCaption;
        private System.Windows.Forms.Label lblText;
        private System.Windows.Forms.Button btnTry;
        private System.Windows.Forms.Button btnEnterKey;
        private System.Windows.Forms.Button btnBuyNow;
        private System.ComponentModel.Container components;
        /// <summary>
        /// Days left, drawn as _daysLeft sevenths of the bar; stays 0 unless the trial-date read
        /// succeeds.
        /// </summary>
        protected int _daysLeft;
        public TrialDialog()
        {
            try
            {
                InitializeComponent();
                this._daysLeft = 0;
                try
                {
                    if (RegistrationStatus.Trial == Preferences.RegistrationStatus)
                    {
                        DateTime dateTime = new DateTime();
                        RegistryHelper.ReadFirstUseDateTime(ref dateTime);
                        this._daysLeft = RegistrationHelper.CalcDaysLeft(dateTime);
                    }
                    else
                    {
                        // Sends a non-trial status into the same catch as a failed date read, so
                        // both end in Cancel with _daysLeft at 0.
                        throw new System.ArgumentOutOfRangeException("Trial Expired.");
                    }
                }
                catch (System.Exception)
                {
                    base.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                    base.Close();
                }
                this.Text = ResourceHelper.GetProductFullNameAndVersion(false);
                this.lblCaption.Text = string.Format(Syrobex.iSudoku.Utilities.ResourceHelper.TrialCaptionText, ResourceHelper.TitleText);
                // The 7 matches the full scale the Paint handler uses for the bar.
                this.lblText.Text = string.Format(Syrobex.iSudoku.Utilities.ResourceHelper.TrialText, 7);
                this.btnTry.Text = ResourceHelper.TrialButtonText;
                this.btnEnterKey.Text = ResourceHelper.EnterNameAndKeyText;
                this.btnBuyNow.Text = ResourceHelper.BuyNowText;
                this.Icon = Syrobex.iSudoku.Utilities.ResourceHelper.MainIcon;
            }
            catch
            {
                // A failure while building the dialog disposes the partly built form before the
                // exception is rethrown.
                base.Dispose(true);
                throw;
            }
        }
        private void ReleaseComponents()
        {
            if (this.components != null)
            {
                this.components.Dispose();
            }
        }
        private void InitializeComponent()
        {
            this.lblCaption = new System.Windows.Forms.Label();
            this.lblText = new System.Windows.Forms.Label();
            this.btnTry = new System.Windows.Forms.Button();
            this.btnEnterKey = new System.Windows.Forms.Button();
            this.btnBuyNow = new System.Windows.Forms.Button();
            base.SuspendLayout();

            this.lblCaption.AutoSize = true;
            this.lblCaption.Font = new System.Drawing.Font("Palatino Linotype", 14.25f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCaption.Location = new System.Drawing.Point(46, 20);
            this.lblCaption.Name = "lblCaption";
            this.lblCaption.Size = new System.Drawing.Size(25, 26);
            this.lblCaption.TabIndex = 0;
            this.lblText.ForeColor = System.Drawing.Color.Black;
            this.lblText.Location = new System.Drawing.Point(22, 65);
            this.lblText.Name = "lblText";
            this.lblText.Size = new System.Drawing.Size(349, 34);
            this.lblText.TabIndex = 1;
            this.btnTry.ForeColor = System.Drawing.Color.Black;
            this.btnTry.Location = new System.Drawing.Point(30, 162);
            this.btnTry.Name = "btnTry";
            this.btnTry.Size = new System.Drawing.Size(97, 25);
            this.btnTry.TabIndex = 2;
            this.btnTry.UseVisualStyleBackColor = true;
            this.btnTry.Click += new System.EventHandler(this.btnTry_Click);
            this.btnEnterKey.ForeColor = System.Drawing.Color.Black;
            this.btnEnterKey.Location = new System.Drawing.Point(133, 162);
            this.btnEnterKey.Name = "btnEnterKey";
            this.btnEnterKey.Size = new System.Drawing.Size(118, 25);
            this.btnEnterKey.TabIndex = 3;
            this.btnEnterKey.UseVisualStyleBackColor = true;
            this.btnEnterKey.Click += new System.EventHandler(this.btnEnterKey_Click);
            this.btnBuyNow.ForeColor = System.Drawing.Color.Black;
            this.btnBuyNow.Location = new System.Drawing.Point(256, 162);
            this.btnBuyNow.Name = "btnBuyNow";
            this.btnBuyNow.Size = new System.Drawing.Size(97, 25);
            this.btnBuyNow.TabIndex = 4;
            this.btnBuyNow.UseVisualStyleBackColor = true;
            this.btnBuyNow.Click += new System.EventHandler(this.btnBuyNow_Click);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(383, 216);
            this.ControlBox = false;
            this.Controls.Add(this.btnBuyNow);
            this.Controls.Add(this.btnEnterKey);
            this.Controls.Add(this.btnTry);
            this.Controls.Add(this.lblText);
            this.Controls.Add(this.lblCaption);
            this.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TrialDialog";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "iSudoku";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.TrialDialog_Paint);
            base.ResumeLayout(false);
            base.PerformLayout();
        }
        private void TrialDialog_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            Pen pen = new Pen(Color.Black, 2);
            Pen pen2 = new Pen(Color.Gray, 1);
            int red;
            int green;
            if (_daysLeft > 3)
            {
                // Green-side example: 5 days gives (2*127/3)+128 = 84+128 = 212 red, which is
                // yellow-green; 7 days gives 128 and 4 days gives 255.
                red = ((7 - _daysLeft) * 127 / 3) + 128;
                if (red > 255)
                {
                    red = 255;
                }
                green = 255;
            }
            else
            {
                red = 255;
                // Red-side example: 2 days gives 2*255/4 = 127 green, which is orange; 0 days
                // gives pure red.
                green = _daysLeft * 255 / 4;
            }
            if (green < 0)
            {
                green = 0;
            }
            SolidBrush FramePen = new SolidBrush(Color.FromArgb(red, green, 0));
            Rectangle rcDays = new Rectangle();
            int heightLineSpan = btnTry.Top - lblText.Bottom;
            // With the designer layout the gap is 162-99 = 63, so the bar is at top 99+21 = 120,
            // height 27, left 30 and width 353-30 = 323.
            Rectangle rcTmpDays = new Rectangle(
                btnTry.Left, 
                lblText.Bottom + heightLineSpan/3, 
                btnBuyNow.Right - btnTry.Left, 
                heightLineSpan*3/7
                );
            rcDays = rcTmpDays;
            Rectangle rcFill = rcDays;
            // 5 days fills 323*5/7 = 230 pixels.
            rcFill.Width = rcDays.Width * (_daysLeft) / 7;
            Graphics g = e.Graphics;
            g.FillRectangle(FramePen, rcFill);
            // Integer division gives 323/7 = 46, so the six ticks fall at 76, 122 and so on, and
            // the last segment takes the remainder.
            int tmpTickWidth = rcDays.Width / 7;
            int ticksWidth = rcDays.Left;
            for (uint i = 0; i < 6; i++)
            {
                ticksWidth += tmpTickWidth;
                g.DrawLine(pen2, ticksWidth, rcDays.Top, ticksWidth, rcDays.Bottom);
            }
            g.DrawRectangle(pen, rcDays);
            FramePen.Dispose();
            pen2.Dispose();
            pen.Dispose();
            Brush TextBrush = new SolidBrush(Color.Black);
            StringFormat StrFmt = new StringFormat();
            StrFmt.Alignment = StringAlignment.Center;
            StrFmt.LineAlignment = StringAlignment.Center;
            Font font = new Font("Arial", 9, FontStyle.Bold);
            // The end labels are centred on the bar's ends, one font height above its top.
            g.DrawString("0", font, TextBrush, (float)rcDays.Left, (float)(rcDays.Y - font.GetHeight()), StrFmt);
            g.DrawString(7.ToString(), font, TextBrush, (float)rcDays.Right, (float)(rcDays.Y - (int)font.GetHeight()), StrFmt);
            // The current count is drawn above the fill's right edge, except at 0 and 7 where it
            // would overlap an end label.
            switch (_daysLeft)
            {
                case 0:
                case 7:
                    break;
                default:
                    g.DrawString(_daysLeft.ToString(), font, TextBrush, (float)(rcFill.Right), (float)(rcFill.Y - font.GetHeight()), StrFmt);
                    break;
            }
            font.Dispose();
            StrFmt.Dispose();
            TextBrush.Dispose();
        }
        private void btnTry_Click(object sender, System.EventArgs e)
        {
            // When the dialog is shown modally, setting DialogResult closes it.
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }
        private void btnEnterKey_Click(object sender, System.EventArgs e)
        {
            // The registration dialog is disposed on both paths; only an OK from it closes this
            // dialog with OK.
            RegistrateDialog dlg = new RegistrateDialog();
            if(System.Windows.Forms.DialogResult.OK == dlg.ShowDialog())
            {
                dlg.Dispose();
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
                this.Close();
            }
            else
            {
                dlg.Dispose();
            }
        }

        private void btnBuyNow_Click(object sender, System.EventArgs e)
        {
            // Only opens the purchase page; this dialog stays open with no result set.
            CommonFunctions.OpenPage(Syrobex.iSudoku.Utilities.ResourceHelper.PurchaseLinkText, true);
        }
        /// <summary>
        /// The component container is released only on an explicit dispose, and the base dispose
        /// always runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    ReleaseComponents();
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
