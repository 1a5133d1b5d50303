// SKELETON: to be written (issue 4)
namespace Syrobex.iSudoku
{
    using System.Windows.Forms;

    public class AsyncGeneratorDialog : Form
    {
        public PuzzleState State { get { return null; } }
    }
}
