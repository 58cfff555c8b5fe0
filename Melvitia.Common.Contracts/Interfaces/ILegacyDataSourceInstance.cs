using System;
using Autodesk.Common.Exceptions;
using Autodesk.Extensions;

namespace Melvitia.Common.Contracts.Interfaces;

public interface ILegacyDataSourceInstance
{
    Guid Id { get; }

    string DataSourceType { get; }

    string Name { get; }
}
