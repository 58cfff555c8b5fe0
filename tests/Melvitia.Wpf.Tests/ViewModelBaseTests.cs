using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Melvitia.Wpf;
using Melvitia.Wpf.Commands;
using Xunit;

namespace Melvitia.Wpf.Tests;

public class ViewModelBaseTests
{
    private sealed class Model : NotifyDataErrorInfoBase
    {
        private string _name = string.Empty;

        public string Name
        {
            get => _name;
            set
            {
                if (SetField(ref _name, value))
                {
                    ClearErrors(nameof(Name));
                    if (value.Length == 0)
                    {
                        AddError(nameof(Name), "required");
                    }
                }
            }
        }
    }

    [Fact]
    public void SetField_RaisesOnlyForChangesAndErrorsFollowValidation()
    {
        var model = new Model();
        var raised = new List<string?>();
        model.PropertyChanged += (s, e) => raised.Add(e.PropertyName);

        model.Name = "a";
        model.Name = "a";
        Assert.Equal(new[] { "Name" }, raised);

        model.Name = "";
        Assert.True(model.HasErrors);
        Assert.Equal(new[] { "required" }, model.GetErrors(nameof(Model.Name)).Cast<string>());

        model.Name = "b";
        Assert.False(model.HasErrors);
    }

    [Fact]
    public async Task NonConcurrentCommand_CannotRunTwiceAtOnce()
    {
        var release = new TaskCompletionSource<bool>();
        var runs = 0;
        var command = new NonConcurrentAsyncCommand(async () => { runs++; await release.Task; });

        var first = command.ExecuteAsync(null!);
        Assert.True(command.IsExecuting);
        Assert.False(command.CanExecute(null));
        await command.ExecuteAsync(null!);

        release.SetResult(true);
        await first;
        Assert.Equal(1, runs);
        Assert.True(command.CanExecute(null));
    }
}
