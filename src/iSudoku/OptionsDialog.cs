// SKELETON: to be written (issue 5)
namespace Syrobex.iSudoku
{
    using System.Windows.Forms;

    public class OptionsDialog : Form
    {
    }
}
