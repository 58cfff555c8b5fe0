using System.Globalization;
using callback.ShellBoost.Core.Utilities;
using callback.ShellBoost.Core.WindowsShell;
using Xunit;

namespace ShellBoost.Core.Tests
{
    public class ConversionsTests
    {
        [Fact]
        public void ChangeType_ReadsEnumsNumbersAndFallsBack()
        {
            Assert.Equal(SFGAO.SFGAO_FOLDER | SFGAO.SFGAO_STREAM, "SFGAO_FOLDER|SFGAO_STREAM".ChangeType(SFGAO.SFGAO_NONE));
            Assert.Equal(SHCNE.SHCNE_CREATE, "2".ChangeType(SHCNE.SHCNE_DELETE));
            Assert.Equal(12.5, "12.5".ChangeType(0.0, CultureInfo.InvariantCulture));
            Assert.True("yes".ChangeType(false));
            Assert.Equal(7, "not a number".ChangeType(7));
            Assert.False("x".TryChangeType(out int _));
        }

        [Fact]
        public void EqualsIgnoreCase_TrimsOnlyWhenAsked()
        {
            Assert.True("Folder".EqualsIgnoreCase("FOLDER"));
            Assert.False(" Folder ".EqualsIgnoreCase("folder"));
            Assert.True(" Folder ".EqualsIgnoreCase("folder", true));
            Assert.Null("   ".Nullify());
        }
    }
}
