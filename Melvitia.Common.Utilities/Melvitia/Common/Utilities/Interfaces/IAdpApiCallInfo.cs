using System;

namespace Melvitia.Common.Utilities.Interfaces;

public interface IAdpApiCallInfo
{
    string ServiceNamespace { get; }

    string ServiceName { get; }

    string ServiceAbbreviation { get; }

    string ServiceVersionAbbreviation { get; }

    int ServiceOperationIndex { get; }

    string MethodName { get; }

    string InternalSource { get; }

    int CallingProcessId { get; }

    string AlternateProcessName { get; }

    TimeSpan Duration { get; }

    DateTime EndRequestDateTime { get; }
}
