using System.Collections.Generic;
using JALVIREX.Common.Utils;
using Xunit;

namespace JALVIREX.Common.Tests
{
    public class EnumExtensionsTests
    {
        private enum Access { None, Read, ReadAndWrite }

        [Fact]
        public void NamesParseIgnoringCaseAndBadOnesAreReported()
        {
            List<string> warnings = null;

            var parsed = new[] { "read", " ReadAndWrite ", "Write", "7" }.StringsToEnums<Access>(ref warnings);

            Assert.Equal(new List<Access> { Access.Read, Access.ReadAndWrite }, parsed);
            Assert.Equal(2, warnings.Count);
        }
    }
}
