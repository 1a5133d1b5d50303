// SKELETON: to be written (issue 4)
namespace Syrobex.iSudoku
{
    using System.Windows.Forms;

    public class PuzzleInfo : Form
    {
        public PuzzleInfo(PuzzleState original, PuzzleState current, string status, bool helped) { }
    }
}
