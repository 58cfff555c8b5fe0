namespace Melvitia.Common.Windows;

/// <summary>The Cloud Files API whose file-changing calls first register that the file events they cause are to be ignored.</summary>
public interface ICloudFilterApiIgnoreTriggeredEvents : ICloudFilterApi
{
}
