/*
 * Creates the main window's controls, and menu, toolbar and context-menu entries for the same
 * action share one handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Media;
using System.Threading;
using System.Resources;

using Syrobex.SuDoKu;
using Syrobex.iSuDoKu.Controls;

namespace Syrobex.iSuDoKu
{
    /// <summary>
    /// The window used to play the Su Doku game.
    /// </summary>
    public partial class FormMain : Form
    {
        #region Components

        /// <summary>
        /// Layout stays suspended until every control is configured. Both timers start stopped, and
        /// undo and redo start disabled.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.puzzleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.setDifficultyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.veryEasyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.easyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.normalToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.hardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.veryHardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.designPuzzleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem17 = new System.Windows.Forms.ToolStripSeparator();
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.restartPuzzleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripSeparator();
            this.propertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem15 = new System.Windows.Forms.ToolStripSeparator();
            this.savePuzzleAsImageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem16 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.inputToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.useRButtonToInputCandidatesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.allowKeyboardInputToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem10 = new System.Windows.Forms.ToolStripSeparator();
            this.doNotUseDialerPadToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.useDialerPadToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.noAnimationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fadeEffectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.radiateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.spinToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem9 = new System.Windows.Forms.ToolStripSeparator();
            this.allowMultiNumberInputToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem11 = new System.Windows.Forms.ToolStripSeparator();
            this.autoupdateCandidatesToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.clearAllCandidatesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem6 = new System.Windows.Forms.ToolStripSeparator();
            this.highlightAllValuesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.highlightAllCandidatesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem14 = new System.Windows.Forms.ToolStripSeparator();
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyAsImageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pasteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem12 = new System.Windows.Forms.ToolStripSeparator();
            this.solvePuzzleStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.optionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.languageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.englishToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.simplifiedChineseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.traditionalChineseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpTopicsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.enterRegistrationCodeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.webSiteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolbtnNew = new System.Windows.Forms.ToolStripButton();
            this.toolbtnLoad = new System.Windows.Forms.ToolStripButton();
            this.toolbtnSave = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolDDBtnDifficulty = new System.Windows.Forms.ToolStripDropDownButton();
            this.veryEasyToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.easyToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.mediumToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.hardToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.veryHardToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolbtnOptions = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolbtnHelp = new System.Windows.Forms.ToolStripButton();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolbtnRestart = new System.Windows.Forms.ToolStripButton();
            this.timerPuzzle = new System.Windows.Forms.Timer(this.components);
            this.timerMessage = new System.Windows.Forms.Timer(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.autoUpdateCandidatesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.clearAllCandidatesRToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem7 = new System.Windows.Forms.ToolStripSeparator();
            this.filterOnValueToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.filterOnCandidatesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem13 = new System.Windows.Forms.ToolStripSeparator();
            this.restartPuzzleToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.solvePuzzleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem8 = new System.Windows.Forms.ToolStripSeparator();
            this.puzzleInfoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pnlHint = new Syrobex.iSuDoKu.Controls.StatusPanel();
            this.btnCancel = new Syrobex.iSuDoKu.Controls.TextStatefulButton();
            this.btnOK = new Syrobex.iSuDoKu.Controls.TextStatefulButton();
            this.pnlAssist = new Syrobex.iSuDoKu.Controls.ScalePanel();
            this.configButton = new Syrobex.iSuDoKu.Controls.TextStatefulButton();
            this.candidateButton = new Syrobex.iSuDoKu.Controls.TextStatefulButton();
            this.solveButton = new Syrobex.iSuDoKu.Controls.TextStatefulButton();
            this.hintButton = new Syrobex.iSuDoKu.Controls.TextStatefulButton();
            this.redoButton = new Syrobex.iSuDoKu.Controls.TextStatefulButton();
            this.undoButton = new Syrobex.iSuDoKu.Controls.TextStatefulButton();
            this.btn0 = new Syrobex.iSuDoKu.Controls.TextStatefulButton();
            this.btn8 = new Syrobex.iSuDoKu.Controls.TextStatefulButton();
            this.btn6 = new Syrobex.iSuDoKu.Controls.TextStatefulButton();
            this.btn4 = new Syrobex.iSuDoKu.Controls.TextStatefulButton();
            this.btn2 = new Syrobex.iSuDoKu.Controls.TextStatefulButton();
            this.btn9 = new Syrobex.iSuDoKu.Controls.TextStatefulButton();
            this.btn7 = new Syrobex.iSuDoKu.Controls.TextStatefulButton();
            this.btn5 = new Syrobex.iSuDoKu.Controls.TextStatefulButton();
            this.btn3 = new Syrobex.iSuDoKu.Controls.TextStatefulButton();
            this.btn1 = new Syrobex.iSuDoKu.Controls.TextStatefulButton();
            this.btnPencil = new Syrobex.iSuDoKu.Controls.TextStatefulButton();
            this.btnPen = new Syrobex.iSuDoKu.Controls.TextStatefulButton();
            this.pnlSuDoKu = new Syrobex.iSuDoKu.Controls.SuDoKuPanel();
            this.menuStrip1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.pnlHint.SuspendLayout();
            this.pnlAssist.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.puzzleToolStripMenuItem,
            this.toolsStripMenuItem,
            this.languageToolStripMenuItem,
            this.helpToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(632, 24);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // puzzleToolStripMenuItem
            // 
            this.puzzleToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newToolStripMenuItem,
            this.setDifficultyToolStripMenuItem,
            this.toolStripMenuItem3,
            this.designPuzzleToolStripMenuItem,
            this.toolStripMenuItem17,
            this.openToolStripMenuItem,
            this.saveToolStripMenuItem,
            this.toolStripMenuItem2,
            this.restartPuzzleToolStripMenuItem,
            this.toolStripMenuItem5,
            this.propertiesToolStripMenuItem,
            this.toolStripMenuItem15,
            this.savePuzzleAsImageToolStripMenuItem,
            this.toolStripMenuItem16,
            this.exitToolStripMenuItem});
            this.puzzleToolStripMenuItem.Name = "puzzleToolStripMenuItem";
            this.puzzleToolStripMenuItem.Size = new System.Drawing.Size(49, 20);
            this.puzzleToolStripMenuItem.Text = "Puzzle";
            // 
            // newToolStripMenuItem
            // 
            this.newToolStripMenuItem.Name = "newToolStripMenuItem";
            this.newToolStripMenuItem.Size = new System.Drawing.Size(158, 22);
            this.newToolStripMenuItem.Text = "New Puzzle";
            this.newToolStripMenuItem.Click += new System.EventHandler(this.toolbtnNew_Click);
            // 
            // setDifficultyToolStripMenuItem
            // 
            this.setDifficultyToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.veryEasyToolStripMenuItem,
            this.easyToolStripMenuItem,
            this.normalToolStripMenuItem,
            this.hardToolStripMenuItem,
            this.veryHardToolStripMenuItem});
            this.setDifficultyToolStripMenuItem.Name = "setDifficultyToolStripMenuItem";
            this.setDifficultyToolStripMenuItem.Size = new System.Drawing.Size(158, 22);
            this.setDifficultyToolStripMenuItem.Text = "Set Difficulty";
            // 
            // veryEasyToolStripMenuItem
            // 
            this.veryEasyToolStripMenuItem.Name = "veryEasyToolStripMenuItem";
            this.veryEasyToolStripMenuItem.Size = new System.Drawing.Size(122, 22);
            this.veryEasyToolStripMenuItem.Text = "Very Easy";
            this.veryEasyToolStripMenuItem.Click += new System.EventHandler(this.difficultyMenuItem_CheckedChanged);
            // 
            // easyToolStripMenuItem
            // 
            this.easyToolStripMenuItem.Name = "easyToolStripMenuItem";
            this.easyToolStripMenuItem.Size = new System.Drawing.Size(122, 22);
            this.easyToolStripMenuItem.Text = "Easy";
            this.easyToolStripMenuItem.Click += new System.EventHandler(this.difficultyMenuItem_CheckedChanged);
            // 
            // normalToolStripMenuItem
            // 
            this.normalToolStripMenuItem.Name = "normalToolStripMenuItem";
            this.normalToolStripMenuItem.Size = new System.Drawing.Size(122, 22);
            this.normalToolStripMenuItem.Text = "Normal";
            this.normalToolStripMenuItem.Click += new System.EventHandler(this.difficultyMenuItem_CheckedChanged);
            // 
            // hardToolStripMenuItem
            // 
            this.hardToolStripMenuItem.Name = "hardToolStripMenuItem";
            this.hardToolStripMenuItem.Size = new System.Drawing.Size(122, 22);
            this.hardToolStripMenuItem.Text = "Hard";
            this.hardToolStripMenuItem.Click += new System.EventHandler(this.difficultyMenuItem_CheckedChanged);
            // 
            // veryHardToolStripMenuItem
            // 
            this.veryHardToolStripMenuItem.Name = "veryHardToolStripMenuItem";
            this.veryHardToolStripMenuItem.Size = new System.Drawing.Size(122, 22);
            this.veryHardToolStripMenuItem.Text = "Very Hard";
            this.veryHardToolStripMenuItem.Click += new System.EventHandler(this.difficultyMenuItem_CheckedChanged);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(155, 6);
            // 
            // designPuzzleToolStripMenuItem
            // 
            this.designPuzzleToolStripMenuItem.Name = "designPuzzleToolStripMenuItem";
            this.designPuzzleToolStripMenuItem.Size = new System.Drawing.Size(158, 22);
            this.designPuzzleToolStripMenuItem.Text = "Design Puzzle";
            this.designPuzzleToolStripMenuItem.Click += new System.EventHandler(this.designPuzzleToolStripMenuItem_Click);
            // 
            // toolStripMenuItem17
            // 
            this.toolStripMenuItem17.Name = "toolStripMenuItem17";
            this.toolStripMenuItem17.Size = new System.Drawing.Size(155, 6);
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            this.openToolStripMenuItem.Size = new System.Drawing.Size(158, 22);
            this.openToolStripMenuItem.Text = "Open Puzzle...";
            this.openToolStripMenuItem.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.Size = new System.Drawing.Size(158, 22);
            this.saveToolStripMenuItem.Text = "Save Puzzle...";
            this.saveToolStripMenuItem.Click += new System.EventHandler(this.toolbtnSave_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(155, 6);
            // 
            // restartPuzzleToolStripMenuItem
            // 
            this.restartPuzzleToolStripMenuItem.Name = "restartPuzzleToolStripMenuItem";
            this.restartPuzzleToolStripMenuItem.Size = new System.Drawing.Size(158, 22);
            this.restartPuzzleToolStripMenuItem.Text = "Restart Puzzle";
            this.restartPuzzleToolStripMenuItem.Click += new System.EventHandler(this.restartPuzzleToolStripMenuItem_Click);
            // 
            // toolStripMenuItem5
            // 
            this.toolStripMenuItem5.Name = "toolStripMenuItem5";
            this.toolStripMenuItem5.Size = new System.Drawing.Size(155, 6);
            // 
            // propertiesToolStripMenuItem
            // 
            this.propertiesToolStripMenuItem.Name = "propertiesToolStripMenuItem";
            this.propertiesToolStripMenuItem.Size = new System.Drawing.Size(158, 22);
            this.propertiesToolStripMenuItem.Text = "Properties...";
            this.propertiesToolStripMenuItem.Click += new System.EventHandler(this.puzzleInfoToolStripMenuItem_Click);
            // 
            // toolStripMenuItem15
            // 
            this.toolStripMenuItem15.Name = "toolStripMenuItem15";
            this.toolStripMenuItem15.Size = new System.Drawing.Size(155, 6);
            // 
            // savePuzzleAsImageToolStripMenuItem
            // 
            this.savePuzzleAsImageToolStripMenuItem.Name = "savePuzzleAsImageToolStripMenuItem";
            this.savePuzzleAsImageToolStripMenuItem.Size = new System.Drawing.Size(158, 22);
            this.savePuzzleAsImageToolStripMenuItem.Text = "Save Image As...";
            this.savePuzzleAsImageToolStripMenuItem.Click += new System.EventHandler(this.savePuzzleAsImageToolStripMenuItem_Click);
            // 
            // toolStripMenuItem16
            // 
            this.toolStripMenuItem16.Name = "toolStripMenuItem16";
            this.toolStripMenuItem16.Size = new System.Drawing.Size(155, 6);
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(158, 22);
            this.exitToolStripMenuItem.Text = "Exit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // toolsStripMenuItem
            // 
            this.toolsStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.inputToolStripMenuItem,
            this.toolStripMenuItem11,
            this.autoupdateCandidatesToolStripMenuItem1,
            this.clearAllCandidatesToolStripMenuItem,
            this.toolStripMenuItem6,
            this.highlightAllValuesToolStripMenuItem,
            this.highlightAllCandidatesToolStripMenuItem,
            this.toolStripMenuItem14,
            this.copyToolStripMenuItem,
            this.copyAsImageToolStripMenuItem,
            this.pasteToolStripMenuItem,
            this.toolStripMenuItem12,
            this.solvePuzzleStripMenuItem,
            this.toolStripMenuItem1,
            this.optionsToolStripMenuItem});
            this.toolsStripMenuItem.Name = "toolsStripMenuItem";
            this.toolsStripMenuItem.Size = new System.Drawing.Size(44, 20);
            this.toolsStripMenuItem.Text = "Tools";
            this.toolsStripMenuItem.DropDownOpening += new System.EventHandler(this.toolsStripMenuItem_DropDownOpening);
            // 
            // inputToolStripMenuItem
            // 
            this.inputToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.useRButtonToInputCandidatesToolStripMenuItem,
            this.allowKeyboardInputToolStripMenuItem,
            this.toolStripMenuItem10,
            this.doNotUseDialerPadToolStripMenuItem,
            this.useDialerPadToolStripMenuItem});
            this.inputToolStripMenuItem.Name = "inputToolStripMenuItem";
            this.inputToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
            this.inputToolStripMenuItem.Text = "Input";
            // 
            // useRButtonToInputCandidatesToolStripMenuItem
            // 
            this.useRButtonToInputCandidatesToolStripMenuItem.Name = "useRButtonToInputCandidatesToolStripMenuItem";
            this.useRButtonToInputCandidatesToolStripMenuItem.Size = new System.Drawing.Size(256, 22);
            this.useRButtonToInputCandidatesToolStripMenuItem.Text = "Use Right Button To Input Candidates";
            this.useRButtonToInputCandidatesToolStripMenuItem.Click += new System.EventHandler(this.useRButtonToInputCandidatesToolStripMenuItem_Click);
            // 
            // allowKeyboardInputToolStripMenuItem
            // 
            this.allowKeyboardInputToolStripMenuItem.Name = "allowKeyboardInputToolStripMenuItem";
            this.allowKeyboardInputToolStripMenuItem.Size = new System.Drawing.Size(256, 22);
            this.allowKeyboardInputToolStripMenuItem.Text = "Allow Keyboard Input";
            this.allowKeyboardInputToolStripMenuItem.Click += new System.EventHandler(this.allowKeyboardInputToolStripMenuItem_Click);
            // 
            // toolStripMenuItem10
            // 
            this.toolStripMenuItem10.Name = "toolStripMenuItem10";
            this.toolStripMenuItem10.Size = new System.Drawing.Size(253, 6);
            // 
            // doNotUseDialerPadToolStripMenuItem
            // 
            this.doNotUseDialerPadToolStripMenuItem.Name = "doNotUseDialerPadToolStripMenuItem";
            this.doNotUseDialerPadToolStripMenuItem.Size = new System.Drawing.Size(256, 22);
            this.doNotUseDialerPadToolStripMenuItem.Text = "Do Not Use Dialer Pad";
            this.doNotUseDialerPadToolStripMenuItem.Click += new System.EventHandler(this.doNotUseDialerPadToolStripMenuItem_Click);
            // 
            // useDialerPadToolStripMenuItem
            // 
            this.useDialerPadToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.noAnimationToolStripMenuItem,
            this.fadeEffectToolStripMenuItem,
            this.radiateToolStripMenuItem,
            this.spinToolStripMenuItem,
            this.toolStripMenuItem9,
            this.allowMultiNumberInputToolStripMenuItem});
            this.useDialerPadToolStripMenuItem.Name = "useDialerPadToolStripMenuItem";
            this.useDialerPadToolStripMenuItem.Size = new System.Drawing.Size(256, 22);
            this.useDialerPadToolStripMenuItem.Text = "Use Dialer Pad";
            // 
            // noAnimationToolStripMenuItem
            // 
            this.noAnimationToolStripMenuItem.Name = "noAnimationToolStripMenuItem";
            this.noAnimationToolStripMenuItem.Size = new System.Drawing.Size(194, 22);
            this.noAnimationToolStripMenuItem.Text = "No Animation";
            this.noAnimationToolStripMenuItem.Click += new System.EventHandler(this.noAnimationToolStripMenuItem_Click);
            // 
            // fadeEffectToolStripMenuItem
            // 
            this.fadeEffectToolStripMenuItem.Name = "fadeEffectToolStripMenuItem";
            this.fadeEffectToolStripMenuItem.Size = new System.Drawing.Size(194, 22);
            this.fadeEffectToolStripMenuItem.Text = "Fade";
            this.fadeEffectToolStripMenuItem.Click += new System.EventHandler(this.fadeEffectToolStripMenuItem_Click);
            // 
            // radiateToolStripMenuItem
            // 
            this.radiateToolStripMenuItem.Name = "radiateToolStripMenuItem";
            this.radiateToolStripMenuItem.Size = new System.Drawing.Size(194, 22);
            this.radiateToolStripMenuItem.Text = "Radiate";
            this.radiateToolStripMenuItem.Click += new System.EventHandler(this.radiateToolStripMenuItem_Click);
            // 
            // spinToolStripMenuItem
            // 
            this.spinToolStripMenuItem.Name = "spinToolStripMenuItem";
            this.spinToolStripMenuItem.Size = new System.Drawing.Size(194, 22);
            this.spinToolStripMenuItem.Text = "Spin";
            this.spinToolStripMenuItem.Click += new System.EventHandler(this.spinToolStripMenuItem_Click);
            // 
            // toolStripMenuItem9
            // 
            this.toolStripMenuItem9.Name = "toolStripMenuItem9";
            this.toolStripMenuItem9.Size = new System.Drawing.Size(191, 6);
            // 
            // allowMultiNumberInputToolStripMenuItem
            // 
            this.allowMultiNumberInputToolStripMenuItem.Name = "allowMultiNumberInputToolStripMenuItem";
            this.allowMultiNumberInputToolStripMenuItem.Size = new System.Drawing.Size(194, 22);
            this.allowMultiNumberInputToolStripMenuItem.Text = "Allow Multi-Number Input";
            this.allowMultiNumberInputToolStripMenuItem.Click += new System.EventHandler(this.allowMultiNumberInputToolStripMenuItem_Click);
            // 
            // toolStripMenuItem11
            // 
            this.toolStripMenuItem11.Name = "toolStripMenuItem11";
            this.toolStripMenuItem11.Size = new System.Drawing.Size(189, 6);
            // 
            // autoupdateCandidatesToolStripMenuItem1
            // 
            this.autoupdateCandidatesToolStripMenuItem1.Name = "autoupdateCandidatesToolStripMenuItem1";
            this.autoupdateCandidatesToolStripMenuItem1.Size = new System.Drawing.Size(192, 22);
            this.autoupdateCandidatesToolStripMenuItem1.Text = "Auto-update Candidates";
            this.autoupdateCandidatesToolStripMenuItem1.Click += new System.EventHandler(this.autoUpdateCandidatesToolStripMenuItem_Click);
            // 
            // clearAllCandidatesToolStripMenuItem
            // 
            this.clearAllCandidatesToolStripMenuItem.Name = "clearAllCandidatesToolStripMenuItem";
            this.clearAllCandidatesToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
            this.clearAllCandidatesToolStripMenuItem.Text = "Clear All Candidates";
            this.clearAllCandidatesToolStripMenuItem.Click += new System.EventHandler(this.clearAllCandidatesToolStripMenuItem_Click);
            // 
            // toolStripMenuItem6
            // 
            this.toolStripMenuItem6.Name = "toolStripMenuItem6";
            this.toolStripMenuItem6.Size = new System.Drawing.Size(189, 6);
            // 
            // highlightAllValuesToolStripMenuItem
            // 
            this.highlightAllValuesToolStripMenuItem.Name = "highlightAllValuesToolStripMenuItem";
            this.highlightAllValuesToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
            this.highlightAllValuesToolStripMenuItem.Text = "Filter On Value";
            this.highlightAllValuesToolStripMenuItem.Click += new System.EventHandler(this.highlightAllValuesToolStripMenuItem_Click);
            // 
            // highlightAllCandidatesToolStripMenuItem
            // 
            this.highlightAllCandidatesToolStripMenuItem.Name = "highlightAllCandidatesToolStripMenuItem";
            this.highlightAllCandidatesToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
            this.highlightAllCandidatesToolStripMenuItem.Text = "Filter On Candidates";
            this.highlightAllCandidatesToolStripMenuItem.Click += new System.EventHandler(this.highlightAllCandidatesToolStripMenuItem_Click);
            // 
            // toolStripMenuItem14
            // 
            this.toolStripMenuItem14.Name = "toolStripMenuItem14";
            this.toolStripMenuItem14.Size = new System.Drawing.Size(189, 6);
            // 
            // copyToolStripMenuItem
            // 
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            this.copyToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
            this.copyToolStripMenuItem.Text = "Copy";
            this.copyToolStripMenuItem.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
            // 
            // copyAsImageToolStripMenuItem
            // 
            this.copyAsImageToolStripMenuItem.Name = "copyAsImageToolStripMenuItem";
            this.copyAsImageToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
            this.copyAsImageToolStripMenuItem.Text = "Copy As Image";
            this.copyAsImageToolStripMenuItem.Click += new System.EventHandler(this.copyAsImageToolStripMenuItem_Click);
            // 
            // pasteToolStripMenuItem
            // 
            this.pasteToolStripMenuItem.Name = "pasteToolStripMenuItem";
            this.pasteToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
            this.pasteToolStripMenuItem.Text = "Paste";
            this.pasteToolStripMenuItem.Click += new System.EventHandler(this.pasteToolStripMenuItem_Click);
            // 
            // toolStripMenuItem12
            // 
            this.toolStripMenuItem12.Name = "toolStripMenuItem12";
            this.toolStripMenuItem12.Size = new System.Drawing.Size(189, 6);
            // 
            // solvePuzzleStripMenuItem
            // 
            this.solvePuzzleStripMenuItem.Name = "solvePuzzleStripMenuItem";
            this.solvePuzzleStripMenuItem.Size = new System.Drawing.Size(192, 22);
            this.solvePuzzleStripMenuItem.Text = "Solve Puzzle";
            this.solvePuzzleStripMenuItem.Click += new System.EventHandler(this.toolsSolve_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(189, 6);
            // 
            // optionsToolStripMenuItem
            // 
            this.optionsToolStripMenuItem.Name = "optionsToolStripMenuItem";
            this.optionsToolStripMenuItem.Size = new System.Drawing.Size(192, 22);
            this.optionsToolStripMenuItem.Text = "Options";
            this.optionsToolStripMenuItem.Click += new System.EventHandler(this.toolbtnOptions_Click);
            // 
            // languageToolStripMenuItem
            // 
            this.languageToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.englishToolStripMenuItem,
            this.simplifiedChineseToolStripMenuItem,
            this.traditionalChineseToolStripMenuItem});
            this.languageToolStripMenuItem.Name = "languageToolStripMenuItem";
            this.languageToolStripMenuItem.Size = new System.Drawing.Size(66, 20);
            this.languageToolStripMenuItem.Text = "Language";
            // 
            // englishToolStripMenuItem
            // 
            this.englishToolStripMenuItem.Name = "englishToolStripMenuItem";
            this.englishToolStripMenuItem.Size = new System.Drawing.Size(165, 22);
            this.englishToolStripMenuItem.Text = "English";
            this.englishToolStripMenuItem.Click += new System.EventHandler(this.languagesToolStripMenuItem_Click);
            // 
            // simplifiedChineseToolStripMenuItem
            // 
            this.simplifiedChineseToolStripMenuItem.Name = "simplifiedChineseToolStripMenuItem";
            this.simplifiedChineseToolStripMenuItem.Size = new System.Drawing.Size(165, 22);
            this.simplifiedChineseToolStripMenuItem.Text = "Simplified Chinese";
            this.simplifiedChineseToolStripMenuItem.Click += new System.EventHandler(this.languagesToolStripMenuItem_Click);
            // 
            // traditionalChineseToolStripMenuItem
            // 
            this.traditionalChineseToolStripMenuItem.Name = "traditionalChineseToolStripMenuItem";
            this.traditionalChineseToolStripMenuItem.Size = new System.Drawing.Size(165, 22);
            this.traditionalChineseToolStripMenuItem.Text = "Traditional Chinese";
            this.traditionalChineseToolStripMenuItem.Click += new System.EventHandler(this.languagesToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.helpTopicsToolStripMenuItem,
            this.enterRegistrationCodeToolStripMenuItem,
            this.webSiteToolStripMenuItem,
            this.toolStripMenuItem4,
            this.aboutToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(40, 20);
            this.helpToolStripMenuItem.Text = "Help";
            // 
            // helpTopicsToolStripMenuItem
            // 
            this.helpTopicsToolStripMenuItem.Name = "helpTopicsToolStripMenuItem";
            this.helpTopicsToolStripMenuItem.Size = new System.Drawing.Size(128, 22);
            this.helpTopicsToolStripMenuItem.Text = "Help Topics";
            this.helpTopicsToolStripMenuItem.Click += new System.EventHandler(this.toolbtnHelp_Click);
            // 
            // enterRegistrationCodeToolStripMenuItem
            // 
            this.enterRegistrationCodeToolStripMenuItem.Name = "enterRegistrationCodeToolStripMenuItem";
            this.enterRegistrationCodeToolStripMenuItem.Size = new System.Drawing.Size(128, 22);
            this.enterRegistrationCodeToolStripMenuItem.Text = "Register...";
            this.enterRegistrationCodeToolStripMenuItem.Click += new System.EventHandler(this.enterRegistrationCodeToolStripMenuItem_Click);
            // 
            // webSiteToolStripMenuItem
            // 
            this.webSiteToolStripMenuItem.Name = "webSiteToolStripMenuItem";
            this.webSiteToolStripMenuItem.Size = new System.Drawing.Size(128, 22);
            this.webSiteToolStripMenuItem.Text = "Web Site";
            this.webSiteToolStripMenuItem.Click += new System.EventHandler(this.webSiteToolStripMenuItem_Click);
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Size = new System.Drawing.Size(125, 6);
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(128, 22);
            this.aboutToolStripMenuItem.Text = "About...";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // toolbtnNew
            // 
            this.toolbtnNew.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolbtnNew.Name = "toolbtnNew";
            this.toolbtnNew.Size = new System.Drawing.Size(23, 22);
            this.toolbtnNew.Click += new System.EventHandler(this.toolbtnNew_Click);
            // 
            // toolbtnLoad
            // 
            this.toolbtnLoad.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolbtnLoad.Name = "toolbtnLoad";
            this.toolbtnLoad.Size = new System.Drawing.Size(23, 22);
            this.toolbtnLoad.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
            // 
            // toolbtnSave
            // 
            this.toolbtnSave.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolbtnSave.Name = "toolbtnSave";
            this.toolbtnSave.Size = new System.Drawing.Size(23, 22);
            this.toolbtnSave.Click += new System.EventHandler(this.toolbtnSave_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // toolDDBtnDifficulty
            // 
            this.toolDDBtnDifficulty.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.veryEasyToolStripMenuItem1,
            this.easyToolStripMenuItem1,
            this.mediumToolStripMenuItem1,
            this.hardToolStripMenuItem1,
            this.veryHardToolStripMenuItem1});
            this.toolDDBtnDifficulty.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolDDBtnDifficulty.Name = "toolDDBtnDifficulty";
            this.toolDDBtnDifficulty.Size = new System.Drawing.Size(13, 22);
            // 
            // veryEasyToolStripMenuItem1
            // 
            this.veryEasyToolStripMenuItem1.ImageTransparentColor = System.Drawing.Color.Black;
            this.veryEasyToolStripMenuItem1.Name = "veryEasyToolStripMenuItem1";
            this.veryEasyToolStripMenuItem1.Size = new System.Drawing.Size(67, 22);
            this.veryEasyToolStripMenuItem1.Click += new System.EventHandler(this.difficultyMenuItem_CheckedChanged);
            // 
            // easyToolStripMenuItem1
            // 
            this.easyToolStripMenuItem1.ImageTransparentColor = System.Drawing.Color.Black;
            this.easyToolStripMenuItem1.Name = "easyToolStripMenuItem1";
            this.easyToolStripMenuItem1.Size = new System.Drawing.Size(67, 22);
            this.easyToolStripMenuItem1.Click += new System.EventHandler(this.difficultyMenuItem_CheckedChanged);
            // 
            // mediumToolStripMenuItem1
            // 
            this.mediumToolStripMenuItem1.ImageTransparentColor = System.Drawing.Color.Black;
            this.mediumToolStripMenuItem1.Name = "mediumToolStripMenuItem1";
            this.mediumToolStripMenuItem1.Size = new System.Drawing.Size(67, 22);
            this.mediumToolStripMenuItem1.Click += new System.EventHandler(this.difficultyMenuItem_CheckedChanged);
            // 
            // hardToolStripMenuItem1
            // 
            this.hardToolStripMenuItem1.ImageTransparentColor = System.Drawing.Color.Black;
            this.hardToolStripMenuItem1.Name = "hardToolStripMenuItem1";
            this.hardToolStripMenuItem1.Size = new System.Drawing.Size(67, 22);
            this.hardToolStripMenuItem1.Click += new System.EventHandler(this.difficultyMenuItem_CheckedChanged);
            // 
            // veryHardToolStripMenuItem1
            // 
            this.veryHardToolStripMenuItem1.ImageTransparentColor = System.Drawing.Color.Black;
            this.veryHardToolStripMenuItem1.Name = "veryHardToolStripMenuItem1";
            this.veryHardToolStripMenuItem1.Size = new System.Drawing.Size(67, 22);
            this.veryHardToolStripMenuItem1.Click += new System.EventHandler(this.difficultyMenuItem_CheckedChanged);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // toolbtnOptions
            // 
            this.toolbtnOptions.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolbtnOptions.Name = "toolbtnOptions";
            this.toolbtnOptions.Size = new System.Drawing.Size(23, 22);
            this.toolbtnOptions.Click += new System.EventHandler(this.toolbtnOptions_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(6, 25);
            // 
            // toolbtnHelp
            // 
            this.toolbtnHelp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolbtnHelp.Name = "toolbtnHelp";
            this.toolbtnHelp.Size = new System.Drawing.Size(23, 22);
            this.toolbtnHelp.Click += new System.EventHandler(this.toolbtnHelp_Click);
            // 
            // toolStrip1
            // 
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolbtnNew,
            this.toolbtnLoad,
            this.toolbtnSave,
            this.toolbtnRestart,
            this.toolStripSeparator2,
            this.toolDDBtnDifficulty,
            this.toolStripSeparator1,
            this.toolbtnOptions,
            this.toolStripSeparator4,
            this.toolbtnHelp});
            this.toolStrip1.Location = new System.Drawing.Point(0, 24);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(632, 25);
            this.toolStrip1.TabIndex = 4;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // toolbtnRestart
            // 
            this.toolbtnRestart.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolbtnRestart.Name = "toolbtnRestart";
            this.toolbtnRestart.Size = new System.Drawing.Size(23, 22);
            this.toolbtnRestart.Click += new System.EventHandler(this.restartPuzzleToolStripMenuItem_Click);
            // 
            // timerPuzzle
            // 
            this.timerPuzzle.Interval = 1000;
            this.timerPuzzle.Tick += new System.EventHandler(this.timerPuzzle_Tick);
            // 
            // timerMessage
            // 
            this.timerMessage.Interval = 300;
            this.timerMessage.Tick += new System.EventHandler(this.timerMessage_Tick);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.autoUpdateCandidatesToolStripMenuItem,
            this.clearAllCandidatesRToolStripMenuItem,
            this.toolStripMenuItem7,
            this.filterOnValueToolStripMenuItem,
            this.filterOnCandidatesToolStripMenuItem,
            this.toolStripMenuItem13,
            this.restartPuzzleToolStripMenuItem1,
            this.solvePuzzleToolStripMenuItem,
            this.toolStripMenuItem8,
            this.puzzleInfoToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(194, 176);
            this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
            // 
            // autoUpdateCandidatesToolStripMenuItem
            // 
            this.autoUpdateCandidatesToolStripMenuItem.Name = "autoUpdateCandidatesToolStripMenuItem";
            this.autoUpdateCandidatesToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.autoUpdateCandidatesToolStripMenuItem.Text = "Auto-Update Candidates";
            this.autoUpdateCandidatesToolStripMenuItem.Click += new System.EventHandler(this.autoUpdateCandidatesToolStripMenuItem_Click);
            // 
            // clearAllCandidatesRToolStripMenuItem
            // 
            this.clearAllCandidatesRToolStripMenuItem.Name = "clearAllCandidatesRToolStripMenuItem";
            this.clearAllCandidatesRToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.clearAllCandidatesRToolStripMenuItem.Text = "Clear All Candidates";
            this.clearAllCandidatesRToolStripMenuItem.Click += new System.EventHandler(this.clearAllCandidatesToolStripMenuItem_Click);
            // 
            // toolStripMenuItem7
            // 
            this.toolStripMenuItem7.Name = "toolStripMenuItem7";
            this.toolStripMenuItem7.Size = new System.Drawing.Size(190, 6);
            // 
            // filterOnValueToolStripMenuItem
            // 
            this.filterOnValueToolStripMenuItem.Name = "filterOnValueToolStripMenuItem";
            this.filterOnValueToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.filterOnValueToolStripMenuItem.Text = "Filter on Value";
            this.filterOnValueToolStripMenuItem.Click += new System.EventHandler(this.highlightAllValuesToolStripMenuItem_Click);
            // 
            // filterOnCandidatesToolStripMenuItem
            // 
            this.filterOnCandidatesToolStripMenuItem.Name = "filterOnCandidatesToolStripMenuItem";
            this.filterOnCandidatesToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.filterOnCandidatesToolStripMenuItem.Text = "Filter on Candidates";
            this.filterOnCandidatesToolStripMenuItem.Click += new System.EventHandler(this.highlightAllCandidatesToolStripMenuItem_Click);
            // 
            // toolStripMenuItem13
            // 
            this.toolStripMenuItem13.Name = "toolStripMenuItem13";
            this.toolStripMenuItem13.Size = new System.Drawing.Size(190, 6);
            // 
            // restartPuzzleToolStripMenuItem1
            // 
            this.restartPuzzleToolStripMenuItem1.Name = "restartPuzzleToolStripMenuItem1";
            this.restartPuzzleToolStripMenuItem1.Size = new System.Drawing.Size(193, 22);
            this.restartPuzzleToolStripMenuItem1.Text = "Restart Puzzle";
            this.restartPuzzleToolStripMenuItem1.Click += new System.EventHandler(this.restartPuzzleToolStripMenuItem_Click);
            // 
            // solvePuzzleToolStripMenuItem
            // 
            this.solvePuzzleToolStripMenuItem.Name = "solvePuzzleToolStripMenuItem";
            this.solvePuzzleToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.solvePuzzleToolStripMenuItem.Text = "Solve Puzzle";
            this.solvePuzzleToolStripMenuItem.Click += new System.EventHandler(this.toolsSolve_Click);
            // 
            // toolStripMenuItem8
            // 
            this.toolStripMenuItem8.Name = "toolStripMenuItem8";
            this.toolStripMenuItem8.Size = new System.Drawing.Size(190, 6);
            // 
            // puzzleInfoToolStripMenuItem
            // 
            this.puzzleInfoToolStripMenuItem.Name = "puzzleInfoToolStripMenuItem";
            this.puzzleInfoToolStripMenuItem.Size = new System.Drawing.Size(193, 22);
            this.puzzleInfoToolStripMenuItem.Text = "Properties...";
            this.puzzleInfoToolStripMenuItem.Click += new System.EventHandler(this.puzzleInfoToolStripMenuItem_Click);
            // 
            // pnlHint
            // 
            this.pnlHint.Controls.Add(this.btnCancel);
            this.pnlHint.Controls.Add(this.btnOK);
            this.pnlHint.Location = new System.Drawing.Point(0, 399);
            this.pnlHint.Name = "pnlHint";
            this.pnlHint.Size = new System.Drawing.Size(430, 47);
            this.pnlHint.StatusText = "";
            this.pnlHint.TabIndex = 8;
            // 
            // btnCancel
            // 
            this.btnCancel.AdjustTextPlacementWhenChecked = true;
            this.btnCancel.AllowChecking = false;
            this.btnCancel.AllowNonprogrammaticUnchecking = false;
            this.btnCancel.AutosizeFont = true;
            this.btnCancel.BackColor = System.Drawing.Color.Transparent;
            this.btnCancel.Checked = false;
            this.btnCancel.Focusable = false;
            this.btnCancel.Location = new System.Drawing.Point(384, 21);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Round = false;
            this.btnCancel.Size = new System.Drawing.Size(36, 23);
            this.btnCancel.TabIndex = 0;
            this.btnCancel.Visible = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.AdjustTextPlacementWhenChecked = true;
            this.btnOK.AllowChecking = false;
            this.btnOK.AllowNonprogrammaticUnchecking = false;
            this.btnOK.AutosizeFont = true;
            this.btnOK.BackColor = System.Drawing.Color.Transparent;
            this.btnOK.Checked = false;
            this.btnOK.Focusable = false;
            this.btnOK.Location = new System.Drawing.Point(342, 21);
            this.btnOK.Name = "btnOK";
            this.btnOK.Round = false;
            this.btnOK.Size = new System.Drawing.Size(36, 23);
            this.btnOK.TabIndex = 0;
            this.btnOK.Visible = false;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // pnlAssist
            // 
            this.pnlAssist.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pnlAssist.BackColor = System.Drawing.Color.Wheat;
            this.pnlAssist.Controls.Add(this.configButton);
            this.pnlAssist.Controls.Add(this.candidateButton);
            this.pnlAssist.Controls.Add(this.solveButton);
            this.pnlAssist.Controls.Add(this.hintButton);
            this.pnlAssist.Controls.Add(this.redoButton);
            this.pnlAssist.Controls.Add(this.undoButton);
            this.pnlAssist.Controls.Add(this.btn0);
            this.pnlAssist.Controls.Add(this.btn8);
            this.pnlAssist.Controls.Add(this.btn6);
            this.pnlAssist.Controls.Add(this.btn4);
            this.pnlAssist.Controls.Add(this.btn2);
            this.pnlAssist.Controls.Add(this.btn9);
            this.pnlAssist.Controls.Add(this.btn7);
            this.pnlAssist.Controls.Add(this.btn5);
            this.pnlAssist.Controls.Add(this.btn3);
            this.pnlAssist.Controls.Add(this.btn1);
            this.pnlAssist.Controls.Add(this.btnPencil);
            this.pnlAssist.Controls.Add(this.btnPen);
            this.pnlAssist.Location = new System.Drawing.Point(431, 52);
            this.pnlAssist.Name = "pnlAssist";
            this.pnlAssist.Size = new System.Drawing.Size(200, 394);
            this.pnlAssist.TabIndex = 3;
            // 
            // configButton
            // 
            this.configButton.AdjustTextPlacementWhenChecked = true;
            this.configButton.AllowChecking = false;
            this.configButton.AllowNonprogrammaticUnchecking = false;
            this.configButton.AutosizeFont = true;
            this.configButton.BackColor = System.Drawing.Color.Transparent;
            this.configButton.Checked = false;
            this.configButton.Focusable = false;
            this.configButton.Location = new System.Drawing.Point(132, 280);
            this.configButton.Name = "configButton";
            this.configButton.Round = false;
            this.configButton.Size = new System.Drawing.Size(48, 46);
            this.configButton.TabIndex = 0;
            this.configButton.Text = "0";
            this.configButton.Click += new System.EventHandler(this.configButton_Click);
            // 
            // candidateButton
            // 
            this.candidateButton.AdjustTextPlacementWhenChecked = true;
            this.candidateButton.AllowChecking = true;
            this.candidateButton.AllowNonprogrammaticUnchecking = true;
            this.candidateButton.AutosizeFont = true;
            this.candidateButton.BackColor = System.Drawing.Color.Transparent;
            this.candidateButton.Checked = false;
            this.candidateButton.Focusable = false;
            this.candidateButton.Location = new System.Drawing.Point(132, 228);
            this.candidateButton.Name = "candidateButton";
            this.candidateButton.Round = false;
            this.candidateButton.Size = new System.Drawing.Size(48, 46);
            this.candidateButton.TabIndex = 0;
            this.candidateButton.Text = "0";
            this.candidateButton.Click += new System.EventHandler(this.candidateButton_Click);
            // 
            // solveButton
            // 
            this.solveButton.AdjustTextPlacementWhenChecked = true;
            this.solveButton.AllowChecking = false;
            this.solveButton.AllowNonprogrammaticUnchecking = false;
            this.solveButton.AutosizeFont = true;
            this.solveButton.BackColor = System.Drawing.Color.Transparent;
            this.solveButton.Checked = false;
            this.solveButton.Focusable = false;
            this.solveButton.Location = new System.Drawing.Point(75, 280);
            this.solveButton.Name = "solveButton";
            this.solveButton.Round = false;
            this.solveButton.Size = new System.Drawing.Size(48, 46);
            this.solveButton.TabIndex = 0;
            this.solveButton.Text = "0";
            this.solveButton.Click += new System.EventHandler(this.toolsSolve_Click);
            // 
            // hintButton
            // 
            this.hintButton.AdjustTextPlacementWhenChecked = true;
            this.hintButton.AllowChecking = false;
            this.hintButton.AllowNonprogrammaticUnchecking = false;
            this.hintButton.AutosizeFont = true;
            this.hintButton.BackColor = System.Drawing.Color.Transparent;
            this.hintButton.Checked = false;
            this.hintButton.Focusable = false;
            this.hintButton.Location = new System.Drawing.Point(18, 280);
            this.hintButton.Name = "hintButton";
            this.hintButton.Round = false;
            this.hintButton.Size = new System.Drawing.Size(48, 46);
            this.hintButton.TabIndex = 0;
            this.hintButton.Text = "0";
            this.hintButton.Click += new System.EventHandler(this.hintButton_Click);
            // 
            // redoButton
            // 
            this.redoButton.AdjustTextPlacementWhenChecked = true;
            this.redoButton.AllowChecking = false;
            this.redoButton.AllowNonprogrammaticUnchecking = false;
            this.redoButton.AutosizeFont = true;
            this.redoButton.BackColor = System.Drawing.Color.Transparent;
            this.redoButton.Checked = false;
            this.redoButton.Enabled = false;
            this.redoButton.Focusable = false;
            this.redoButton.Location = new System.Drawing.Point(75, 228);
            this.redoButton.Name = "redoButton";
            this.redoButton.Round = false;
            this.redoButton.Size = new System.Drawing.Size(48, 46);
            this.redoButton.TabIndex = 0;
            this.redoButton.Text = "0";
            this.redoButton.Click += new System.EventHandler(this.redoButton_Click);
            // 
            // undoButton
            // 
            this.undoButton.AdjustTextPlacementWhenChecked = true;
            this.undoButton.AllowChecking = false;
            this.undoButton.AllowNonprogrammaticUnchecking = false;
            this.undoButton.AutosizeFont = true;
            this.undoButton.BackColor = System.Drawing.Color.Transparent;
            this.undoButton.Checked = false;
            this.undoButton.Enabled = false;
            this.undoButton.Focusable = false;
            this.undoButton.Location = new System.Drawing.Point(18, 228);
            this.undoButton.Name = "undoButton";
            this.undoButton.Round = false;
            this.undoButton.Size = new System.Drawing.Size(48, 46);
            this.undoButton.TabIndex = 0;
            this.undoButton.Text = "0";
            this.undoButton.Click += new System.EventHandler(this.undoButton_Click);
            // 
            // btn0
            // 
            this.btn0.AdjustTextPlacementWhenChecked = true;
            this.btn0.AllowChecking = true;
            this.btn0.AllowNonprogrammaticUnchecking = false;
            this.btn0.AutosizeFont = true;
            this.btn0.BackColor = System.Drawing.Color.Transparent;
            this.btn0.Checked = false;
            this.btn0.Focusable = false;
            this.btn0.Location = new System.Drawing.Point(18, 167);
            this.btn0.Name = "btn0";
            this.btn0.Round = false;
            this.btn0.Size = new System.Drawing.Size(48, 46);
            this.btn0.TabIndex = 0;
            this.btn0.Text = "0";
            this.btn0.CheckedChanged += new System.EventHandler(this.numberButton_CheckedChanged);
            // 
            // btn8
            // 
            this.btn8.AdjustTextPlacementWhenChecked = true;
            this.btn8.AllowChecking = true;
            this.btn8.AllowNonprogrammaticUnchecking = false;
            this.btn8.AutosizeFont = true;
            this.btn8.BackColor = System.Drawing.Color.Transparent;
            this.btn8.Checked = false;
            this.btn8.Focusable = false;
            this.btn8.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btn8.ForeColor = System.Drawing.Color.Lavender;
            this.btn8.Location = new System.Drawing.Point(75, 115);
            this.btn8.Name = "btn8";
            this.btn8.Round = false;
            this.btn8.Size = new System.Drawing.Size(48, 46);
            this.btn8.TabIndex = 0;
            this.btn8.Text = "8";
            this.btn8.CheckedChanged += new System.EventHandler(this.numberButton_CheckedChanged);
            // 
            // btn6
            // 
            this.btn6.AdjustTextPlacementWhenChecked = true;
            this.btn6.AllowChecking = true;
            this.btn6.AllowNonprogrammaticUnchecking = false;
            this.btn6.AutosizeFont = true;
            this.btn6.BackColor = System.Drawing.Color.Transparent;
            this.btn6.Checked = false;
            this.btn6.Focusable = false;
            this.btn6.ForeColor = System.Drawing.Color.Lavender;
            this.btn6.Location = new System.Drawing.Point(132, 63);
            this.btn6.Name = "btn6";
            this.btn6.Round = false;
            this.btn6.Size = new System.Drawing.Size(48, 46);
            this.btn6.TabIndex = 0;
            this.btn6.Text = "6";
            this.btn6.CheckedChanged += new System.EventHandler(this.numberButton_CheckedChanged);
            // 
            // btn4
            // 
            this.btn4.AdjustTextPlacementWhenChecked = true;
            this.btn4.AllowChecking = true;
            this.btn4.AllowNonprogrammaticUnchecking = false;
            this.btn4.AutosizeFont = true;
            this.btn4.BackColor = System.Drawing.Color.Transparent;
            this.btn4.Checked = false;
            this.btn4.Focusable = false;
            this.btn4.ForeColor = System.Drawing.Color.Lavender;
            this.btn4.Location = new System.Drawing.Point(18, 63);
            this.btn4.Name = "btn4";
            this.btn4.Round = false;
            this.btn4.Size = new System.Drawing.Size(48, 46);
            this.btn4.TabIndex = 0;
            this.btn4.Text = "4";
            this.btn4.CheckedChanged += new System.EventHandler(this.numberButton_CheckedChanged);
            // 
            // btn2
            // 
            this.btn2.AdjustTextPlacementWhenChecked = true;
            this.btn2.AllowChecking = true;
            this.btn2.AllowNonprogrammaticUnchecking = false;
            this.btn2.AutosizeFont = true;
            this.btn2.BackColor = System.Drawing.Color.Transparent;
            this.btn2.Checked = false;
            this.btn2.Focusable = false;
            this.btn2.ForeColor = System.Drawing.Color.Lavender;
            this.btn2.Location = new System.Drawing.Point(75, 11);
            this.btn2.Name = "btn2";
            this.btn2.Round = false;
            this.btn2.Size = new System.Drawing.Size(48, 46);
            this.btn2.TabIndex = 0;
            this.btn2.Text = "2";
            this.btn2.CheckedChanged += new System.EventHandler(this.numberButton_CheckedChanged);
            // 
            // btn9
            // 
            this.btn9.AdjustTextPlacementWhenChecked = true;
            this.btn9.AllowChecking = true;
            this.btn9.AllowNonprogrammaticUnchecking = false;
            this.btn9.AutosizeFont = true;
            this.btn9.BackColor = System.Drawing.Color.Transparent;
            this.btn9.Checked = false;
            this.btn9.Focusable = false;
            this.btn9.ForeColor = System.Drawing.Color.Lavender;
            this.btn9.Location = new System.Drawing.Point(132, 115);
            this.btn9.Name = "btn9";
            this.btn9.Round = false;
            this.btn9.Size = new System.Drawing.Size(48, 46);
            this.btn9.TabIndex = 0;
            this.btn9.Text = "9";
            this.btn9.CheckedChanged += new System.EventHandler(this.numberButton_CheckedChanged);
            // 
            // btn7
            // 
            this.btn7.AdjustTextPlacementWhenChecked = true;
            this.btn7.AllowChecking = true;
            this.btn7.AllowNonprogrammaticUnchecking = false;
            this.btn7.AutosizeFont = true;
            this.btn7.BackColor = System.Drawing.Color.Transparent;
            this.btn7.Checked = false;
            this.btn7.Focusable = false;
            this.btn7.ForeColor = System.Drawing.Color.Lavender;
            this.btn7.Location = new System.Drawing.Point(18, 115);
            this.btn7.Name = "btn7";
            this.btn7.Round = false;
            this.btn7.Size = new System.Drawing.Size(48, 46);
            this.btn7.TabIndex = 0;
            this.btn7.Text = "7";
            this.btn7.CheckedChanged += new System.EventHandler(this.numberButton_CheckedChanged);
            // 
            // btn5
            // 
            this.btn5.AdjustTextPlacementWhenChecked = true;
            this.btn5.AllowChecking = true;
            this.btn5.AllowNonprogrammaticUnchecking = false;
            this.btn5.AutosizeFont = true;
            this.btn5.BackColor = System.Drawing.Color.Transparent;
            this.btn5.Checked = false;
            this.btn5.Focusable = false;
            this.btn5.ForeColor = System.Drawing.Color.Lavender;
            this.btn5.Location = new System.Drawing.Point(75, 63);
            this.btn5.Name = "btn5";
            this.btn5.Round = false;
            this.btn5.Size = new System.Drawing.Size(48, 46);
            this.btn5.TabIndex = 0;
            this.btn5.Text = "5";
            this.btn5.CheckedChanged += new System.EventHandler(this.numberButton_CheckedChanged);
            // 
            // btn3
            // 
            this.btn3.AdjustTextPlacementWhenChecked = true;
            this.btn3.AllowChecking = true;
            this.btn3.AllowNonprogrammaticUnchecking = false;
            this.btn3.AutosizeFont = true;
            this.btn3.BackColor = System.Drawing.Color.Transparent;
            this.btn3.Checked = false;
            this.btn3.Focusable = false;
            this.btn3.ForeColor = System.Drawing.Color.Lavender;
            this.btn3.Location = new System.Drawing.Point(132, 11);
            this.btn3.Name = "btn3";
            this.btn3.Round = false;
            this.btn3.Size = new System.Drawing.Size(48, 46);
            this.btn3.TabIndex = 0;
            this.btn3.Text = "3";
            this.btn3.CheckedChanged += new System.EventHandler(this.numberButton_CheckedChanged);
            // 
            // btn1
            // 
            this.btn1.AdjustTextPlacementWhenChecked = true;
            this.btn1.AllowChecking = true;
            this.btn1.AllowNonprogrammaticUnchecking = false;
            this.btn1.AutosizeFont = true;
            this.btn1.BackColor = System.Drawing.Color.Transparent;
            this.btn1.Checked = true;
            this.btn1.Focusable = false;
            this.btn1.ForeColor = System.Drawing.Color.Lavender;
            this.btn1.Location = new System.Drawing.Point(18, 11);
            this.btn1.Name = "btn1";
            this.btn1.Round = false;
            this.btn1.Size = new System.Drawing.Size(48, 46);
            this.btn1.TabIndex = 0;
            this.btn1.Text = "1";
            this.btn1.CheckedChanged += new System.EventHandler(this.numberButton_CheckedChanged);
            // 
            // btnPencil
            // 
            this.btnPencil.AdjustTextPlacementWhenChecked = true;
            this.btnPencil.AllowChecking = true;
            this.btnPencil.AllowNonprogrammaticUnchecking = false;
            this.btnPencil.AutosizeFont = true;
            this.btnPencil.BackColor = System.Drawing.Color.Transparent;
            this.btnPencil.Checked = false;
            this.btnPencil.Focusable = false;
            this.btnPencil.Location = new System.Drawing.Point(132, 167);
            this.btnPencil.Name = "btnPencil";
            this.btnPencil.Round = false;
            this.btnPencil.Size = new System.Drawing.Size(48, 46);
            this.btnPencil.TabIndex = 0;
            this.btnPencil.Click += new System.EventHandler(this.inputButton_CheckedChanged);
            // 
            // btnPen
            // 
            this.btnPen.AdjustTextPlacementWhenChecked = true;
            this.btnPen.AllowChecking = true;
            this.btnPen.AllowNonprogrammaticUnchecking = false;
            this.btnPen.AutosizeFont = true;
            this.btnPen.BackColor = System.Drawing.Color.Transparent;
            this.btnPen.Checked = true;
            this.btnPen.Focusable = false;
            this.btnPen.Location = new System.Drawing.Point(75, 167);
            this.btnPen.Name = "btnPen";
            this.btnPen.Round = false;
            this.btnPen.Size = new System.Drawing.Size(48, 46);
            this.btnPen.TabIndex = 0;
            this.btnPen.Click += new System.EventHandler(this.inputButton_CheckedChanged);
            // 
            // pnlSuDoKu
            // 
            this.pnlSuDoKu.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pnlSuDoKu.BackColor = System.Drawing.Color.Transparent;
            this.pnlSuDoKu.CurrentNumber = 0;
            this.pnlSuDoKu.CurrentPuzzle = null;
            this.pnlSuDoKu.Location = new System.Drawing.Point(0, 52);
            this.pnlSuDoKu.Lock = false;
            this.pnlSuDoKu.MenuCanOpen = true;
            this.pnlSuDoKu.MenuOpen = false;
            this.pnlSuDoKu.Name = "pnlSuDoKu";
            this.pnlSuDoKu.OriginalPuzzle = null;
            this.pnlSuDoKu.PossibleCandidates = null;
            this.pnlSuDoKu.Size = new System.Drawing.Size(430, 350);
            this.pnlSuDoKu.TabIndex = 2;
            // 
            // FormMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(632, 446);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.pnlHint);
            this.Controls.Add(this.pnlAssist);
            this.Controls.Add(this.pnlSuDoKu);
            this.Controls.Add(this.menuStrip1);
            this.MinimumSize = new System.Drawing.Size(640, 480);
            this.Name = "FormMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "iSuDoKu";
            this.Resize += new System.EventHandler(this.FormMain_Resize);
            this.Move += new System.EventHandler(this.FormMain_Move);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.contextMenuStrip1.ResumeLayout(false);
            this.pnlHint.ResumeLayout(false);
            this.pnlAssist.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
