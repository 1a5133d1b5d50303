/*
 * Shows a fixed-size About box whose caption, labels, button text and icon are filled from
 * ResourceHelper after the designer layout is built. The product line gets a not-registered suffix
 * unless Preferences reports the registered status. The OK button, which is also the accept
 * button, closes the form.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Syrobex.iSudoku.Utilities;

namespace Syrobex.iSudoku
{
	/// <summary>
	/// Summary description for About.
	/// </summary>
	public class AboutDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.PictureBox picBoxIcon;
		private System.Windows.Forms.Label lblProgramTitle;
		private System.Windows.Forms.Label lblAuthor;
		private System.Windows.Forms.Label lblStudio;
		private System.Windows.Forms.GroupBox grpSep;
		private System.Windows.Forms.Label lblEmail;
		private System.ComponentModel.Container components = null;

		public AboutDialog()
		{
			// Must run first because it creates the controls that the following lines assign to;
			// before it they are null.
			InitializeComponent();

			this.Text = String.Format(ResourceHelper.AboutFormatText, ResourceHelper.TitleText);

			// Empty when registered, otherwise " - " followed by the resource text, so only the
			// unregistered title line gets a suffix.
			string notRegisteredStr = Preferences.RegistrationStatus == RegistrationStatus.Registered ? "" : String.Format(" - {0}", ResourceHelper.NotRegisteredText);

			this.lblProgramTitle.Text = String.Format("{0}{1}", 
				ResourceHelper.GetProductFullNameAndVersion(true),
				notRegisteredStr); 

			this.lblAuthor.Text = String.Format("{0}: {1}", ResourceHelper.ByText, ResourceHelper.AuthorNameText);

			this.lblStudio.Text = ResourceHelper.StudioNameText;
			
			this.btnOK.Text = ResourceHelper.OKText;

			this.picBoxIcon.Image = ResourceHelper.MainIconImage;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool b )
		{
			// Owned components are disposed only on the disposing path, and the finally block
			// makes the base cleanup run even if that throws.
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
			this.btnOK = new System.Windows.Forms.Button();
			this.picBoxIcon = new System.Windows.Forms.PictureBox();
			this.lblProgramTitle = new System.Windows.Forms.Label();
			this.lblAuthor = new System.Windows.Forms.Label();
			this.lblStudio = new System.Windows.Forms.Label();
			this.grpSep = new System.Windows.Forms.GroupBox();
			this.lblEmail = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.picBoxIcon)).BeginInit();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(260, 119);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(68, 27);
			this.btnOK.TabIndex = 0;
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// picBoxIcon
			// 
			this.picBoxIcon.Location = new System.Drawing.Point(23, 20);
			this.picBoxIcon.Name = "picBoxIcon";
			this.picBoxIcon.Size = new System.Drawing.Size(53, 50);
			this.picBoxIcon.TabIndex = 1;
			this.picBoxIcon.TabStop = false;
			// 
			// lblProgramTitle
			// 
			this.lblProgramTitle.AutoSize = true;
			this.lblProgramTitle.Location = new System.Drawing.Point(95, 21);
			this.lblProgramTitle.Name = "lblProgramTitle";
			this.lblProgramTitle.Size = new System.Drawing.Size(0, 13);
			this.lblProgramTitle.TabIndex = 2;
			// 
			// lblAuthor
			// 
			this.lblAuthor.AutoSize = true;
			this.lblAuthor.Location = new System.Drawing.Point(95, 43);
			this.lblAuthor.Name = "lblAuthor";
			this.lblAuthor.Size = new System.Drawing.Size(0, 13);
			this.lblAuthor.TabIndex = 2;
			// 
			// lblStudio
			// 
			this.lblStudio.AutoSize = true;
			this.lblStudio.Location = new System.Drawing.Point(95, 65);
			this.lblStudio.Name = "lblStudio";
			this.lblStudio.Size = new System.Drawing.Size(0, 13);
			this.lblStudio.TabIndex = 2;
			// 
			// grpSep
			// 
			this.grpSep.Location = new System.Drawing.Point(16, 105);
			this.grpSep.Name = "grpSep";
			this.grpSep.Size = new System.Drawing.Size(312, 8);
			this.grpSep.TabIndex = 3;
			this.grpSep.TabStop = false;
			// 
			// lblEmail
			// 
			this.lblEmail.AutoSize = true;
			this.lblEmail.Location = new System.Drawing.Point(95, 87);
			this.lblEmail.Name = "lblEmail";
			this.lblEmail.Size = new System.Drawing.Size(113, 13);
			this.lblEmail.TabIndex = 2;
			this.lblEmail.Text = "info@puzzle.example";
			// 
			// AboutDialog
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(340, 159);
			this.Controls.Add(this.grpSep);
			this.Controls.Add(this.lblStudio);
			this.Controls.Add(this.lblEmail);
			this.Controls.Add(this.lblAuthor);
			this.Controls.Add(this.lblProgramTitle);
			this.Controls.Add(this.picBoxIcon);
			this.Controls.Add(this.btnOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutDialog";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			((System.ComponentModel.ISupportInitialize)(this.picBoxIcon)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
	}
}
