using System;
using Autodesk.Model.Results;
using Autodesk.Runtime;
using Xunit;

namespace Autodesk.Model.Results.Tests
{
    public class RetryUtilityTests
    {
        [Fact]
        public void RetryAction2_RetriesWhileResultCodeIsNegative()
        {
            int calls = 0;
            object result = RetryUtility.RetryAction2(() => new Result { Code = ++calls < 3 ? -1 : 1 }, 5, 0);

            Assert.Equal(3, calls);
            Assert.Equal(1, ((Result)result).Code);
        }

        [Fact]
        public void RetryAction2_ReturnsANullResultWithoutRetrying()
        {
            int calls = 0;
            Assert.Null(RetryUtility.RetryAction2(() => { calls++; return null; }, 5, 0));

            Assert.Equal(1, calls);
        }

        [Fact]
        public void RetryAction_RethrowsWhenRetriesRunOut()
        {
            int calls = 0;
            Assert.Throws<InvalidOperationException>(() =>
                RetryUtility.RetryAction(() => { calls++; throw new InvalidOperationException(); }, 2, 0));

            Assert.Equal(3, calls);
        }
    }
}
