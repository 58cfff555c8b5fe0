using System;
using Autodesk.Extensions;
using Xunit;

namespace Autodesk.Extensions.Tests
{
    public class CheckTests
    {
        [Fact]
        public void IsNotNull_ThrowsNamingTheArgument_AndReturnsTheValueOtherwise()
        {
            var ex = Assert.Throws<ArgumentNullException>(() => Check.IsNotNull((object)null, "logger"));
            Assert.Equal("logger", ex.ParamName);
            Assert.Equal("x", Check.IsNotNull("x", "name"));
        }

        [Fact]
        public void IsNotNull_AsExtension_Throws()
        {
            string missing = null;
            Assert.Throws<ArgumentNullException>(() => missing.IsNotNull(nameof(missing)));
        }

        [Fact]
        public void IsNotNullOrWhitespace_RejectsNullAndBlank()
        {
            Assert.Throws<ArgumentNullException>(() => Check.IsNotNullOrWhitespace(null, "path"));
            Assert.Throws<ArgumentException>(() => Check.IsNotNullOrWhitespace("  ", "path"));
        }

        [Fact]
        public void IsTrueAndIsFalse_ThrowWhenTheConditionDoesNotHold()
        {
            Assert.Throws<ArgumentException>(() => Check.IsTrue(false, "flag"));
            Assert.Throws<ArgumentException>(() => Check.IsFalse(true, "flag"));
        }

        [Fact]
        public void IsPositive_RejectsZero_IsPositiveOrZero_AcceptsIt()
        {
            Assert.Throws<ArgumentOutOfRangeException>(() => Check.IsPositive(0, "size"));
            Assert.Equal(0L, Check.IsPositiveOrZero(0L, "size"));
            Assert.Throws<ArgumentOutOfRangeException>(() => Check.IsPositiveOrZero(-1.5, "size"));
        }

        [Fact]
        public void IsEqualAndIsNotEqual_CompareValues()
        {
            Assert.Throws<ArgumentException>(() => Check.IsEqual(2, 3, "count"));
            Assert.Throws<ArgumentException>(() => Check.IsNotEqual(Guid.Empty, Guid.Empty, "id"));
        }
    }
}
