/*
 * Shows a modal notice that the licence is invalid, with two actions that never close it: Buy Now
 * opens the purchase page, and Report opens the default mail client through a mailto: URI. The
 * constructor sets the captions from ResourceHelper after the designer layout is built, and it
 * overwrites the designer's placeholder title.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Syrobex.iSudoku.Utilities;

namespace Syrobex.iSudoku
{
	public sealed class InvalidLicenseDialog : System.Windows.Forms.Form
	{
		
		private System.Windows.Forms.Button btnBuyNow;
		private System.Windows.Forms.Label lblInvLicenseText01;
		private System.Windows.Forms.Label lblInvLicenseText02;
		private System.Windows.Forms.Label lblInvLicenseText03;
		private System.Windows.Forms.Button btnReport;
		private System.ComponentModel.Container components = null;

		public InvalidLicenseDialog()
		{
			// If building or captioning fails, the form is disposed before the exception is
			// rethrown, so its window resources are released.
			try
			{
				//
				// Required for Windows Form Designer support
				//
				InitializeComponent();
				this.Icon = ResourceHelper.MainIcon;
				this.Text = ResourceHelper.InvalidLicenseTitleText;
				// The first label's placeholder is filled with the product title text.
				this.lblInvLicenseText01.Text = String.Format(ResourceHelper.LabelInvLicenseText01, ResourceHelper.TitleText);
				this.lblInvLicenseText02.Text = ResourceHelper.LabelInvLicenseText02;
				this.btnBuyNow.Text = ResourceHelper.BuyNowText;
				this.lblInvLicenseText03.Text = ResourceHelper.LabelInvLicenseText03;
				this.btnReport.Text = ResourceHelper.ButtonReportErrorText;
			}
			catch
			{
				base.Dispose(true);
				throw;
			}
		}

		protected sealed override void Dispose( bool disposing )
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
			this.lblInvLicenseText01 = new System.Windows.Forms.Label();
			this.lblInvLicenseText02 = new System.Windows.Forms.Label();
			this.btnBuyNow = new System.Windows.Forms.Button();
			this.lblInvLicenseText03 = new System.Windows.Forms.Label();
			this.btnReport = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblInvLicenseText01
			// 
			this.lblInvLicenseText01.Location = new System.Drawing.Point(22, 23);
			this.lblInvLicenseText01.Name = "lblInvLicenseText01";
			this.lblInvLicenseText01.Size = new System.Drawing.Size(318, 36);
			this.lblInvLicenseText01.TabIndex = 0;
			// 
			// lblInvLicenseText02
			// 
			this.lblInvLicenseText02.Location = new System.Drawing.Point(22, 63);
			this.lblInvLicenseText02.Name = "lblInvLicenseText02";
			this.lblInvLicenseText02.Size = new System.Drawing.Size(318, 35);
			this.lblInvLicenseText02.TabIndex = 1;
			// 
			// btnBuyNow
			// 
			this.btnBuyNow.Location = new System.Drawing.Point(244, 94);
			this.btnBuyNow.Name = "btnBuyNow";
			this.btnBuyNow.Size = new System.Drawing.Size(96, 26);
			this.btnBuyNow.TabIndex = 2;
			this.btnBuyNow.UseVisualStyleBackColor = true;
			this.btnBuyNow.Click += new System.EventHandler(this.btnBuyNow_Click);
			// 
			// lblInvLicenseText03
			// 
			this.lblInvLicenseText03.Location = new System.Drawing.Point(22, 131);
			this.lblInvLicenseText03.Name = "lblInvLicenseText03";
			this.lblInvLicenseText03.Size = new System.Drawing.Size(318, 48);
			this.lblInvLicenseText03.TabIndex = 3;
			// 
			// btnReport
			// 
			this.btnReport.Location = new System.Drawing.Point(244, 171);
			this.btnReport.Name = "btnReport";
			this.btnReport.Size = new System.Drawing.Size(96, 26);
			this.btnReport.TabIndex = 4;
			this.btnReport.UseVisualStyleBackColor = true;
			this.btnReport.Click += new System.EventHandler(this.btnReport_Click);
			// 
			// InvalidLicenseDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(377, 224);
			this.Controls.Add(this.btnReport);
			this.Controls.Add(this.lblInvLicenseText03);
			this.Controls.Add(this.btnBuyNow);
			this.Controls.Add(this.lblInvLicenseText02);
			this.Controls.Add(this.lblInvLicenseText01);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "InvalidLicenseDialog";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "I";
			this.ResumeLayout(false);
		}
		#endregion

		#region Private Methodes
		private void btnBuyNow_Click(object sender, System.EventArgs e)
		{
			CommonFunctions.OpenPage(ResourceHelper.PurchaseLinkText, true);
		}

		private void btnReport_Click(object sender, System.EventArgs e)
		{
			// The mailto: prefix opens a new message in the default mail client instead of a web
			// page.
			CommonFunctions.OpenPage("mailto:" + "support@puzzle.example", false);
		}

		#endregion
	}
}
