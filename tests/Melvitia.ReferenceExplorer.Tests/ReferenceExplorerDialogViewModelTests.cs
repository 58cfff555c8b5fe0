using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.ReferenceExplorer.Currency;
using Melvitia.ReferenceExplorer.Dialogs;
using Melvitia.ReferenceExplorer.Interfaces;
using Xunit;

namespace Melvitia.ReferenceExplorer.Tests
{
    public class ReferenceExplorerDialogViewModelTests : IDisposable
    {
        readonly ReferenceGraphFixture _files = new();
        readonly SynchronizationContext _previous = SynchronizationContext.Current;
        readonly UiThread _ui = new();
        readonly View _view = new();

        public void Dispose()
        {
            SynchronizationContext.SetSynchronizationContext(_previous);
            _files.Dispose();
        }

        [Fact]
        public void Opening_a_file_shows_its_reference_graph_and_totals()
        {
            SynchronizationContext.SetSynchronizationContext(_ui);
            _view.FileToOpen = _files.Root.Path;
            var viewModel = new ReferenceExplorerDialogViewModel(new Model(path => path.Equals(_files.Root.Path) ? _files.Graph : null), _view);

            viewModel.OpenCommand.Execute(null);

            Assert.True(_ui.RunUntil(() => viewModel.ViewerState == ViewerState.Loaded));
            Assert.Same(_files.Graph, _view.Shown.Graph);
            Assert.Equal("Files: 3", viewModel.NumberOfFilesStatus);
            Assert.Equal("Missing references: 1", viewModel.TotalMissingRefs);
            Assert.Equal("Total size: 1 KB", viewModel.TotalBytesStatus);
            Assert.Equal("Reference Explorer - asm.dwg", viewModel.TitleBar);
            Assert.True(viewModel.ExportCommand.CanExecute(null));
        }

        [Fact]
        public void A_failed_gathering_leaves_the_viewer_empty()
        {
            SynchronizationContext.SetSynchronizationContext(_ui);
            _view.FileToOpen = _files.Root.Path;
            var viewModel = new ReferenceExplorerDialogViewModel(new Model(_ => throw new LocalReferenceGatheringException("no provider")), _view);
            var states = new List<ViewerState>();
            viewModel.PropertyChanged += (_, e) => { if (e.PropertyName == nameof(viewModel.ViewerState)) states.Add(viewModel.ViewerState); };

            viewModel.OpenCommand.Execute(null);

            Assert.True(_ui.RunUntil(() => states.Count == 2));
            Assert.Equal("Loading, Empty", string.Join(", ", states));
            Assert.Null(_view.Shown);
            Assert.Equal("Reference Explorer", viewModel.TitleBar);
            Assert.False(viewModel.ExportCommand.CanExecute(null));
        }

        [Fact]
        public void A_cancelled_load_ending_late_leaves_the_next_load_running_and_cancellable()
        {
            SynchronizationContext.SetSynchronizationContext(_ui);
            _view.FileToOpen = _files.Root.Path;
            var loads = new BlockingCollection<CancellationToken>();
            var firstMayEnd = new ManualResetEventSlim();
            var calls = 0;
            var viewModel = new ReferenceExplorerDialogViewModel(new Model((_, token) =>
            {
                loads.Add(token);
                (Interlocked.Increment(ref calls) == 1 ? firstMayEnd.WaitHandle : token.WaitHandle).WaitOne();
                return _files.Graph;
            }), _view);

            viewModel.OpenCommand.Execute(null);
            Assert.True(loads.TryTake(out var first, 15000));
            viewModel.CancelOpenCommand.Execute(null);
            Assert.True(first.WaitHandle.WaitOne(15000));
            viewModel.OpenCommand.Execute(null);
            Assert.True(loads.TryTake(out var second, 15000));
            firstMayEnd.Set();

            Assert.False(_ui.RunUntil(() => viewModel.ViewerState != ViewerState.Loading, 1000));
            viewModel.CancelOpenCommand.Execute(null);
            Assert.True(second.WaitHandle.WaitOne(15000));
        }

        sealed class Model : IReferenceGathererModel
        {
            readonly Func<FilePath, CancellationToken, ILocalReferenceGraph> _load;

            public Model(Func<FilePath, ILocalReferenceGraph> load) => _load = (path, _) => load(path);

            public Model(Func<FilePath, CancellationToken, ILocalReferenceGraph> load) => _load = load;

            public IEnumerable<string> FileFilters => new[] { "Drawings (*.dwg)|*.dwg" };

            public ILocalReferenceGraph LoadGraph(FilePath filePath, IntPtr parentWindowHandle, CancellationToken cancelToken) => _load(filePath, cancelToken);
        }

        sealed class View : IReferenceExplorerDialogView
        {
            public FilePath FileToOpen;
            public IReferenceGraphEditor Shown;

            public FilePath SelectFileToOpen() => FileToOpen;
            public FilePath SelectFileToExportTo(string defaultExtension, string fileFilter) => null;
            public void ShowView(ViewTypes viewType) { }
            public void LoadNewGraph(IReferenceGraphEditor editor) => Shown = editor;
            public void ChangeGraphLayout(GraphLayoutOptions option) { }
            public IntPtr ParentWindowHandle => IntPtr.Zero;
            public void ZoomIn() { }
            public void ZoomOut() { }
            public void ExportToFile(FilePath filePath) { }
        }

        sealed class UiThread : SynchronizationContext
        {
            readonly BlockingCollection<Action> _queue = new();

            public override void Post(SendOrPostCallback d, object state) => _queue.Add(() => d(state));

            public bool RunUntil(Func<bool> condition, int timeoutMs = 15000)
            {
                var deadline = DateTime.UtcNow.AddMilliseconds(timeoutMs);
                while (!condition())
                {
                    if (DateTime.UtcNow > deadline)
                        return false;
                    if (_queue.TryTake(out var work, 100))
                        work();
                }
                return true;
            }
        }
    }
}
