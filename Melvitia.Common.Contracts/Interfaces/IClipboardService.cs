namespace Melvitia.Common.Contracts.Interfaces;

/// <summary>The system clipboard.</summary>
public interface IClipboardService
{
    /// <summary>Puts the text on the clipboard, replacing what it held.</summary>
    void SetText(string text);
}
