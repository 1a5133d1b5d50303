/*
 * The Options dialog: six pages (General, Input, Hints, Messages, File, Clipboard) whose controls
 * show the Preferences when it opens. OK writes every control back into Preferences; Cancel leaves
 * them as they were. Each group of radio buttons is kept in an array indexed by the value of the
 * enum it sets. The dialog opens on Preferences.OptionsTabIndex and keeps the last page there when
 * it closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Syrobex.iSudoku.Utilities;

namespace Syrobex.iSudoku
{
	/// <summary>
	/// The dialog builds and positions its controls itself in InitializeComponent, using the Place
	/// and PlaceRadioButtons helpers. The constructor then fills in every caption from
	/// ResourceHelper, loads the control values from Preferences and calls UpdateEnabled.
	/// Preferences is written back only in btnOK_Click, and OptionsTabIndex in OnFormClosed.
	/// </summary>
	public class OptionsDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TabControl tabOptions;
		private System.Windows.Forms.TabPage tabGeneral;
		private System.Windows.Forms.TabPage tabInput;
		private System.Windows.Forms.TabPage tabHints;
		private System.Windows.Forms.TabPage tabMessages;
		private System.Windows.Forms.TabPage tabFile;
		private System.Windows.Forms.TabPage tabClipboard;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		// General
		private System.Windows.Forms.GroupBox grpMethods;
		private System.Windows.Forms.Label lblDirectMethod;
		private System.Windows.Forms.ComboBox cboDirectMethodClear;
		private System.Windows.Forms.Label lblClearCandidates;
		private System.Windows.Forms.Label lblCandidatesMethod;
		private System.Windows.Forms.ComboBox cboCandidatesMethodShow;
		private System.Windows.Forms.Label lblUpdateCandidates;
		private System.Windows.Forms.GroupBox grpDisplay;
		private System.Windows.Forms.Label lblMouseOverCell;
		private System.Windows.Forms.CheckBox chkHighlightRowColumn;
		private System.Windows.Forms.CheckBox chkHighlightCell;
		private System.Windows.Forms.CheckBox chkWarnOnError;
		private System.Windows.Forms.Label lblFilter;
		private System.Windows.Forms.CheckBox chkValueFilter;
		private System.Windows.Forms.CheckBox chkCandidatesFilter;
		// Input
		private System.Windows.Forms.RadioButton rdoRightButtonForPencil;
		private System.Windows.Forms.RadioButton rdoLeftButtonForPencil;
		private System.Windows.Forms.CheckBox chkAllowKeyboard;
		private System.Windows.Forms.GroupBox grpDialerPad;
		private System.Windows.Forms.CheckBox chkShowDialerPad;
		private System.Windows.Forms.CheckBox chkUseAnimation;
		/// <summary>
		/// Three buttons, one per DialerAnimationType value, with the button's index equal to the
		/// value. All three sit in grpDialerPad, which keeps them in a radio group apart from the
		/// two mouse-button choices placed directly on tabInput.
		/// </summary>
		private System.Windows.Forms.RadioButton[] rdoAnimations;
		private System.Windows.Forms.CheckBox chkAllowMultiInput;
		// Hints
		private System.Windows.Forms.GroupBox grpHints;
		/// <summary>
		/// Four buttons in grpHints, indexed by the HintOptions value they stand for. The
		/// constructor sets the text of exactly these four indices.
		/// </summary>
		private System.Windows.Forms.RadioButton[] rdoHintOptions;
		private System.Windows.Forms.CheckBox chkHighlightUnit;
		// Messages
		private System.Windows.Forms.GroupBox grpPopupMessages;
		private System.Windows.Forms.Label lblShowWarnings;
		private System.Windows.Forms.CheckBox chkMsgSolveAll;
		private System.Windows.Forms.CheckBox chkMsgClearAllCandidates;
		private System.Windows.Forms.CheckBox chkMsgExit;
		private System.Windows.Forms.GroupBox grpTooltips;
		private System.Windows.Forms.CheckBox chkShowTooltips;
		// File
		private System.Windows.Forms.GroupBox grpFileText;
		/// <summary>
		/// Four buttons in grpFileText, indexed by PuzzleFormat value. The constructor's caption
		/// loop writes formats[i] into both this array and rdoCopyFormats, so both arrays need at
		/// least as many buttons as there are format captions.
		/// </summary>
		private System.Windows.Forms.RadioButton[] rdoFileFormats;
		private System.Windows.Forms.CheckBox chkFileOrigPuzzle;
		private System.Windows.Forms.GroupBox grpFileImage;
		private System.Windows.Forms.CheckBox chkFileIndices;
		// Clipboard
		private System.Windows.Forms.CheckBox chkUseSaveSettings;
		private System.Windows.Forms.GroupBox grpCopyText;
		/// <summary>
		/// The same four-button layout as rdoFileFormats, but in grpCopyText, so the clipboard
		/// format is chosen independently of the file format.
		/// </summary>
		private System.Windows.Forms.RadioButton[] rdoCopyFormats;
		private System.Windows.Forms.CheckBox chkCopyOrigPuzzle;
		private System.Windows.Forms.GroupBox grpCopyImage;
		private System.Windows.Forms.CheckBox chkCopyIndices;

		/// <summary>
		/// InitializeComponent must run first because every control field is null until it does.
		/// After that the order is captions, then values from Preferences, then enabled states,
		/// then the selected page. Each value load that changes a watched control raises
		/// CheckedChanged and so runs UpdateEnabled early.
		/// </summary>
		public OptionsDialog()
		{
			InitializeComponent();

			this.Text = ResourceHelper.OptionsText;
			this.btnOK.Text = ResourceHelper.OKText;
			this.btnCancel.Text = ResourceHelper.CancelText;

			this.tabGeneral.Text = ResourceHelper.GeneralText;
			this.grpMethods.Text = ResourceHelper.MethodsOptionText;
			this.lblDirectMethod.Text = ResourceHelper.WhenDirectMethodChosenText;
			this.lblClearCandidates.Text = ResourceHelper.ClearAllCandidatesText;
			this.lblCandidatesMethod.Text = ResourceHelper.WhenCandidatesMethodChosenText;
			this.lblUpdateCandidates.Text = ResourceHelper.UpdateCandidatesText;
			// Item 0 is "will", item 1 "will not".
			this.cboDirectMethodClear.Items.AddRange(new object[] { ResourceHelper.WillText, ResourceHelper.WillNotText });
			this.cboCandidatesMethodShow.Items.AddRange(new object[] { ResourceHelper.WillText, ResourceHelper.WillNotText });
			this.grpDisplay.Text = ResourceHelper.DisplayText;
			this.lblMouseOverCell.Text = ResourceHelper.WhenMouseIsOverACellText;
			this.chkHighlightRowColumn.Text = ResourceHelper.HighlightTheRowAndColumnText;
			this.chkHighlightCell.Text = ResourceHelper.HighlightTheCellText;
			this.chkWarnOnError.Text = ResourceHelper.WarnOnErrorText;
			this.lblFilter.Text = ResourceHelper.FilterText;
			this.chkValueFilter.Text = ResourceHelper.FilterForValueText;
			this.chkCandidatesFilter.Text = ResourceHelper.FilterForCandidatesText;

			this.tabInput.Text = ResourceHelper.OptionInputText;
			this.rdoRightButtonForPencil.Text = ResourceHelper.OptionInputLVRCText;
			this.rdoLeftButtonForPencil.Text = ResourceHelper.OptionInputLVCRCText;
			this.chkAllowKeyboard.Text = ResourceHelper.OptionInputAllowKeyboardText;
			this.grpDialerPad.Text = ResourceHelper.DialerPadText;
			this.chkShowDialerPad.Text = ResourceHelper.OptionInputShowDialerPadText;
			this.chkUseAnimation.Text = ResourceHelper.OptionInputUseAnimationText;
			this.rdoAnimations[(int)DialerAnimationType.FadeInFadeOut].Text = ResourceHelper.OptionInputFIFOText;
			this.rdoAnimations[(int)DialerAnimationType.Spoke].Text = ResourceHelper.OptionInputSpokeText;
			this.rdoAnimations[(int)DialerAnimationType.Spiral].Text = ResourceHelper.OptionInputSpiralText;
			this.chkAllowMultiInput.Text = ResourceHelper.OptionInputAllowMultipleInputText;

			this.tabHints.Text = ResourceHelper.HintText;
			this.grpHints.Text = ResourceHelper.OptionHintsGrpBoxText;
			this.rdoHintOptions[(int)HintOptions.Option1_1H2T3S].Text = ResourceHelper.OptionHintsRdoOption1Text;
			this.rdoHintOptions[(int)HintOptions.Option2_1HT2S].Text = ResourceHelper.OptionHintsRdoOption2Text;
			this.rdoHintOptions[(int)HintOptions.Option3_1H2S].Text = ResourceHelper.OptionHintsRdoOption3Text;
			this.rdoHintOptions[(int)HintOptions.Option4_1S].Text = ResourceHelper.OptionHintsRdoOption4Text;
			this.chkHighlightUnit.Text = ResourceHelper.OptionHintsChkHighlightUnitText;

			this.tabMessages.Text = ResourceHelper.MessagesText;
			this.grpPopupMessages.Text = ResourceHelper.PopupMessageText;
			this.lblShowWarnings.Text = ResourceHelper.ShowWarningMessagesText;
			this.chkMsgSolveAll.Text = ResourceHelper.MessageOnSolveAllText;
			this.chkMsgClearAllCandidates.Text = ResourceHelper.MessageOnClearCandidatesText;
			this.chkMsgExit.Text = ResourceHelper.MessageOnExitText;
			this.grpTooltips.Text = ResourceHelper.TooltipText;
			this.chkShowTooltips.Text = ResourceHelper.ShowTooltipText;

			this.tabFile.Text = ResourceHelper.FileText;
			this.grpFileText.Text = ResourceHelper.SaveAsTextText;
			this.chkFileOrigPuzzle.Text = ResourceHelper.SaveOrigPuzzleText;
			this.grpFileImage.Text = ResourceHelper.SaveAsImageText;
			this.chkFileIndices.Text = ResourceHelper.CopyIndexText;
			this.tabClipboard.Text = ResourceHelper.ClipboardText;
			this.chkUseSaveSettings.Text = ResourceHelper.UseSaveSettingsText;
			this.grpCopyText.Text = ResourceHelper.CopyAsTextText;
			this.chkCopyOrigPuzzle.Text = ResourceHelper.CopyOrigPuzzleText;
			this.grpCopyImage.Text = ResourceHelper.CopyAsImageText;
			this.chkCopyIndices.Text = ResourceHelper.CopyIndexText;
			// Format1Text..Format4Text name the PuzzleFormat values 0..3.
			string[] formats = { ResourceHelper.Format1Text, ResourceHelper.Format2Text, ResourceHelper.Format3Text, ResourceHelper.Format4Text };
			for (int i = 0; i < formats.Length; i++)
			{
				this.rdoFileFormats[i].Text = formats[i];
				this.rdoCopyFormats[i].Text = formats[i];
			}

			// True maps to index 0 ("will") and false to index 1 ("will not"); e.g.
			// DirectMethodClear false selects "will not". btnOK_Click reverses this by testing
			// SelectedIndex == 0.
			this.cboDirectMethodClear.SelectedIndex = Preferences.DirectMethodClear ? 0 : 1;
			this.cboCandidatesMethodShow.SelectedIndex = Preferences.CandidatesMethodShow ? 0 : 1;
			this.chkHighlightRowColumn.Checked = Preferences.ShowCrossUnits;
			this.chkHighlightCell.Checked = Preferences.ShowCellOnMouseMove;
			this.chkWarnOnError.Checked = Preferences.ShowErrorInput;
			this.chkValueFilter.Checked = Preferences.ValueFilter;
			this.chkCandidatesFilter.Checked = Preferences.CandidatesFilter;
			this.rdoRightButtonForPencil.Checked = Preferences.RightButtonForPencil;
			// Both buttons are set so the pair always shows one choice, whichever way the stored
			// flag points.
			this.rdoLeftButtonForPencil.Checked = !Preferences.RightButtonForPencil;
			this.chkAllowKeyboard.Checked = Preferences.AllowKeyboardInput;
			// The check box only records whether a pad is shown, so any DialerType other than None
			// shows as checked.
			this.chkShowDialerPad.Checked = Preferences.DialerType != DialerType.None;
			this.chkUseAnimation.Checked = Preferences.UseDialerAnimation;
			// The enum value is cast to an array index; a stored value outside 0..2 throws
			// IndexOutOfRangeException here.
			this.rdoAnimations[(int)Preferences.DialerAnimationType].Checked = true;
			this.chkAllowMultiInput.Checked = Preferences.AllowMultiInputDialer;
			this.rdoHintOptions[(int)Preferences.HintOptions].Checked = true;
			this.chkHighlightUnit.Checked = Preferences.HighlightUnitOnShowTech;
			this.chkMsgSolveAll.Checked = Preferences.MsgSolveAll;
			this.chkMsgClearAllCandidates.Checked = Preferences.MsgClearAllCandidates;
			this.chkMsgExit.Checked = Preferences.MsgExit;
			this.chkShowTooltips.Checked = Preferences.ShowTooltips;
			this.rdoFileFormats[(int)Preferences.FileSaveFormat].Checked = true;
			this.chkFileOrigPuzzle.Checked = Preferences.FileSaveOrigPuzzleOnly;
			this.chkFileIndices.Checked = Preferences.FileSaveImageWithIndices;
			this.chkUseSaveSettings.Checked = Preferences.SynchronizeCopyWithFileSettings;
			this.rdoCopyFormats[(int)Preferences.CopyFormat].Checked = true;
			this.chkCopyOrigPuzzle.Checked = Preferences.CopyOrigPuzzleOnly;
			this.chkCopyIndices.Checked = Preferences.CopyImageWithIndices;
			// CheckedChanged only fires when a value actually changes. If every loaded value
			// matches the control's default, UpdateEnabled would never have run, so it is called
			// once explicitly to bring all enabled states in line with the loaded values.
			UpdateEnabled(this, EventArgs.Empty);

			// This is set last, once the pages are filled, so the dialog opens on the page that
			// OnFormClosed stored the previous time.
			this.tabOptions.SelectedIndex = Preferences.OptionsTabIndex;
		}

		/// <summary>
		/// Each page's controls are placed relative to their group box or page. Group boxes and
		/// combo boxes get explicit sizes because Place turns AutoSize on only for labels and
		/// button-like controls. UpdateEnabled is hooked only to rdoLeftButtonForPencil of the
		/// mouse pair, since any change to the pair also flips that button's Checked. It is also
		/// hooked to the dialer and save-settings check boxes.
		/// </summary>
		private void InitializeComponent()
		{
			this.tabOptions = new System.Windows.Forms.TabControl();
			this.tabGeneral = new System.Windows.Forms.TabPage();
			this.tabInput = new System.Windows.Forms.TabPage();
			this.tabHints = new System.Windows.Forms.TabPage();
			this.tabMessages = new System.Windows.Forms.TabPage();
			this.tabFile = new System.Windows.Forms.TabPage();
			this.tabClipboard = new System.Windows.Forms.TabPage();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();

			this.grpMethods = Place(this.tabGeneral, new GroupBox(), "grpMethods", 8, 6);
			this.grpMethods.Size = new System.Drawing.Size(424, 116);
			this.lblDirectMethod = Place(this.grpMethods, new Label(), "lblDirectMethod", 12, 20);
			this.cboDirectMethodClear = Place(this.grpMethods, new ComboBox(), "cboDirectMethodClear", 28, 40);
			this.lblClearCandidates = Place(this.grpMethods, new Label(), "lblClearCandidates", 144, 43);
			this.lblCandidatesMethod = Place(this.grpMethods, new Label(), "lblCandidatesMethod", 12, 68);
			this.cboCandidatesMethodShow = Place(this.grpMethods, new ComboBox(), "cboCandidatesMethodShow", 28, 88);
			this.lblUpdateCandidates = Place(this.grpMethods, new Label(), "lblUpdateCandidates", 144, 91);
			this.cboDirectMethodClear.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboDirectMethodClear.Width = 110;
			this.cboCandidatesMethodShow.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboCandidatesMethodShow.Width = 110;
			this.grpDisplay = Place(this.tabGeneral, new GroupBox(), "grpDisplay", 8, 128);
			this.grpDisplay.Size = new System.Drawing.Size(424, 182);
			this.lblMouseOverCell = Place(this.grpDisplay, new Label(), "lblMouseOverCell", 12, 20);
			this.chkHighlightRowColumn = Place(this.grpDisplay, new CheckBox(), "chkHighlightRowColumn", 28, 40);
			this.chkHighlightCell = Place(this.grpDisplay, new CheckBox(), "chkHighlightCell", 28, 62);
			this.chkWarnOnError = Place(this.grpDisplay, new CheckBox(), "chkWarnOnError", 12, 88);
			this.lblFilter = Place(this.grpDisplay, new Label(), "lblFilter", 12, 116);
			this.chkValueFilter = Place(this.grpDisplay, new CheckBox(), "chkValueFilter", 28, 136);
			this.chkCandidatesFilter = Place(this.grpDisplay, new CheckBox(), "chkCandidatesFilter", 28, 158);

			this.rdoRightButtonForPencil = Place(this.tabInput, new RadioButton(), "rdoRightButtonForPencil", 12, 10);
			this.rdoLeftButtonForPencil = Place(this.tabInput, new RadioButton(), "rdoLeftButtonForPencil", 12, 32);
			this.chkAllowKeyboard = Place(this.tabInput, new CheckBox(), "chkAllowKeyboard", 12, 58);
			this.grpDialerPad = Place(this.tabInput, new GroupBox(), "grpDialerPad", 8, 86);
			this.grpDialerPad.Size = new System.Drawing.Size(424, 162);
			this.chkShowDialerPad = Place(this.grpDialerPad, new CheckBox(), "chkShowDialerPad", 12, 20);
			this.chkUseAnimation = Place(this.grpDialerPad, new CheckBox(), "chkUseAnimation", 28, 44);
			this.rdoAnimations = PlaceRadioButtons(this.grpDialerPad, "rdoAnimation", 3, 44, 66);
			this.chkAllowMultiInput = Place(this.grpDialerPad, new CheckBox(), "chkAllowMultiInput", 28, 134);
			this.rdoLeftButtonForPencil.CheckedChanged += new System.EventHandler(this.UpdateEnabled);
			this.chkShowDialerPad.CheckedChanged += new System.EventHandler(this.UpdateEnabled);
			this.chkUseAnimation.CheckedChanged += new System.EventHandler(this.UpdateEnabled);

			this.grpHints = Place(this.tabHints, new GroupBox(), "grpHints", 8, 6);
			this.grpHints.Size = new System.Drawing.Size(424, 120);
			this.rdoHintOptions = PlaceRadioButtons(this.grpHints, "rdoHintOption", 4, 12, 20);
			this.chkHighlightUnit = Place(this.tabHints, new CheckBox(), "chkHighlightUnit", 12, 136);

			this.grpPopupMessages = Place(this.tabMessages, new GroupBox(), "grpPopupMessages", 8, 6);
			this.grpPopupMessages.Size = new System.Drawing.Size(424, 116);
			this.lblShowWarnings = Place(this.grpPopupMessages, new Label(), "lblShowWarnings", 12, 20);
			this.chkMsgSolveAll = Place(this.grpPopupMessages, new CheckBox(), "chkMsgSolveAll", 28, 40);
			this.chkMsgClearAllCandidates = Place(this.grpPopupMessages, new CheckBox(), "chkMsgClearAllCandidates", 28, 62);
			this.chkMsgExit = Place(this.grpPopupMessages, new CheckBox(), "chkMsgExit", 28, 84);
			this.grpTooltips = Place(this.tabMessages, new GroupBox(), "grpTooltips", 8, 130);
			this.grpTooltips.Size = new System.Drawing.Size(424, 50);
			this.chkShowTooltips = Place(this.grpTooltips, new CheckBox(), "chkShowTooltips", 12, 20);

			this.grpFileText = Place(this.tabFile, new GroupBox(), "grpFileText", 8, 6);
			this.grpFileText.Size = new System.Drawing.Size(424, 140);
			this.rdoFileFormats = PlaceRadioButtons(this.grpFileText, "rdoFileFormat", 4, 12, 20);
			this.chkFileOrigPuzzle = Place(this.grpFileText, new CheckBox(), "chkFileOrigPuzzle", 12, 112);
			this.grpFileImage = Place(this.tabFile, new GroupBox(), "grpFileImage", 8, 154);
			this.grpFileImage.Size = new System.Drawing.Size(424, 50);
			this.chkFileIndices = Place(this.grpFileImage, new CheckBox(), "chkFileIndices", 12, 20);

			this.chkUseSaveSettings = Place(this.tabClipboard, new CheckBox(), "chkUseSaveSettings", 12, 8);
			this.grpCopyText = Place(this.tabClipboard, new GroupBox(), "grpCopyText", 8, 34);
			this.grpCopyText.Size = new System.Drawing.Size(424, 140);
			this.rdoCopyFormats = PlaceRadioButtons(this.grpCopyText, "rdoCopyFormat", 4, 12, 20);
			this.chkCopyOrigPuzzle = Place(this.grpCopyText, new CheckBox(), "chkCopyOrigPuzzle", 12, 112);
			this.grpCopyImage = Place(this.tabClipboard, new GroupBox(), "grpCopyImage", 8, 182);
			this.grpCopyImage.Size = new System.Drawing.Size(424, 50);
			this.chkCopyIndices = Place(this.grpCopyImage, new CheckBox(), "chkCopyIndices", 12, 20);
			this.chkUseSaveSettings.CheckedChanged += new System.EventHandler(this.UpdateEnabled);

			// The pages are in the order of Preferences.OptionsTabIndex.
			this.tabOptions.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.tabGeneral, this.tabInput, this.tabHints, this.tabMessages, this.tabFile, this.tabClipboard });
			this.tabOptions.Location = new System.Drawing.Point(8, 8);
			this.tabOptions.Name = "tabOptions";
			this.tabOptions.Size = new System.Drawing.Size(448, 340);
			this.tabOptions.TabIndex = 0;
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(300, 356);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 25);
			this.btnOK.TabIndex = 1;
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(381, 356);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 25);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.UseVisualStyleBackColor = true;
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(464, 389);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.tabOptions);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "OptionsDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Adds a control to its parent at (x, y); labels, check boxes and radio buttons size to
		/// their text.
		/// </summary>
		private static T Place<T>(Control parent, T control, string name, int x, int y) where T : Control
		{
			// The name is what a control's Name property reports; e.g. PlaceRadioButtons passes
			// names such as "rdoHintOption2".
			control.Name = name;
			control.Location = new Point(x, y);
			// CheckBox and RadioButton derive from ButtonBase, so they size to their text just as
			// labels do. GroupBox and ComboBox keep their default size until the caller sets Size
			// or Width.
			control.AutoSize = control is Label || control is ButtonBase;
			// The parent matters beyond layout: radio buttons that share a parent form one
			// mutually exclusive group.
			parent.Controls.Add(control);
			// Returning the control as T lets the caller assign it straight to a typed field
			// without a cast.
			return control;
		}

		/// <summary>
		/// One column of radio buttons, 22 pixels apart; button i stands for the enum value i.
		/// </summary>
		private static RadioButton[] PlaceRadioButtons(Control parent, string name, int count, int x, int y)
		{
			// The array is filled in order, so the array index, the name suffix and the vertical
			// slot all match the enum value.
			RadioButton[] buttons = new RadioButton[count];
			for (int i = 0; i < count; i++)
			{
				// With y = 20, the four hint buttons land at y 20, 42, 64 and 86. The format check
				// boxes at y 112 therefore sit below the last button.
				buttons[i] = Place(parent, new RadioButton(), name + i, x, y + i * 22);
			}
			return buttons;
		}

		/// <summary>
		/// As in the Tools menu: keyboard input works only with the left button for candidates and
		/// no dialer pad, and the dialer settings only with the pad. While copying uses the save
		/// settings, the clipboard's own settings are unused.
		/// </summary>
		private void UpdateEnabled(object sender, EventArgs e)
		{
			// For example, if the left button is chosen but the pad is on, keyboard input stays
			// disabled. Disabling a control leaves its Checked value as is, and btnOK_Click saves
			// that value anyway.
			this.chkAllowKeyboard.Enabled = this.rdoLeftButtonForPencil.Checked && !this.chkShowDialerPad.Checked;
			// Turning the pad off does not uncheck chkUseAnimation; it only disables it.
			this.chkUseAnimation.Enabled = this.chkShowDialerPad.Checked;
			this.chkAllowMultiInput.Enabled = this.chkShowDialerPad.Checked;
			foreach (RadioButton rdo in this.rdoAnimations)
			{
				// The pad check is repeated here because chkUseAnimation may still be checked
				// while the pad is off. The animation choices need both boxes to be checked.
				rdo.Enabled = this.chkShowDialerPad.Checked && this.chkUseAnimation.Checked;
			}
			// Disabling a group box also disables every control inside it. The copy settings keep
			// their values and are still saved on OK.
			this.grpCopyText.Enabled = !this.chkUseSaveSettings.Checked;
			this.grpCopyImage.Enabled = !this.chkUseSaveSettings.Checked;
		}

		/// <summary>
		/// This runs on the OK click, before the form closes through the button's DialogResult.
		/// Cancel has no handler, so closing with Cancel or the close box writes nothing back.
		/// </summary>
		private void btnOK_Click(object sender, EventArgs e)
		{
			Preferences.DirectMethodClear = this.cboDirectMethodClear.SelectedIndex == 0;
			Preferences.CandidatesMethodShow = this.cboCandidatesMethodShow.SelectedIndex == 0;
			Preferences.ShowCrossUnits = this.chkHighlightRowColumn.Checked;
			Preferences.ShowCellOnMouseMove = this.chkHighlightCell.Checked;
			Preferences.ShowErrorInput = this.chkWarnOnError.Checked;
			Preferences.ValueFilter = this.chkValueFilter.Checked;
			Preferences.CandidatesFilter = this.chkCandidatesFilter.Checked;
			Preferences.RightButtonForPencil = this.rdoRightButtonForPencil.Checked;
			Preferences.AllowKeyboardInput = this.chkAllowKeyboard.Checked;
			// A pad that is kept keeps its type; a new one is the round pad, as in the Tools menu.
			if (this.chkShowDialerPad.Checked != (Preferences.DialerType != DialerType.None))
			{
				// For example, a stored None with the box now checked becomes Round, and any shown
				// type with the box now cleared becomes None.
				Preferences.DialerType = this.chkShowDialerPad.Checked ? DialerType.Round : DialerType.None;
			}
			Preferences.UseDialerAnimation = this.chkUseAnimation.Checked;
			// FindIndex returns the position of the checked button, which is also the enum value.
			// The constructor checks one button in this group. If none were checked, FindIndex
			// would return -1 and the cast would pass that on.
			Preferences.DialerAnimationType = (DialerAnimationType)Array.FindIndex(this.rdoAnimations, rdo => rdo.Checked);
			Preferences.AllowMultiInputDialer = this.chkAllowMultiInput.Checked;
			Preferences.HintOptions = (HintOptions)Array.FindIndex(this.rdoHintOptions, rdo => rdo.Checked);
			Preferences.HighlightUnitOnShowTech = this.chkHighlightUnit.Checked;
			Preferences.MsgSolveAll = this.chkMsgSolveAll.Checked;
			Preferences.MsgClearAllCandidates = this.chkMsgClearAllCandidates.Checked;
			Preferences.MsgExit = this.chkMsgExit.Checked;
			Preferences.ShowTooltips = this.chkShowTooltips.Checked;
			// As with the other radio groups, the checked button's position is the PuzzleFormat
			// value; e.g. the third button saves format value 2.
			Preferences.FileSaveFormat = (PuzzleFormat)Array.FindIndex(this.rdoFileFormats, rdo => rdo.Checked);
			Preferences.FileSaveOrigPuzzleOnly = this.chkFileOrigPuzzle.Checked;
			Preferences.FileSaveImageWithIndices = this.chkFileIndices.Checked;
			// The clipboard fields below are saved even while this box disables their groups, so
			// unchecking it later restores them.
			Preferences.SynchronizeCopyWithFileSettings = this.chkUseSaveSettings.Checked;
			Preferences.CopyFormat = (PuzzleFormat)Array.FindIndex(this.rdoCopyFormats, rdo => rdo.Checked);
			Preferences.CopyOrigPuzzleOnly = this.chkCopyOrigPuzzle.Checked;
			Preferences.CopyImageWithIndices = this.chkCopyIndices.Checked;
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			// OnFormClosed runs however the dialog closes, so the last page shown is remembered
			// after OK, Cancel or the close box. It is stored before base.OnFormClosed raises
			// FormClosed to any listeners.
			Preferences.OptionsTabIndex = this.tabOptions.SelectedIndex;
			base.OnFormClosed(e);
		}
	}
}
