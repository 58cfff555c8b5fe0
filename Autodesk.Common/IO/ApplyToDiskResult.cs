using System;

namespace Autodesk.Common.IO;

/// <summary>The outcomes of applying one remote change to the local disk: success, or a failure with its exception.</summary>
public abstract class ApplyToDiskResult : IApplyToDiskResult
{
    /// <summary>The one success result.</summary>
    public static readonly IApplyToDiskResult SuccessResult = new Succeeded();

    private ApplyToDiskResult()
    {
    }

    public abstract bool Success { get; }

    private sealed class Succeeded : ApplyToDiskResult
    {
        public override bool Success => true;
    }

    /// <summary>The change could not be applied.</summary>
    public sealed class Failure : ApplyToDiskResult, IApplyToDiskFailureResult
    {
        public Failure(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; }

        public override bool Success => false;
    }
}
