using Autodesk.Runtime;
using Xunit;

namespace Autodesk.Model.Results.Tests
{
    public class CommonFunctionsTests
    {
        [Fact]
        public void AES_DecryptGivesBackTextWithAccentsAsEncrypted()
        {
            Assert.Equal("Café Zürich", "Café Zürich".AES_Encrypt("secret").AES_Decrypt("secret"));
            // Plain ASCII text is encrypted as before, so text encrypted earlier still decrypts.
            Assert.Equal("kJ+HgjgxUUFaAc+GtdyHHw==", "Drawing 12.dwg".AES_Encrypt("secret"));
        }
    }
}
