using System.Threading.Tasks;

namespace Melvitia.Core.Jalvirex;

/// <summary>
/// Starts the file-operations service the tray reads references and properties through.
/// </summary>
public interface IJalvirexServiceStarter
{
    Task StartServiceAsync();
}
