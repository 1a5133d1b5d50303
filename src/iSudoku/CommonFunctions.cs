// SKELETON: to be written (issue 6)
namespace Syrobex.iSudoku
{
    internal static class CommonFunctions
    {
        public static bool CheckValidLicense() { return false; }
        public static void OpenPage(string url, bool isWebPage) { }
    }
}
