using System;
using System.Collections.Generic;
using Melvitia.Common.Contracts.Currency;

namespace Melvitia.Common.Contracts.Interfaces;

/// <summary>Prompts shown to the user; a zero window handle leaves the dialog unowned.</summary>
public interface IInteractive
{
    void ShowMessage(IntPtr parentWindowHandle, string? caption, string text, bool allowCancel = false, IconOption iconOption = IconOption.Information);

    bool AskYesNoQuestion(IntPtr parentWindowHandle, string caption, string instruction, string text, IconOption iconOption = IconOption.Question);

    string SelectFolder(IntPtr parentWindowHandle, bool isModal = true);

    string GetInventorProjectFile(IntPtr parentWindowHandle);

    bool EnsureSsoAuthentication(IntPtr parentWindowHandle);

    bool IsAuthenticated();

    void LogForTest(KeyValuePair<string, string>[] keyValuePairs);
}
