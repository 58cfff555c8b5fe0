using System;
using System.IO;
using Melvitia.Applications.Tray.Dialogs.RenameWizard;
using Melvitia.Common.Contracts.FileSystem.Common;
using Xunit;

namespace Melvitia.Applications.Tray.Tests;

/// <summary>The rename wizard's name editor checks a file's name block by block against the naming standard's rules.</summary>
public class RenameWizardNameTests
{
    [Fact]
    public void A_name_that_leaves_an_optional_fixed_length_block_empty_is_valid()
    {
        var rules = new[]
        {
            new NameBlockRule(1, "Project", "STRING", null, Array.Empty<Option>(), false, null, null, 3, ""),
            new NameBlockRule(2, "Sheet", "DIGIT", null, Array.Empty<Option>(), true, null, null, 2, ""),
        };

        var editor = new FileNameEditorViewModel(Path.Combine(Path.GetTempPath(), "ABC.pdf"), "_", rules, null, _ => { }, (_, e) => throw e);

        Assert.False(editor.IsFileNameInvalid);
    }
}
