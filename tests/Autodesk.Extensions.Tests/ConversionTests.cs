using System;
using Autodesk.Extensions;
using Autodesk.Extensions.Conversion;
using Xunit;

namespace Autodesk.Extensions.Tests
{
    public class ConversionTests
    {
        private enum Role
        {
            [EnumStringValue("2d")]
            TwoD,
            Viewable,
        }

        private sealed class LogNameAttribute : EventIdAttribute
        {
            public LogNameAttribute(string value)
                : base(42, value)
            {
            }
        }

        private enum LogId
        {
            [LogName("GetManifest")]
            Manifest,
        }

        [Fact]
        public void SafeBase64_RoundTripsWithoutPaddingOrUnsafeCharacters()
        {
            const string urn = "urn:adsk.objects:os.object:bucket/file?>.dwg";
            string encoded = urn.SafeUrlEncode_RFC6920();

            Assert.DoesNotMatch("[+/=]", encoded);
            Assert.Equal(urn, encoded.SafeUrlDecode_RFC6920());
        }

        [Fact]
        public void SafeBase64_DecodesPaddedStandardBase64()
        {
            Assert.Equal("ab", SafeBase64.SafeUrlDecode_RFC6920("YWI="));
        }

        [Fact]
        public void Urn_ParsesUrnText_AndRejectsOtherText()
        {
            Assert.Equal("urn:adsk.wipprod:fs.file:vf.x", Urn.FromString("urn:adsk.wipprod:fs.file:vf.x").ToString());
            Assert.False(Urn.TryFromString("https://example").HasValue);
            Assert.Throws<FormatException>(() => Urn.FromString("urn:"));
        }

        [Fact]
        public void Enum_ParsesStringValuesAndNames_IgnoringCase()
        {
            Assert.Equal(Role.TwoD, Enum<Role>.Parse("2D"));
            Assert.Equal(Role.Viewable, Enum<Role>.Parse("viewable"));
            Assert.Throws<ArgumentException>(() => Enum<Role>.Parse("3d"));
        }

        [Fact]
        public void Enum_TryParseByRef_KeepsTheValueOnFailure()
        {
            Role role = Role.Viewable;
            Assert.False(Enum<Role>.TryParse("nope", ref role));
            Assert.Equal(Role.Viewable, role);
        }

        [Fact]
        public void EnumAttributes_GiveTextAndEventId()
        {
            Assert.Equal("GetManifest", Enum<LogId>.ToString<LogNameAttribute>(LogId.Manifest));
            Assert.Equal(42, EventIdEnum<LogId>.GetId(LogId.Manifest));
            Assert.Equal("GetManifest", EventIdEnum<LogId>.GetName(LogId.Manifest));
        }
    }
}
