using Autodesk.Extensions;

namespace Melvitia.Common.Contracts.Interfaces;

public interface ILockingRuleProvider
{
    ILockingRule GetLockingRule();
}
