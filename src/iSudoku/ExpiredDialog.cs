/*
 * Shows the modal trial-expired notice. Every caption and label is filled from ResourceHelper
 * strings after the designer layout is built, and a paint handler draws an image beside the
 * caption. Buy Now opens the purchase page and leaves the dialog open. Enter Key runs
 * RegistrateDialog, then closes this dialog with OK if registration returned OK and with Cancel
 * otherwise, so the caller reads the outcome from this dialog's result.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Syrobex.iSudoku.Utilities;


namespace Syrobex.iSudoku
{
	public class ExpiredDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblTrialExpiredText01;
		private System.Windows.Forms.Label lblTrialExpiredText02;
		private System.Windows.Forms.Label lblTrialExpiredText03;
		private System.Windows.Forms.Label lblTrialExpiredText06;
		private System.Windows.Forms.Label lblTrialExpiredText04;
		private System.Windows.Forms.Label lblTrialExpiredText05;
		private System.Windows.Forms.Button btnBuyNow;
		private System.Windows.Forms.Button btnEnterKey;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Label lblExpiredCaption;
		private System.ComponentModel.Container components = null;

		public ExpiredDialog()
		{
			// InitializeComponent must run first because the assignments below use the controls it
			// creates; if any step throws, the half-built form is disposed before the exception is
			// rethrown.
			try
			{
				//
				// Required for Windows Form Designer support
				//
				InitializeComponent();
				this.Text = ResourceHelper.TrialExpiredTitleText;
				lblExpiredCaption.Text = ResourceHelper.TrialExpiredCaptionText;
				// The first placeholder is filled with the literal 7, and labels 02 to 04 embed
				// the button and title texts so their wording matches the buttons.
				lblTrialExpiredText01.Text = String.Format(ResourceHelper.TrialExpiredText01, 7);
				lblTrialExpiredText02.Text = String.Format(ResourceHelper.TrialExpiredText02, ResourceHelper.BuyNowText);
				lblTrialExpiredText03.Text = String.Format(ResourceHelper.TrialExpiredText03, ResourceHelper.EnterNameAndKeyText);
				lblTrialExpiredText04.Text = String.Format(ResourceHelper.TrialExpiredText04, ResourceHelper.TitleText);
				lblTrialExpiredText05.Text = ResourceHelper.TrialExpiredText05;
				lblTrialExpiredText06.Text = ResourceHelper.TrialExpiredText06;
				btnBuyNow.Text = ResourceHelper.BuyNowText;
				btnEnterKey.Text = ResourceHelper.EnterNameAndKeyText;
				btnCancel.Text = ResourceHelper.CancelText;
				Icon = ResourceHelper.MainIcon;
			}
			catch
			{
				base.Dispose(true);
				throw;
			}
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				try
				{
					if (components != null) 
					{
						components.Dispose();
					}
				}
				finally
				{
					// The finally block makes base.Dispose run even when disposing the container
					// throws.
					base.Dispose( disposing );
				}
			}
			else
			{
				base.Dispose( disposing );
			}
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lblExpiredCaption = new System.Windows.Forms.Label();
			this.lblTrialExpiredText01 = new System.Windows.Forms.Label();
			this.lblTrialExpiredText02 = new System.Windows.Forms.Label();
			this.lblTrialExpiredText03 = new System.Windows.Forms.Label();
			this.lblTrialExpiredText04 = new System.Windows.Forms.Label();
			this.lblTrialExpiredText05 = new System.Windows.Forms.Label();
			this.lblTrialExpiredText06 = new System.Windows.Forms.Label();
			this.btnBuyNow = new System.Windows.Forms.Button();
			this.btnEnterKey = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblExpiredCaption
			// 
			this.lblExpiredCaption.AutoSize = true;
			this.lblExpiredCaption.Font = new System.Drawing.Font("Palatino Linotype", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblExpiredCaption.Location = new System.Drawing.Point(60, 18);
			this.lblExpiredCaption.Name = "lblExpiredCaption";
			this.lblExpiredCaption.Size = new System.Drawing.Size(61, 22);
			this.lblExpiredCaption.TabIndex = 0;
			// 
			// lblTrialExpiredText01
			// 
			this.lblTrialExpiredText01.Location = new System.Drawing.Point(28, 55);
			this.lblTrialExpiredText01.Name = "lblTrialExpiredText01";
			this.lblTrialExpiredText01.Size = new System.Drawing.Size(285, 18);
			// 
			// lblTrialExpiredText02
			// 
			this.lblTrialExpiredText02.Location = new System.Drawing.Point(28, 82);
			this.lblTrialExpiredText02.Name = "lblTrialExpiredText02";
			this.lblTrialExpiredText02.Size = new System.Drawing.Size(385, 40);
			// 
			// lblTrialExpiredText03
			// 
			this.lblTrialExpiredText03.Location = new System.Drawing.Point(28, 110);
			this.lblTrialExpiredText03.Name = "lblTrialExpiredText03";
			this.lblTrialExpiredText03.Size = new System.Drawing.Size(385, 40);
			// 
			// lblTrialExpiredText04
			// 
			this.lblTrialExpiredText04.Location = new System.Drawing.Point(54, 145);
			this.lblTrialExpiredText04.Name = "lblTrialExpiredText04";
			this.lblTrialExpiredText04.Size = new System.Drawing.Size(200, 13);
			// 
			// lblTrialExpiredText05
			// 
			this.lblTrialExpiredText05.Location = new System.Drawing.Point(54, 164);
			this.lblTrialExpiredText05.Name = "lblTrialExpiredText05";
			this.lblTrialExpiredText05.Size = new System.Drawing.Size(150, 13);
			// 
			// lblTrialExpiredText06
			// 
			this.lblTrialExpiredText06.Location = new System.Drawing.Point(54, 183);
			this.lblTrialExpiredText06.Name = "lblTrialExpiredText06";
			this.lblTrialExpiredText06.Size = new System.Drawing.Size(150, 13);
			// 
			// btnBuyNow
			// 
			this.btnBuyNow.Location = new System.Drawing.Point(27, 215);
			this.btnBuyNow.Name = "btnBuyNow";
			this.btnBuyNow.Size = new System.Drawing.Size(120, 25);
			this.btnBuyNow.TabIndex = 1;
			this.btnBuyNow.UseVisualStyleBackColor = true;
			this.btnBuyNow.Click += new System.EventHandler(this.btnBuyNow_Click);
			// 
			// btnEnterKey
			// 
			this.btnEnterKey.Location = new System.Drawing.Point(153, 215);
			this.btnEnterKey.Name = "btnEnterKey";
			this.btnEnterKey.Size = new System.Drawing.Size(120, 25);
			this.btnEnterKey.TabIndex = 2;
			this.btnEnterKey.UseVisualStyleBackColor = true;
			this.btnEnterKey.Click += new System.EventHandler(this.btnEnterKey_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(279, 215);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(120, 25);
			this.btnCancel.TabIndex = 3;
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// ExpiredDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(420, 266);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnEnterKey);
			this.Controls.Add(this.btnBuyNow);
			this.Controls.Add(this.lblTrialExpiredText06);
			this.Controls.Add(this.lblTrialExpiredText05);
			this.Controls.Add(this.lblTrialExpiredText04);
			this.Controls.Add(this.lblTrialExpiredText03);
			this.Controls.Add(this.lblTrialExpiredText02);
			this.Controls.Add(this.lblTrialExpiredText01);
			this.Controls.Add(this.lblExpiredCaption);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.CancelButton = this.btnCancel;
			this.Name = "ExpiredDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.ExpiredDialog_Paint);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		private void ExpiredDialog_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// The image is redrawn on every paint rather than held in a control, at (32, 22), left
			// of the caption label at x 60.
			e.Graphics.DrawImage(ResourceHelper.SorryImage, 32, 22);
		}

		private void btnEnterKey_Click(object sender, System.EventArgs e)
		{
			using(RegistrateDialog dlg = new RegistrateDialog())
			{
				// Any result other than OK, including closing the key dialog, ends this dialog as
				// Cancel.
				if (DialogResult.OK == dlg.ShowDialog())
				{
					DialogResult = DialogResult.OK;
					Close();
				}
				else
				{
					DialogResult = DialogResult.Cancel;
					Close();
				}
			}
		}

		private void btnBuyNow_Click(object sender, System.EventArgs e)
		{
			CommonFunctions.OpenPage(ResourceHelper.PurchaseLinkText, true);
		}
	}
}
