/*
 * Returns the thread's current culture at the moment of each call, so formatting follows whatever
 * culture is active then; Initialize does nothing.
 */
namespace Melvitia.RemoteFileSystem.Forma.Utilities;

using System.Globalization;
using Melvitia.Common.Contracts.Interfaces;

/// <inheritdoc cref="ICultureInfoProvider" />
internal sealed class CultureInfoProvider : ICultureInfoProvider
{
    public CultureInfo GetCultureInfo() => CultureInfo.CurrentCulture;
    public void Initialize() { }
}
