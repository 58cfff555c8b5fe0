using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace JALVIREX.AddIns.Contracts
{
    public interface IConfigurationService
    {
        IFileReferenceServiceConfiguration GetFileRefServiceConfiguration(Guid providerId);
    }
}
