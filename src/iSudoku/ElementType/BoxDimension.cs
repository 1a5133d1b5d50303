/*
 * Holds the width and height of one box of the board as two bytes; the board reads it to map cells
 * to boxes and to count boxes per row.
 */
namespace Syrobex.iSudoku.ElementType
{
    public struct BoxDimension
    {
        private byte _width;
        private byte _height;

        public BoxDimension(byte width, byte height)
        {
            _width = width;
            _height = height;
        }

        public byte Width
        {
            get { return _width; }
            set { _width = value; }
        }
        public byte Height
        {
            get { return _height; }
            set { _height = value; }
        }
    }
}
