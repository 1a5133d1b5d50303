/*
 * Collects a registration code and checks it with RegistrationHelper.VerifyActivationCode. On
 * success it stores the code through RegistryHelper, marks Preferences as registered, shows a
 * thanks box and closes with DialogResult.OK. A failed check shows an error box and leaves the
 * dialog open, and an empty box does nothing. The link label carries the purchase link as its
 * LinkData, which the click handler hands to CommonFunctions.OpenPage. The close button closes
 * without setting DialogResult to OK.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using Syrobex.iSudoku.Utilities;

namespace Syrobex.iSudoku
{
	/// <summary>
	/// Summary description for Registration.
	/// </summary>
	public sealed class RegistrateDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button btnRegistrate;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.LinkLabel linkLabel;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox txtboxRegistrationCode;
		private System.ComponentModel.Container components = null;

		public RegistrateDialog()
		{
			// The controls must exist before the resource texts below are assigned to them.
			InitializeComponent();

			this.Text = ResourceHelper.RegistrateThanks;

			this.label4.Text = ResourceHelper.RegistrateLabel4Text;
			this.label2.Text = String.Format("{0}{1}", ResourceHelper.TrialLabel2Text, ResourceHelper.ColonText);
			this.label3.Text = ResourceHelper.TrialLabel7Text;
			this.btnRegistrate.Text = ResourceHelper.RegistrateText;
			this.btnOK.Text = ResourceHelper.CloseText;
			this.linkLabel.Text = ResourceHelper.OnlineRegistrateText;
			// The link spans the whole label text, so it must be added after that text is set; its
			// data is the string the click handler later opens.
			this.linkLabel.Links.Add(0, linkLabel.Text.Length, ResourceHelper.PurchaseLinkText);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool b )
		{
			try
			{
				if( b )
				{
					if(components != null)
					{
						components.Dispose();
					}
				}
			}
			finally
			{
				base.Dispose( b );
			}
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnRegistrate = new System.Windows.Forms.Button();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.linkLabel = new System.Windows.Forms.LinkLabel();
			this.btnOK = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.txtboxRegistrationCode = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// btnRegistrate
			// 
			this.btnRegistrate.Font = new System.Drawing.Font("SimSun", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.btnRegistrate.Location = new System.Drawing.Point(290, 67);
			this.btnRegistrate.Name = "btnRegistrate";
			this.btnRegistrate.Size = new System.Drawing.Size(110, 27);
			this.btnRegistrate.TabIndex = 10;
			this.btnRegistrate.UseVisualStyleBackColor = true;
			this.btnRegistrate.Click += new System.EventHandler(this.btnRegistrate_Click);
			// 
			// label3
			// 
			this.label3.Font = new System.Drawing.Font("SimSun", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.label3.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.label3.Location = new System.Drawing.Point(17, 18);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(383, 37);
			this.label3.TabIndex = 11;
			this.label3.Text = "1";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label4
			// 
			this.label4.Font = new System.Drawing.Font("SimSun", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.label4.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.label4.Location = new System.Drawing.Point(17, 115);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(383, 33);
			this.label4.TabIndex = 11;
			this.label4.Text = "如";
			// 
			// linkLabel
			// 
			this.linkLabel.AutoSize = true;
			this.linkLabel.Font = new System.Drawing.Font("SimSun", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.linkLabel.Location = new System.Drawing.Point(19, 162);
			this.linkLabel.Name = "linkLabel";
			this.linkLabel.Size = new System.Drawing.Size(21, 13);
			this.linkLabel.TabIndex = 12;
			this.linkLabel.TabStop = true;
			this.linkLabel.Text = "天";
			this.linkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_LinkClicked);
			// 
			// btnOK
			// 
			this.btnOK.Font = new System.Drawing.Font("SimSun", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.btnOK.Location = new System.Drawing.Point(290, 154);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(110, 26);
			this.btnOK.TabIndex = 13;
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(19, 74);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(55, 13);
			this.label2.TabIndex = 6;
			this.label2.Text = "注册码：";
			// 
			// txtboxRegistrationCode
			// 
			this.txtboxRegistrationCode.Location = new System.Drawing.Point(102, 71);
			this.txtboxRegistrationCode.Name = "txtboxRegistrationCode";
			this.txtboxRegistrationCode.Size = new System.Drawing.Size(182, 20);
			this.txtboxRegistrationCode.TabIndex = 9;
			// 
			// RegistrateDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(415, 206);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.linkLabel);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.btnRegistrate);
			this.Controls.Add(this.txtboxRegistrationCode);
			this.Controls.Add(this.label2);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "RegistrateDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private void btnRegistrate_Click(object sender, System.EventArgs e)
		{
			// Only an empty box is ignored; whitespace-only input still goes to verification,
			// which rejects anything not exactly 19 characters long.
			if (txtboxRegistrationCode.TextLength != 0)
			{
				string serialNumber = txtboxRegistrationCode.Text;
				// The check runs on the text exactly as typed, while only the stored copy below is
				// trimmed and upper-cased.
				if (RegistrationHelper.VerifyActivationCode(serialNumber))
				{
					RegistryHelper.SaveSerialNumber(serialNumber.Trim().ToUpper());
					// Updates the in-memory status that AboutDialog reads when it builds its title
					// line.
					Preferences.RegistrationStatus = RegistrationStatus.Registered;
					MessageBox.Show(ResourceHelper.ThanksForRegistrationContentText, ResourceHelper.ThanksForRegistrationTitleText,MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					// Lets the code that called ShowDialog tell a successful registration apart
					// from a plain close.
					this.DialogResult = DialogResult.OK;
					this.Close();
				}
				else
				{
                    MessageBox.Show(ResourceHelper.SorryForRegistrationContentText, ResourceHelper.SorryForRegistrationTitleText, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void linkLabel_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// The link data was stored as a string when the link was added, so the cast yields the
			// purchase link.
			CommonFunctions.OpenPage(e.Link.LinkData as string, true);
		}
	}
}
