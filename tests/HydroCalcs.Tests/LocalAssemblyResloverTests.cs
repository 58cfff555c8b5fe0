using System;
using System.Reflection;
using Xunit;

namespace HydroCalcs.Tests
{
    public class LocalAssemblyResloverTests
    {
        [Theory]
        [InlineData("HydroCalcs.LocalAssemblyReslover")]
        [InlineData("c.LocalAssemblyReslover")]
        public void Handler_ReturnsNullWhenNoDllSitsNextToTheAssembly(string typeName)
        {
            MethodInfo handler = Assembly.Load("HydroCalcs").GetType(typeName, true)
                .GetMethod("Myhandler", BindingFlags.NonPublic | BindingFlags.Static);

            object resolved = handler.Invoke(null, new object[] { null, new ResolveEventArgs("NoSuchLibrary, Version=1.0.0.0, Culture=neutral") });

            Assert.Null(resolved);
        }
    }
}
