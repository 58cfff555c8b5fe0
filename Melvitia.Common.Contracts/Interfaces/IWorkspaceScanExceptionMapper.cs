using System;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IWorkspaceScanExceptionMapper
{
    Exception MapToExpectedException(Exception ex);
}
