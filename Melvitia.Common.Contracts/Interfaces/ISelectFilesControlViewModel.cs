using System.Collections.ObjectModel;
using System.ComponentModel;
using Autodesk.Common.Exceptions;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Currency;

namespace Melvitia.Common.Contracts.Interfaces;

public interface ISelectFilesControlViewModel
{

}
