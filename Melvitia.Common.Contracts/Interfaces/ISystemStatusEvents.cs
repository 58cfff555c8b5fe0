using System;

namespace Melvitia.Common.Contracts.Interfaces;

public interface ISystemStatusEvents
{
    event EventHandler<ISystemStatusMessageChangedArgs> SystemStatusMessageChanged;
}
