/*
 * Expected exception for duplicate-id scanning failures. It uses a fixed resource message, passes
 * RetryOption.Disabled and keeps the given inner exception. It exposes the help address constant
 * unchanged through LearnMoreUrl.
 */
using System;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Utilities.Exceptions;
using Melvitia.Core.Properties;

namespace Melvitia.Core.Exceptions;

public sealed class WorkspaceScanningDuplicatesExpectedException : ExpectedException, IExpectedExceptionWithLearnMoreUrl
{
    private const string HelpContentUrl = "https://help.examplevendor.example/view/CONNECT/{0}/?guid=Trouble_Shooting_Desktop_Connector#Duplicate-ID-scanning-issue ";

    public WorkspaceScanningDuplicatesExpectedException(Exception innerException) : base(Resources.ScanProjectJob_DuplicateIdsError, 
        RetryOption.Disabled, innerException: innerException)
    {
    }

    public string LearnMoreUrl => HelpContentUrl;
}
