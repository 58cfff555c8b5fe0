using System.Diagnostics;
using System.Runtime.Serialization;
using Autodesk.Extensions;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IAutodeskDriveInformationService
{

}
