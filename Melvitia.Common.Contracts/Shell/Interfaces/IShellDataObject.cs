using System.Collections.Generic;
using System.Text;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Shell;

namespace Melvitia.Common.Contracts.Shell.Interfaces;

public interface IShellDataObject : IReadOnlyShellDataObject
{

}
