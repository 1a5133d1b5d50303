/*
 * Draws a translucent status strip whose text is scaled to fit the panel, and lays out OK and
 * Cancel buttons along its bottom-right edge while a puzzle is being designed. Resize caches the
 * client rectangle in _rect and repositions the buttons. Paint fills _rect, and for non-empty text
 * it rebuilds _font from the current size before drawing the text centred. Setting StatusText
 * invalidates the panel so the next Paint picks up the new string. EnableButtons has to be called
 * after the create mode changes so the buttons are shown or hidden.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using Syrobex.iSudoku.Utilities;

namespace Syrobex.iSudoku.Controls
{
    /// <summary>
    /// 用于显示当前谜题状态的面板窗体
    /// </summary>
    public sealed class StatusPanel : ScalePanel
    {
        /// <summary>
        /// Text drawn centred on the panel; when it is the empty string, only the background and
        /// top border are painted.
        /// </summary>
        private string _statusText;
        /// <summary>
        /// Font kept between paints and created on first use; each PrepareFonts call derives the
        /// new size from this font's own size and then replaces it.
        /// </summary>
        private Font _font;
        /// <summary>
        /// Client area cached on Resize; all painting and text fitting use this rectangle rather
        /// than reading ClientRectangle again.
        /// </summary>
        private Rectangle _rect;

        public StatusPanel()
            : base()
        {
            // 设计器支持所必需的
            InitializeComponent();

            // 初始化成员变量
            _statusText = "";
            _rect = new Rectangle(0, 0, 0, 0);
            // Clears the base panel's _autoLayout flag, leaving button placement to
            // CalcButtonRectangle.
            base._autoLayout = false;
        }

        #region 组件设计器生成的代码
        /// <summary> 
        /// 设计器支持所需的方法 - 不要使用代码编辑器 
        /// 修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();

            // 添加事件处理程序
            this.Resize += new EventHandler(this.StatusPanel_Resize);
            this.Paint += new PaintEventHandler(this.StatusPanel_Paint);

            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// 面板上显示的文字
        /// </summary>
        public string StatusText
        {
            get { return _statusText; }
            set 
            {
                _statusText = value;
                // 重画整个面板
                this.Invalidate();
            }
        }

        /// <summary>
        /// 更换系统语言之后重设StatusPanel的字体。
        /// </summary>
        public void OnCultureChangeResetFont()
        {
            if (_font != null)
            {
                Font savedFont = _font;
                // Keeps the size and style but switches to the font family for the current
                // culture, so the next paint rescales from the same size.
                _font = new Font(ResourceHelper.GeneralFontName2Text, savedFont.Size, savedFont.Style);
                savedFont.Dispose();
            }
        }

        /// <summary>
        /// 准备绘制中文和英文相间的字符串的字体
        /// </summary>
        private void PrepareFonts(Graphics g)
        {
            // 取得字体名，如果没有设置，使用缺省方式
            if (_font == null)
            {
                _font = new Font(ResourceHelper.GeneralFontName2Text, 10.0f, FontStyle.Bold);
            }

            float fontSizeInPoints, singleLineFactor;

            // Text with a line break may fill 5/7 of the padded height, a single line only 2/5.
            if (_statusText.Contains(Environment.NewLine))
            {
                singleLineFactor = 5.0f / 7.0f;
            }
            else
            {
                singleLineFactor = 2.0f / 5.0f;
            }

            // Worked example: a 200x40 rect padded to 180x40 with one line gives a target height
            // of 16; text measured at 200x20 in a 10pt font gives ratio min(0.9, 0.8) = 0.8, so
            // the new font is 8pt.
            Rectangle charRect = _rect;
            // 缩进
            charRect.Inflate(-10, 0);

            // 先计算显示这个字符串需要的大小
            SizeF strSize = g.MeasureString(_statusText, _font);

            // 显示这个字串的高度
            double strHeight = charRect.Height * singleLineFactor;

            // 显示这个字符串的宽度
            double strWidth = charRect.Width;

            // 求宽度比率与高度比率的较小值
            float ratio = (float)Math.Min(strWidth / strSize.Width, strHeight / strSize.Height);

            // 根据比例，求出字体大小
            fontSizeInPoints = (float)(_font.SizeInPoints * ratio);

            if (fontSizeInPoints < 8)
            {
                // 字号以8为极小值，小于8的字号制作的Font对象会抛出异常
                fontSizeInPoints = 8.0f;
            }
            // Replaces _font with the scaled size, keeping name and style; the next paint measures
            // with this size again.
            Font oldFont = _font;
            _font = new Font(oldFont.Name, fontSizeInPoints, oldFont.Style);
            oldFont.Dispose();
        }

        #region 面板事件处理
        /// <summary>
        /// 改变面板大小时，重设各个按钮的位置和大小
        /// </summary>
        private void StatusPanel_Resize(object sender, EventArgs e)
        {
            // 重算窗体区域
            _rect = this.ClientRectangle;

            // 重设按钮的位置
            CalcButtonRectangle();
        }

        /// <summary>
        /// 计算控制按钮的位置和大小
        /// </summary>
        private void CalcButtonRectangle()
        {
            Size szButton;

            // Outside design mode the buttons are left where they are; EnableButtons hides them.
            if (Preferences.CreateMode != CreateMode.DesignMode)
            {
                return;
            }

            // 自己的大小
            Rectangle myBounds = this.Bounds;

            // 根据游戏面板的大小，确定按钮的宽度和高度，并缓存起来
            szButton = new Size(this.Bounds.Height * 3 / 4, myBounds.Height * 2 / 3);

            // 调整包含的按钮的大小和位置，根据启用按钮的成员的标志位，启用和禁用某些按钮
            foreach (Control ctrol in this.Controls)
            {
                TextStatefulButton btn = ctrol as TextStatefulButton;
                if (btn != null)
                {
                    if (btn.Name == "btnOK")
                    {
                        btn.Size = szButton;

                        Rectangle client = this.ClientRectangle;
                        Rectangle cr = this.ClientRectangle;
                        // Example: a 60-high panel gives 45x40 buttons; with right edge 400 and
                        // bottom 60, OK sits at (310, 20) and Cancel at (355, 20), side by side in
                        // the bottom-right corner.
                        Point loc = new Point(cr.Right - (szButton.Width * 2), client.Bottom - szButton.Height);
                        btn.Location = loc;
                    }
                    else if (btn.Name == "btnCancel")
                    {
                        btn.Size = szButton;

                        Rectangle client = this.ClientRectangle;
                        Rectangle cr = this.ClientRectangle;
                        Point loc = new Point(cr.Right - szButton.Width, client.Bottom - szButton.Height);
                        btn.Location = loc;
                    }
                }
            }
        }

        /// <summary>
        /// 按照游戏模式（GameMode）或设计模式（DesignMode）设置包含在面板中的按钮的状态。
        /// </summary>
        public void EnableButtons()
        {
            // 在游戏模式下，隐藏起来
            foreach (Control ctrol in this.Controls)
            {
                TextStatefulButton btn = ctrol as TextStatefulButton;
                if (btn != null)
                {
                    // Buttons are shown only in design mode and hidden in every other mode.
                    btn.Visible = (Preferences.CreateMode == CreateMode.DesignMode);
                }
            }

            if (Preferences.CreateMode == CreateMode.DesignMode)
            {
                // 调整位置
                CalcButtonRectangle();
            }
        }

        /// <summary>
        /// 绘制状态面板
        /// </summary>
        private void StatusPanel_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;

            // 绘制面板背景色
            using (SolidBrush brush = new SolidBrush(Color.FromArgb(100, Color.Yellow)))
            {
                // Alpha 100 lets the parent show through the yellow fill.
                g.FillRectangle(brush, _rect);
            }

            // 绘制面板顶部的边框线
            using (Pen pen = new Pen(Color.FromArgb(60, Color.Purple)))
            {
                g.DrawLine(pen, _rect.X, _rect.Y, _rect.Right, _rect.Y);
            }

            // 如果状态字符串为空就不绘制
            if (!_statusText.Equals(""))
            {
                // 根据显示字符的数目准备字体
                PrepareFonts(g);

                // 将文字显示区域稍向下偏移
                Rectangle charRect = _rect;
                // Moves the text box down by a twentieth of the height without shrinking it, so
                // centred text sits slightly lower.
                charRect.Y += _rect.Height / 20;

                using (StringFormat strFormat = new StringFormat())
                {
                    strFormat.Alignment = StringAlignment.Center;
                    strFormat.LineAlignment = StringAlignment.Center;

                    using (SolidBrush strBrush = new SolidBrush(Color.Black))
                    {
                        g.TextRenderingHint = TextRenderingHint.AntiAlias;
                        g.DrawString(_statusText, _font, strBrush, charRect, strFormat);
                    }	// using
                }	// using 
            }	// if 
        }
        #endregion

        protected override sealed void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    if (_font != null)
                    {
                        _font.Dispose();
                        _font = null;
                    }
                }
                finally
                {
                    // The finally block makes sure the base panel is disposed even if releasing
                    // the font throws.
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
