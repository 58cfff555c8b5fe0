using System.ComponentModel;
using Autodesk.Common;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Common.Contracts.FileSystem.Virtual;

public interface IDropMenuFacilitator
{

}
