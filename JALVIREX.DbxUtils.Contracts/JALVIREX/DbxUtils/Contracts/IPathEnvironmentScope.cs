using System;

namespace JALVIREX.DbxUtils.Contracts
{
    /// <summary>Puts the engine folders on the process PATH until the returned scope is disposed.</summary>
    public interface IPathEnvironmentScope
    {
        IDisposable BeginScope();
    }
}
