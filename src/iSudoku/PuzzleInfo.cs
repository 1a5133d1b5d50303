/*
 * The puzzle's properties dialog: the board size, a status text, how many cells the original
 * puzzle gave, how many are filled now and how many are left empty, and whether help was used.
 * Every value is fixed in the constructor; OK closes it.
 */
using System;
using System.Windows.Forms;
using Syrobex.iSudoku.Utilities;

namespace Syrobex.iSudoku
{
	/// <summary>
	/// Shows read-only figures about a puzzle and reads nothing back. OK, Enter and Esc all close
	/// it with DialogResult.OK, because btnOK is both the accept and the cancel button.
	/// </summary>
	public class PuzzleInfo : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblSize;
		private System.Windows.Forms.Label lblStatus;
		private System.Windows.Forms.Label lblOriginal;
		private System.Windows.Forms.Label lblCurrent;
		private System.Windows.Forms.Label lblLeft;
		private System.Windows.Forms.Label lblSizeValue;
		private System.Windows.Forms.Label lblStatusValue;
		private System.Windows.Forms.Label lblOriginalValue;
		private System.Windows.Forms.Label lblCurrentValue;
		private System.Windows.Forms.Label lblLeftValue;
		private System.Windows.Forms.Label lblHelped;
		private System.Windows.Forms.Button btnOK;

		/// <summary>
		/// The board size and the count of givens come from original. The filled and empty counts
		/// come from current.
		/// </summary>
		public PuzzleInfo(PuzzleState original, PuzzleState current, string status, bool helped)
		{
			InitializeComponent();

			this.Text = ResourceHelper.PuzzleInfoText;
			this.lblSize.Text = ResourceHelper.PuzzleSizeLabelText;
			this.lblStatus.Text = ResourceHelper.PuzzleStatusLabelText;
			this.lblOriginal.Text = ResourceHelper.PuzzleOriginalNumberLabelText;
			this.lblCurrent.Text = ResourceHelper.PuzzleCurrentlNumberLabelText;
			this.lblLeft.Text = ResourceHelper.PuzzleNumberLeftLabelText;
			this.btnOK.Text = ResourceHelper.OKText;

			// The size is written twice, so a size of 9 shows as "9 x 9".
			this.lblSizeValue.Text = String.Format("{0} x {0}", original.PuzzleSize);
			// The status value label is 36 pixels tall, so a longer status text can wrap to a
			// second line.
			this.lblStatusValue.Text = status;
			this.lblOriginalValue.Text = original.FilledCells.ToString();
			this.lblCurrentValue.Text = current.FilledCells.ToString();
			// Empty cells are the cell count minus the filled cells: CellNumber 81 with 30 filled
			// shows 51.
			this.lblLeftValue.Text = (current.CellNumber - current.FilledCells).ToString();
			this.lblHelped.Text = helped ? ResourceHelper.HelpedText : ResourceHelper.NotHelpedText;
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lblSize = new System.Windows.Forms.Label();
			this.lblStatus = new System.Windows.Forms.Label();
			this.lblOriginal = new System.Windows.Forms.Label();
			this.lblCurrent = new System.Windows.Forms.Label();
			this.lblLeft = new System.Windows.Forms.Label();
			this.lblSizeValue = new System.Windows.Forms.Label();
			this.lblStatusValue = new System.Windows.Forms.Label();
			this.lblOriginalValue = new System.Windows.Forms.Label();
			this.lblCurrentValue = new System.Windows.Forms.Label();
			this.lblLeftValue = new System.Windows.Forms.Label();
			this.lblHelped = new System.Windows.Forms.Label();
			this.btnOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblSize, lblStatus, lblOriginal, lblCurrent, lblLeft
			// 
			this.lblSize.Location = new System.Drawing.Point(16, 16);
			this.lblSize.Name = "lblSize";
			this.lblSize.Size = new System.Drawing.Size(160, 20);
			this.lblStatus.Location = new System.Drawing.Point(16, 40);
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new System.Drawing.Size(160, 20);
			this.lblOriginal.Location = new System.Drawing.Point(16, 80);
			this.lblOriginal.Name = "lblOriginal";
			this.lblOriginal.Size = new System.Drawing.Size(160, 20);
			this.lblCurrent.Location = new System.Drawing.Point(16, 104);
			this.lblCurrent.Name = "lblCurrent";
			this.lblCurrent.Size = new System.Drawing.Size(160, 20);
			this.lblLeft.Location = new System.Drawing.Point(16, 128);
			this.lblLeft.Name = "lblLeft";
			this.lblLeft.Size = new System.Drawing.Size(160, 20);
			// 
			// lblSizeValue, lblStatusValue, lblOriginalValue, lblCurrentValue, lblLeftValue
			// 
			this.lblSizeValue.Location = new System.Drawing.Point(180, 16);
			this.lblSizeValue.Name = "lblSizeValue";
			this.lblSizeValue.Size = new System.Drawing.Size(200, 20);
			this.lblStatusValue.Location = new System.Drawing.Point(180, 40);
			this.lblStatusValue.Name = "lblStatusValue";
			this.lblStatusValue.Size = new System.Drawing.Size(200, 36);
			this.lblOriginalValue.Location = new System.Drawing.Point(180, 80);
			this.lblOriginalValue.Name = "lblOriginalValue";
			this.lblOriginalValue.Size = new System.Drawing.Size(200, 20);
			this.lblCurrentValue.Location = new System.Drawing.Point(180, 104);
			this.lblCurrentValue.Name = "lblCurrentValue";
			this.lblCurrentValue.Size = new System.Drawing.Size(200, 20);
			this.lblLeftValue.Location = new System.Drawing.Point(180, 128);
			this.lblLeftValue.Name = "lblLeftValue";
			this.lblLeftValue.Size = new System.Drawing.Size(200, 20);
			// 
			// lblHelped
			// 
			this.lblHelped.Location = new System.Drawing.Point(16, 156);
			this.lblHelped.Name = "lblHelped";
			this.lblHelped.Size = new System.Drawing.Size(364, 20);
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(305, 188);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 25);
			this.btnOK.TabIndex = 0;
			this.btnOK.UseVisualStyleBackColor = true;
			// 
			// PuzzleInfo
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnOK;
			this.ClientSize = new System.Drawing.Size(396, 226);
			this.Controls.Add(this.lblSize);
			this.Controls.Add(this.lblStatus);
			this.Controls.Add(this.lblOriginal);
			this.Controls.Add(this.lblCurrent);
			this.Controls.Add(this.lblLeft);
			this.Controls.Add(this.lblSizeValue);
			this.Controls.Add(this.lblStatusValue);
			this.Controls.Add(this.lblOriginalValue);
			this.Controls.Add(this.lblCurrentValue);
			this.Controls.Add(this.lblLeftValue);
			this.Controls.Add(this.lblHelped);
			this.Controls.Add(this.btnOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PuzzleInfo";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);

		}
		#endregion
	}
}
