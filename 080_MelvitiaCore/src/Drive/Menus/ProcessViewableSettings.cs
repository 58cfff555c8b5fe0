namespace Melvitia.Core.Drive.Menus;

/// <inheritdoc cref="IProcessViewableSettings"/>
internal class ProcessViewableSettings : IProcessViewableSettings
{
    /// <inheritdoc />
    public int ProcessViewableApiBatchSize => 20;
}
