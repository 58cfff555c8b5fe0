using System;
using System.Collections.Generic;
using System.Linq;
using IProcessMethods = Melvitia.Common.Contracts.Interfaces.IProcessMethods;
using Melvitia.Common.Utilities.Process;

namespace Melvitia.Common.Windows;

/// <summary>Finds the running processes of the product's programs.</summary>
public sealed class ProductProcessUtils : IProductProcessUtils
{
    /// <summary>The product's programs that hold its data open while they run.</summary>
    public static readonly IReadOnlyList<string> ProductProcessNames = new[] { "DesktopConnector.Applications.Tray" };

    private readonly IProcessMethods _processMethods;

    public ProductProcessUtils(IProcessMethods processMethods)
    {
        _processMethods = processMethods ?? throw new ArgumentNullException(nameof(processMethods));
    }

    public IReadOnlyList<System.Diagnostics.Process> GetRunningProductProcesses()
        => ProductProcessNames.SelectMany(name => _processMethods.GetProcessesByName(name)).ToList();
}
