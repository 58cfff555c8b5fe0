using System.Globalization;
using System.Threading.Tasks;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Currency;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IChangeWorkspaceStartupPresenter
{
    Task AttemptWorkspaceChangeIfPendingAtStartupAsync(bool hasPendingActions, bool isOffline);
}
