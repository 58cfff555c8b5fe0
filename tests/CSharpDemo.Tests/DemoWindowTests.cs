using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using SimpleService;
using Xunit;

namespace CSharpDemo.Tests
{
    public class DemoWindowTests
    {
        [Fact]
        public void TheWindowListsTheFilesCreatedChangedRenamedAndDeletedInItsFolderUntilItIsClosed()
        {
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "demo-" + Guid.NewGuid().ToString("N"))).FullName;
            var demo = new Thread(() => typeof(FilterDemo).Assembly.EntryPoint.Invoke(null, new object[] { new[] { folder } }));
            demo.SetApartmentState(ApartmentState.STA);
            demo.Start();
            try
            {
                Assert.True(SpinWait.SpinUntil(() => Application.OpenForms.Count > 0, 30000));
                var form = Application.OpenForms[0];
                var file = Path.Combine(folder, "a.txt");
                File.WriteAllText(file, "one");
                // Mono's File.Move links and unlinks; mv renames.
                Process.Start("mv", file + " " + file + ".old").WaitForExit();
                File.Delete(file + ".old");

                string[] events = null;
                SpinWait.SpinUntil(() =>
                {
                    events = (string[])form.Invoke((Func<string[]>)(() =>
                        ((ListView)form.Controls[0]).Items.Cast<ListViewItem>().Select(i => i.SubItems[8].Text).Distinct().OrderBy(e => e).ToArray()));
                    return events.Length == 4;
                }, 20000);
                Assert.Equal(new[] { "DELETED", "EDITED", "NEW", "RENAME" }, events);

                form.Invoke((Action)form.Close);
                Assert.True(demo.Join(20000));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
