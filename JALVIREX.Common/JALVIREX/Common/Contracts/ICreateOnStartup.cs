using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace JALVIREX.Common.Contracts
{
    /// <summary>Marks a service that the provider process creates once at start-up.</summary>
    public interface ICreateOnStartup
    {

    }
}
