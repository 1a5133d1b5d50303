// SKELETON: to be written (issue 3)
namespace Syrobex.iSudoku.Controls
{
    using System.Drawing;
    using System.Windows.Forms;

    public class ScalePanel : Panel
    {
        protected bool _autoLayout = true;
        public Rectangle InitialBounds { get; set; }
        public void ConfigureByContainedControls() { }
    }
}
