/*
 * One number button of the dialer pad: its text, whether it is selected, its precalculated
 * animation track (one offset per step, the last one the final place) and the region used to hit
 * test it at that final place. Dispose releases the region.
 */
namespace Syrobex.iSudoku.Utilities
{
    using System.Drawing;

    internal class DialerButton
    {
        public string Value;
        public bool Selected;
        public Point[] ArrayPreCalcPos;
        public Region Region;

        public void Dispose()
        {
            if (Region != null)
            {
                Region.Dispose();
                Region = null;
            }
        }
    }
}
