/*
 * Shows a wait message while a background worker makes a new puzzle of the preferred size and
 * difficulty. The dialog closes itself with OK and State set once the puzzle is ready; Cancel asks
 * the worker to stop and closes the dialog at once with Cancel.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Syrobex.iSudoku.Utilities;

namespace Syrobex.iSudoku
{
	public class AsyncGeneratorDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblGenerating;
		private System.Windows.Forms.Button btnCancel;
		private System.ComponentModel.BackgroundWorker bgWorker;
		private PuzzleState _state;

		public AsyncGeneratorDialog()
		{
			InitializeComponent();

			this.Text = ResourceHelper.TitleText;
			this.lblGenerating.Text = ResourceHelper.GeneratingText;
			this.btnCancel.Text = ResourceHelper.CancelText;
		}

		/// <summary>
		/// The new puzzle; null until the worker has finished.
		/// </summary>
		public PuzzleState State
		{
			get { return _state; }
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lblGenerating = new System.Windows.Forms.Label();
			this.btnCancel = new System.Windows.Forms.Button();
			this.bgWorker = new System.ComponentModel.BackgroundWorker();
			this.SuspendLayout();
			// 
			// lblGenerating
			// 
			this.lblGenerating.Location = new System.Drawing.Point(16, 20);
			this.lblGenerating.Name = "lblGenerating";
			this.lblGenerating.Size = new System.Drawing.Size(228, 20);
			this.lblGenerating.TabIndex = 0;
			this.lblGenerating.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(93, 56);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 25);
			this.btnCancel.TabIndex = 1;
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// bgWorker
			// 
			this.bgWorker.WorkerSupportsCancellation = true;
			this.bgWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgWorker_DoWork);
			this.bgWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgWorker_RunWorkerCompleted);
			// 
			// AsyncGeneratorDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(260, 96);
			this.ControlBox = false;
			this.Controls.Add(this.lblGenerating);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "AsyncGeneratorDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Load += new System.EventHandler(this.AsyncGeneratorDialog_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private void AsyncGeneratorDialog_Load(object sender, EventArgs e)
		{
			this.bgWorker.RunWorkerAsync();
		}

		private void bgWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			e.Result = PuzzleGenerator.Generate((byte)Preferences.PuzzleSize, Preferences.PuzzleDifficulty, this.bgWorker);
			e.Cancel = this.bgWorker.CancellationPending;
		}

		// Runs on the dialog's thread. A cancelled run leaves the closed dialog alone.
		private void bgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (!e.Cancelled)
			{
				this._state = (PuzzleState)e.Result;
				this.DialogResult = DialogResult.OK;
			}
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			this.bgWorker.CancelAsync();
		}
	}
}
