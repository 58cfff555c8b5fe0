namespace Melvitia.Common.Contracts.Interfaces;

/// <summary>
/// Makes the Windows desktop objects the product shows, such as toast notifications.
/// </summary>
public interface ICommonWindowsDotNetFrameworkFactory
{
    IToastContentBuilder CreateToastContentBuilder();
}
