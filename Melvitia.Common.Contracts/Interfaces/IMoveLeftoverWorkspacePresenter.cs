using System.Globalization;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IMoveLeftoverWorkspacePresenter
{
    void CheckIfNeedToMoveLeftoverWorkspaceAndNotify();
}
