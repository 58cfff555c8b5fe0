using System;
using callback.ShellBoost.Core.WindowsPropertySystem;
using Xunit;

namespace ShellBoost.Core.Tests
{
    public class PropVariantTests
    {
        [Fact]
        public void Values_KeepTheirTypeAndValue()
        {
            var date = new DateTime(2024, 5, 6, 7, 8, 9, DateTimeKind.Utc);
            using (var s = new PropVariant("drawing.dwg"))
            using (var i = new PropVariant(42))
            using (var l = new PropVariant(1L << 40))
            using (var b = new PropVariant(true))
            using (var d = new PropVariant(date))
            using (var list = new PropVariant(new[] { "a", "bc" }))
            {
                Assert.Equal(PropertyType.VT_LPWSTR, s.VarType);
                Assert.Equal("drawing.dwg", s.Value);
                Assert.Equal(42, i.Value);
                Assert.Equal(1L << 40, l.Value);
                Assert.Equal(true, b.Value);
                Assert.Equal(date, ((DateTime)d.Value).ToUniversalTime());
                Assert.Equal(new[] { "a", "bc" }, (string[])list.Value);
            }
        }

        [Fact]
        public void Empty_HasNoValue_AndDisposeClearsAValue()
        {
            Assert.Null(PropVariant.Empty.Value);

            var pv = new PropVariant("x");
            pv.Dispose();

            Assert.Equal(PropertyType.VT_EMPTY, pv.VarType);
            Assert.Null(pv.Value);
        }

        [Fact]
        public void UnsupportedValue_Throws()
        {
            Assert.Throws<ArgumentException>(() => new PropVariant(new object()));
        }
    }
}
