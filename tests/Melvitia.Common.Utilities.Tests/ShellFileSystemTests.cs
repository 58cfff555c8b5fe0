using Autodesk.Common.IO;
using Xunit;
using ShellFileSystem = Melvitia.Common.Utilities.Shell.FileSystem;

namespace Melvitia.Common.Utilities.Tests;

public class ShellFileSystemTests
{
    [Theory]
    [InlineData(@"A\B\x.iam", @"A\C\y.ipt", @"..\C\y.ipt")]
    [InlineData(@"A\x.iam", @"A\Parts\y.ipt", @"Parts\y.ipt")]
    [InlineData(@"A\B\x.iam", @"a\b\y.ipt", @"y.ipt")]
    [InlineData(@"x.iam", @"y.ipt", @"y.ipt")]
    [InlineData(@"A/B/C/x.iam", @"D\y.ipt", @"..\..\..\D\y.ipt")]
    public void GetPathOfFileRelativeToAnother_ClimbsFromTheFilesFolder(string file, string target, string expected)
    {
        Assert.Equal(expected, ShellFileSystem.GetPathOfFileRelativeToAnother(new RelativePath(file), new RelativePath(target)).Value);
    }
}
