using JALVIREX.Testing.TestPlugins.Core.Data;

namespace JALVIREX.Testing.TestPlugins.Core
{
    /// <summary>
    /// One row a plugin shows: whether the user selected it and where its edit stands.
    /// </summary>
    public interface IPluginViewData
    {
        bool IsSelected { get; set; }

        StatusEnum Status { get; set; }
    }
}
