/*
 * Places a square puzzle grid in a client area and converts between grid coordinates and screen
 * rectangles. OnSizeChangeCalculateFrame derives rectPuzzle and cellSize, and every cell, row,
 * column, box and pencil-mark method builds its rectangle from those two values, as
 * GetPointInPuzzleOnMousePos does in reverse. Both values must therefore be recomputed after each
 * resize and passed on unchanged. The other helpers build rounded paths, fit font sizes and scale
 * colours.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Syrobex.iSudoku.Paint
{
    /// <summary>
    /// This class holds all functions called inside OnPaint Event
    /// of MainForm.
    /// Static functions for paint
    /// </summary>
    internal sealed partial class PaintHelper
    {
        #region Public Constants

        public const int PuzzleMargin = 20;
        public const int PuzzleFrameWidth = 2;

        #endregion
        #region Constructors

        public PaintHelper()
        {
        }

        #endregion

        #region Methods

        #region OnSizeChanged

        /// <summary>
        /// Function that calculates the negative area of the
        /// frame i.e. where the paint takes place
        /// </summary>
        public static void OnSizeChangeCalculateFrame(Rectangle rectClient, ref Rectangle rectPuzzle, ref uint cellSize)
        {
            #region Declarations

            Int32 minusRowOrColumnIndices;

            Double sizesFactor;
            Int32 widthHeight;

            UInt32 puzzleCellSize;

            Int32 restValue;
            Int32 subValue;
            Int32 yValue;

            #endregion

            // With indices shown, the side is divided into PuzzleSize + 1 cells, leaving one cell
            // across the top and one down the left for labels.
            minusRowOrColumnIndices = 
                (Preferences.ShowColumnRowIndices ? 1 : 0);

            puzzleCellSize = Preferences.PuzzleSize + (uint)minusRowOrColumnIndices;

            rectPuzzle = rectClient;

            // The margin grows with the window, using whichever of width/400 and height/320 is
            // smaller; at 800x640 both ratios are 2, giving 40.
            sizesFactor = Math.Min((Double)rectClient.Width / 400,
                (Double)rectClient.Height / 320) * PuzzleMargin;

            subValue = (Int32)(-sizesFactor);
            // The negative inflate trims the margin from every side, and the bottom loses half a
            // margin more. This reduced area only decides the cell size, because the grid is
            // recentred in the full client area below.
            rectPuzzle.Inflate(subValue, subValue);
            rectPuzzle.Height = rectPuzzle.Height - ((Int32)sizesFactor / 2);

            // Unsigned integer division truncates, so cells are whole pixels and the grid fits the
            // smaller side; for example 720x540 with 10 cells gives 54.
            puzzleCellSize = 
                (uint)Math.Min(rectPuzzle.Width, rectPuzzle.Height) / 
                puzzleCellSize;

            cellSize = puzzleCellSize;

            // One pixel is added beyond the cells so the right and bottom edges of the last cells
            // still fall inside the rectangle: 54 * 10 + 1 = 541.
            widthHeight = (Int32)(puzzleCellSize * 
                            (Preferences.PuzzleSize + (uint)minusRowOrColumnIndices)) + 1;

            // Centring uses the full client rectangle: for an 800x640 client at the origin, (800 -
            // 541) / 2 = 129 across and (640 - 541) / 2 = 49 down.
            restValue = (Int32)((rectClient.Width - widthHeight) / 2);
            rectPuzzle.X = rectClient.X + restValue;

            yValue = (Int32)((rectClient.Height - widthHeight) / 2);
            rectPuzzle.Y = rectClient.Y + yValue;
            rectPuzzle.Width = widthHeight;
            rectPuzzle.Height = widthHeight;

            if (Preferences.ShowColumnRowIndices)
            {
                // The label row and column stay outside the returned rectangle, so the playing
                // grid starts one cell in and is one cell smaller: 487x487 at (183,103), which is
                // 9 * 54 + 1.
                rectPuzzle.X += (Int32)cellSize;
                rectPuzzle.Y += (Int32)cellSize;
                rectPuzzle.Width -= (Int32)cellSize;
                rectPuzzle.Height -= (Int32)cellSize;
            }
        }

        #endregion
        #region Draw Navigation Rectangles

        /// <summary>
        /// Calculates the rectangle of the cell on position
        /// given by the nPos index
        /// </summary>
        public static Rectangle GetCellRectangleOnPos(Rectangle rectPuzzle, uint cellSize, Point pt)
        {
            Rectangle help = new Rectangle();
            Int32 valueToAdd;

            // pt.X is the zero-based column and pt.Y the row, counted from rectPuzzle's corner; pt
            // (2,3) with cellSize 54 and origin (183,103) gives a 54x54 square at (291,265), with
            // no range check.
            valueToAdd = pt.X * (Int32)cellSize;
            help.X = rectPuzzle.X + valueToAdd;

            valueToAdd = pt.Y * (Int32)cellSize;
            help.Y = rectPuzzle.Y + valueToAdd;

            help.Width = (Int32)cellSize;
            help.Height = (Int32)cellSize;

            return help;
        }

        /// <summary>
        /// Calculates the rectangle of the cell on position
        /// given by the nPos index
        /// </summary>
        public static Rectangle GetCellRectangleOnPos(Rectangle rectPuzzle, uint cellSize, uint pos)
        {
            // The index becomes a grid point through PuzzleState.OnPosCalcPoint for the current
            // PuzzleSize; the row, column and box overloads convert the same way.
            Point pt = PuzzleState.OnPosCalcPoint(Preferences.PuzzleSize, pos);
            return GetCellRectangleOnPos(rectPuzzle, cellSize, pt);
        }

        /// <summary>
        /// Calculates the rectangle for the row of the cell on position
        /// given by the nPos index
        /// </summary>
        public static Rectangle GetRowRectangleOnPos(Rectangle rectPuzzle, uint cellSize, Point pt)
        {
            Rectangle rect;
            Int32 valueToAdd = pt.Y;
            Rectangle help = rectPuzzle;

            rect = new Rectangle();

            // The row band spans the grid's full width, including the extra pixel, and only pt.Y
            // is used.
            rect.X = help.X;
            rect.Y = help.Y + valueToAdd * (Int32)cellSize;
            rect.Width = help.Width;
            rect.Height = (Int32)cellSize;

            return rect;
        }

        /// <summary>
        /// Calculates the rectangle for the row of the cell on position
        /// given by the nPos index
        /// </summary>
        public static Rectangle GetRowRectangleOnPos(Rectangle rectPuzzle, uint cellSize, uint pos)
        {
            Point pt = PuzzleState.OnPosCalcPoint(Preferences.PuzzleSize, pos);
            return GetRowRectangleOnPos(rectPuzzle, cellSize, pt);
        }

        /// <summary>
        /// Calculates the rectangle for the given row
        /// </summary>
        public static Rectangle GetRowRectangleOnRowNumber(Rectangle rectPuzzle, uint cellSize, Int32 rowNumber)
        {
            Rectangle rect = new Rectangle();
            rect.X = rectPuzzle.X;
            rect.Y = rectPuzzle.Y + (Int32)cellSize * rowNumber;
            rect.Width = rectPuzzle.Width;
            rect.Height = (Int32)cellSize;

            return rect;
        }

        /// <summary>
        /// Calculates the rectangle for the column of the cell on position
        /// given by the nPos index
        /// </summary>
        public static Rectangle GetColumnRectangleOnPos(Rectangle rectPuzzle, uint cellSize, Point pt)
        {
            Rectangle rect;
            Int32 valueToAdd = pt.X;
            Rectangle help = rectPuzzle;

            rect = new Rectangle();

            // This mirrors the row case: only pt.X is used, and the band spans the grid's full
            // height.
            rect.X = help.X + valueToAdd * (Int32)cellSize;
            rect.Y = help.Y;
            rect.Width = (Int32)cellSize;
            rect.Height = help.Height;

            return rect;
        }

        /// <summary>
        /// Calculates the rectangle for the column of the cell on position
        /// given by the nPos index
        /// </summary>
        public static Rectangle GetColumnRectangleOnPos(Rectangle rectPuzzle, uint cellSize, uint pos)
        {
            Point pt = PuzzleState.OnPosCalcPoint(Preferences.PuzzleSize, pos);
            return GetColumnRectangleOnPos(rectPuzzle, cellSize, pt);
        }

        /// <summary>
        /// Calculates the rectangle for the given column
        /// </summary>
        public static Rectangle GetColumnRectangleOnColumnNumber(Rectangle rectPuzzle, uint cellSize, Int32 columnNumber)
        {
            Rectangle rect = new Rectangle();
            rect.X = rectPuzzle.X + (Int32)cellSize * columnNumber;
            rect.Y = rectPuzzle.Y;
            rect.Width = (Int32)cellSize;
            rect.Height = rectPuzzle.Height;

            return rect;
        }

        /// <summary>
        /// Calculates the rectangle for the box of the cell on position
        /// given by the nPos index
        /// </summary>
        public static Rectangle GetBlockRectangleOnPos(PuzzleState state, Rectangle rectPuzzle, uint cellSize, Point pt)
        {
            // The box number comes from state.GetBoxNumber, while the rectangle's size and
            // position come from Preferences.PuzzleSize.
            return GetBlockRectangleOnBlockNumber(state, rectPuzzle, cellSize, state.GetBoxNumber(pt));
        }

        /// <summary>
        /// Calculates the rectangle for the box of the cell on position
        /// given by the nPos index
        /// </summary>
        public static Rectangle GetBlockRectangleOnPos(PuzzleState state, Rectangle rectPuzzle, uint cellSize, uint pos)
        {
            Point pt = PuzzleState.OnPosCalcPoint(Preferences.PuzzleSize, pos);
            return GetBlockRectangleOnBlockNumber(state, rectPuzzle, cellSize, state.GetBoxNumber(pt));
        }

        /// <summary>
        /// Calculates the rectangle for the given box
        /// </summary>
        public static Rectangle GetBlockRectangleOnBlockNumber(PuzzleState state, Rectangle rectPuzzle, uint cellSize, Int32 blockNumber)
        {
            Int32 puzSize;

            Byte boxHeight;
            Int32 factor;
            Byte boxWidth;

            Rectangle blockRect;

            blockRect = new Rectangle();

            puzSize = (Int32)Preferences.PuzzleSize;
            // The box dimensions, in cells, are looked up by the current puzzle size.
            ElementType.BoxDimension s = (ElementType.BoxDimension)PuzzleState.allPossibleBoxSizes[puzSize];

            boxWidth = s.Width;
            // factor lays the boxes end to end in one line of cells, so factor % puzSize is the
            // box's first column, and factor / puzSize is its band, times boxHeight for its first
            // row. With size 9 and 3x3 boxes, block 5 gives factor 15, column 6 and row 3.
            factor = boxWidth * blockNumber;

            blockRect.X = rectPuzzle.X + (factor % puzSize) * (Int32)cellSize;

            boxHeight = s.Height;
            blockRect.Y = rectPuzzle.Y + (factor / puzSize) * boxHeight * (Int32)cellSize;

            blockRect.Width = boxWidth * (Int32)cellSize;
            blockRect.Height = boxHeight * (Int32)cellSize;

            return blockRect;
        }

        #endregion
        #region Graphical to Logical

        /// <summary>
        /// This function calculates the cell that would be at this point
        /// </summary>
        public static Point GetPointInPuzzleOnMousePos(Rectangle rectPuzzle, uint cellSize, Point pt)
        {
            Point nPos;

            nPos = new Point();

            // A point left of or above the grid gives a negative offset that wraps when cast to
            // uint. For example, 5 pixels left with cellSize 54 gives 4294967291 / 54 = 79536431,
            // which the check below rejects.
            nPos.X = (Int32)((uint)(pt.X - rectPuzzle.X) / cellSize);
            nPos.Y = (Int32)((uint)(pt.Y - rectPuzzle.Y) / cellSize);

            // An offset of PuzzleSize * cellSize or more, such as the extra edge pixel, is also
            // out of range; if either coordinate fails, both are returned as -1.
            if (nPos.X >= (Int32)Preferences.PuzzleSize ||
                nPos.Y >= (Int32)Preferences.PuzzleSize)
            {
                Point p;
                p = new Point(-1, -1);

                nPos = p;
            }

            return nPos;
        }

        #endregion
        #region Pencilmarks

        /// <summary>
        /// Calculate the rectangle position within the pencil marks 
        /// rectagle with value given by the number input and the 
        /// position given by pos.
        /// 
        /// Pencilmarks are aligned like this:
        /// 123456789
        /// </summary>
        public static Rectangle GetPencilPositionInRectangle(Rectangle rectPuzzle, uint cellSize, Int32 pos, Int32 number)
        {
            // The cell is mapped to its screen rectangle and handed to the two-argument overload
            // for number; the other pencil-mark overloads follow the same pattern.
            Point pt = PuzzleState.OnPosCalcPoint(Preferences.PuzzleSize, (uint)pos);
            return GetPencilPositionInRectangle(GetCellRectangleOnPos(rectPuzzle, cellSize, pt), number);
        }

        /// <summary>
        /// Calculate the rectangle position within the pencil marks 
        /// rectagle with value given by the number input and the 
        /// position given by pos.
        /// 
        /// Pencilmarks are aligned like this:
        /// 123456789
        /// </summary>
        public static Rectangle GetPencilPositionInRectangle(Rectangle rectPuzzle, uint cellSize, Point pt, Int32 number)
        {
            return GetPencilPositionInRectangle(GetCellRectangleOnPos(rectPuzzle, cellSize, pt), number);
        }

        /// <summary>
        /// Calculate the number within the pencil marks rectagle 
        /// with the mouse position given by pt.
        /// 
        /// Pencilmarks are aligned like this:
        /// 123456789
        /// </summary>
        public static Int32 GetPencilNumberInRectangle(Rectangle rectPuzzle, uint cellSize, Int32 pos, Point mousePosition)
        {
            Point p = PuzzleState.OnPosCalcPoint(Preferences.PuzzleSize, (uint)pos);
            return GetPencilNumberInRectangle(GetCellRectangleOnPos(rectPuzzle, cellSize, p), mousePosition);
        }

        /// <summary>
        /// Calculate the number within the pencil marks rectagle 
        /// with the mouse position given by pt.
        /// 
        /// Pencilmarks are aligned like this:
        /// 123456789
        /// </summary>
        public static Int32 GetPencilNumberInRectangle(Rectangle rectPuzzle, uint cellSize, Point pt, Point mousePosition)
        {
            return GetPencilNumberInRectangle(GetCellRectangleOnPos(rectPuzzle, cellSize, pt), mousePosition);
        }

        /// <summary>
        /// The rectangle of the pencil mark for number (1 to PuzzleSize) within the cell
        /// rectangle; the marks are laid out like the cells of one box.
        /// </summary>
        public static Rectangle GetPencilPositionInRectangle(Rectangle cellRectangle, Int32 number)
        {
            ElementType.BoxDimension s = (ElementType.BoxDimension)PuzzleState.allPossibleBoxSizes[(Int32)Preferences.PuzzleSize];
            Int32 width = cellRectangle.Width / s.Width;
            Int32 height = cellRectangle.Height / s.Height;
            return new Rectangle(cellRectangle.X + ((number - 1) % s.Width) * width,
                cellRectangle.Y + ((number - 1) / s.Width) * height, width, height);
        }

        /// <summary>
        /// The pencil mark number (1 to PuzzleSize) under mousePosition within the cell rectangle.
        /// </summary>
        public static Int32 GetPencilNumberInRectangle(Rectangle cellRectangle, Point mousePosition)
        {
            ElementType.BoxDimension s = (ElementType.BoxDimension)PuzzleState.allPossibleBoxSizes[(Int32)Preferences.PuzzleSize];
            Int32 column = Math.Min(s.Width - 1, Math.Max(0, (mousePosition.X - cellRectangle.X) * s.Width / Math.Max(1, cellRectangle.Width)));
            Int32 row = Math.Min(s.Height - 1, Math.Max(0, (mousePosition.Y - cellRectangle.Y) * s.Height / Math.Max(1, cellRectangle.Height)));
            return row * s.Width + column + 1;
        }

        #endregion
        #region Misc

        /// <summary>
        /// Create a rounded rect
        /// </summary>
        public static GraphicsPath CreateRoundedRectangle(Int32 width, Int32 height, Int32 diameter)
        {
            // The path is built at the origin, so callers translate it into place. With width 100,
            // height 40 and diameter 10, the right arcs sit at x 90 and the bottom arcs at y 30.
            GraphicsPath gp = new GraphicsPath();
            Int32 maxX;
            Int32 maxY;
            Rectangle tlArc = new Rectangle(0, 0, diameter, diameter);
            Rectangle trArc;
            maxX = width - diameter;

            trArc = new Rectangle(maxX, 0, diameter, diameter);
            Rectangle brArc;
            maxY = height - diameter;

            brArc = new Rectangle(maxX, maxY, diameter, diameter);
            Rectangle blArc = new Rectangle(0, maxY, diameter, diameter);

            gp.StartFigure();
            // Each arc sweeps 90 degrees clockwise on screen, starting top-left; GraphicsPath
            // joins consecutive arcs with straight edges, and CloseFigure adds the left edge.
            gp.AddArc(tlArc, 180, 90);
            gp.AddArc(trArc, 270, 90);
            gp.AddArc(brArc, 0, 90);
            gp.AddArc(blArc, 90, 90);
            gp.CloseFigure();

            return gp;
        }

        public static Single GetMaximumEMSize(String text, Graphics graphics, FontFamily fontFamily, FontStyle fontStyle, Single width, Single height)
        {
            #region Declarations

            Single myEMSizeMin;
            Single myEMSizeMax;

            Font myFont;

            Single mid;

            #endregion

            // Bisection between 1 and width finds the largest em size at which text measures
            // strictly narrower than width and shorter than height.
            myEMSizeMin = 1;
            myEMSizeMax = width;

            // The first probe is (width - 1) / 0.2 + 1, for example 251 for width 51. If it fails,
            // the upper bound stays at width and the next probe is 26.
            mid = (width - 1) / 0.2f + 1;

            // For widths up to 1.25 no search is made, and 0 is returned.
            if (width - 1 > 0.25)
            {
                // myEMSizeMin never drops below 1, so the loop ends only when the bounds come
                // within 0.25 of each other.
                while (myEMSizeMin >= 1)
                {
                    myFont = new Font(fontFamily, mid, fontStyle);
                    if (graphics.MeasureString(text, myFont).Width <
                        width &&
                        graphics.MeasureString(text, myFont).Height <
                        height)
                    {
                        if (mid > myEMSizeMin)
                            myEMSizeMin = mid;
                    }
                    else
                    {
                        if (mid < myEMSizeMax)
                            myEMSizeMax = mid;
                    }

                    // Each probe creates a new Font, which is disposed here before the next probe.
                    myFont.Dispose();

                    if ((myEMSizeMax - myEMSizeMin) <= 0.25)
                        break;

                    mid = (Single)((myEMSizeMax - myEMSizeMin) * 0.5 + myEMSizeMin);
                }
            }

            // The result is one below the largest size that fitted; if nothing fitted, it is 0.
            return myEMSizeMin - 1;
        }

        public static Color AdjustColor(Color origColor, Single rate)
        {
            #region Declarations
            Single g;
            Single b;
            #endregion
            // rate must lie in [-1, 1]. Each channel is multiplied by rate + 1, so -1 gives black,
            // 0 keeps the colour and positive rates lighten it.
            if (rate < -1 || rate > 1)
                throw new ArgumentOutOfRangeException("Color");

            Single rateTmp = rate + 1;

            Single red;
            // Products of 255 or more are clamped. For example, rate 0.5 turns (100, 200, 50) into
            // 150, 255 and 75, and the alpha value is kept.
            if (origColor.R * rateTmp < 255)
                red = (Single)(origColor.R * rateTmp);
            else
                red = 255;

            if (origColor.G * rateTmp < 255)
                g = (Single)(origColor.G * rateTmp);
            else
                g = 255;

            if (origColor.B * rateTmp < 255)
                b = (Single)(origColor.B * rateTmp);
            else
                b = 255;

            Int32 redInt = (Int32)red;
            Int32 gInt = (Int32)g;
            Int32 bInt = (Int32)b;
			
			return Color.FromArgb(origColor.A, redInt, gInt, bInt);
		}

        #endregion

        #endregion
    }
}
