using System;
using Melvitia.Common.Contracts.Currency;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IEnvironmentProvider
{
    SingleSignOnEnvironment Environment { get; }
}
