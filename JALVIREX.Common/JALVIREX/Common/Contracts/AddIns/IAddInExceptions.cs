using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace JALVIREX.Common.Contracts.AddIns
{
    public interface IAddInExceptions
    {
        bool IsAddInRemotingException(Exception exception);
        bool IsPipelineException(Exception exception);
    }
}
