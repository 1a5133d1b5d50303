namespace Syrobex.iSudoku.Tests
{
    using System.Reflection;
    using Syrobex.iSudoku.Utilities;
    using Xunit;

    public class ResourceTests
    {
        [Fact]
        public void ResourceHelperReadsEveryEnglishTextAndImageFromTheExe()
        {
            LanguageName saved = Preferences.Language;
            Preferences.Language = LanguageName.English;
            try
            {
                ResourceHelper.ReadResources();
                // A missing key or image leaves its property null.
                foreach (PropertyInfo property in typeof(ResourceHelper).GetProperties(BindingFlags.Public | BindingFlags.Static))
                {
                    Assert.True(property.GetValue(null, null) != null, property.Name);
                }
                Assert.Equal("About iSudoku", string.Format(ResourceHelper.AboutFormatText, ResourceHelper.TitleText));
            }
            finally
            {
                Preferences.Language = saved;
                ResourceHelper.ReadResources();
            }
        }
    }
}
