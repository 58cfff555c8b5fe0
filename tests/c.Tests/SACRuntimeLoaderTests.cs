using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace c.Tests
{
    public class SACRuntimeLoaderTests
    {
        [Fact]
        public void RuntimeAssembly_FailsWhenSACRuntimeFolderIsMissing()
        {
            PropertyInfo property = Assembly.Load("c").GetType("c.SACRuntimeLoader", true)
                .GetProperty("SACRuntimeAssembly", BindingFlags.Public | BindingFlags.Static);

            var error = Assert.Throws<TargetInvocationException>(() => property.GetValue(null));

            var init = Assert.IsType<TypeInitializationException>(error.InnerException);
            Assert.IsAssignableFrom<IOException>(init.InnerException);
        }
    }
}
