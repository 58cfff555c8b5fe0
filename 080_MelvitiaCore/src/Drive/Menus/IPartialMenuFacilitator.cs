/*
 * A menu facilitator that also reports which MenuFacilitatorId it is.
 */
using Melvitia.Common.Contracts.FileSystem.Virtual;

namespace Melvitia.Core.Drive.Menus
{

    internal interface IPartialMenuFacilitator : IMenuFacilitator
    {
        MenuFacilitatorId Id { get; }
    }
}
