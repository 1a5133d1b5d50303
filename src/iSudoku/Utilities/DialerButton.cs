// SKELETON: to be written (issue 3)
namespace Syrobex.iSudoku.Utilities
{
    using System.Drawing;

    internal class DialerButton
    {
        public string Value;
        public bool Selected;
        public Point[] ArrayPreCalcPos;
        public Region Region;
        public void Dispose() { }
    }
}
