using System;
using Melvitia.Common.Utilities.Exceptions;
using Xunit;

namespace Melvitia.Common.Utilities.Tests;

public class ExceptionUtilsTests
{
    [Fact]
    public void IgnoreExceptions_SwallowsOnlyTheExceptionsThePredicatePicks()
    {
        Action picked = () => throw new InvalidOperationException();
        Action other = () => throw new TimeoutException();

        picked.IgnoreExceptions(ex => ex is InvalidOperationException);
        Assert.Throws<TimeoutException>(() => other.IgnoreExceptions(ex => ex is InvalidOperationException));
    }
}
