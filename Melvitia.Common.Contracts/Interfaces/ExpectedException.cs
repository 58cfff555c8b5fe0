using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Melvitia.Common.Contracts.Interfaces;

/// <summary>
/// A failure the program foresees and reports to the user (as opposed to a programming error),
/// with what the job runner needs to decide whether and when to try again.
/// </summary>
[Serializable]
public class ExpectedException : Exception, IExpectedException
{
    public ExpectedException(string message)
        : base(message)
    {
    }

    /// <summary>Wraps a failure as expected, with its message.</summary>
    public ExpectedException(Exception innerException)
        : base(innerException.Message, innerException)
    {
    }

    public ExpectedException(string message, Exception? innerException)
        : base(message, innerException)
    {
    }

    public ExpectedException(string providerName, string errorCode, string message)
        : base(message)
    {
        ProviderName = providerName;
        ErrorCode = errorCode;
    }

    public ExpectedException(string message, string errorSource, Exception? innerException, string? analyticsMessage)
        : base(message, innerException)
    {
        ErrorSource = errorSource;
        AnalyticsMessage = analyticsMessage;
    }

    public ExpectedException(string message, Exception? innerException, string errorSource, string errorCode, string? analyticsMessage, SeverityLevel severity = SeverityLevel.Default)
        : base(message, innerException)
    {
        ErrorSource = errorSource;
        ErrorCode = errorCode;
        AnalyticsMessage = analyticsMessage;
        SeverityLevel = severity;
    }

    public ExpectedException(string message, RetryOption retries, SeverityLevel level)
        : base(message)
    {
        Retry = retries;
        SeverityLevel = level;
    }

    public ExpectedException(string message, RetryOption retries, Exception? innerException)
        : base(message, innerException)
    {
        Retry = retries;
    }

    public ExpectedException(string message, RetryOption retries, RetryInterval retryInterval, Exception? innerException, SeverityLevel svrl = SeverityLevel.Default)
        : base(message, innerException)
    {
        Retry = retries;
        RetryInterval = retryInterval;
        SeverityLevel = svrl;
    }

    public ExpectedException(string message, RetryOption retries, RetryInterval retryInterval, Exception? innerException, string jobName, string outcome, string? link, SeverityLevel severity)
        : base(message, innerException)
    {
        Retry = retries;
        RetryInterval = retryInterval;
        SeverityLevel = severity;
        JobName = jobName;
        Outcome = outcome;
        HelpLink = link;
    }

    protected ExpectedException(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
        ErrorCode = info.GetString(nameof(ErrorCode));
        ErrorSource = info.GetString(nameof(ErrorSource));
        ProviderName = info.GetString(nameof(ProviderName));
        AnalyticsMessage = info.GetString(nameof(AnalyticsMessage));
        Retry = (RetryOption)info.GetInt32(nameof(Retry));
        RetryInterval = (RetryInterval)info.GetInt32(nameof(RetryInterval));
        SeverityLevel = (SeverityLevel)info.GetInt32(nameof(SeverityLevel));
    }

    public string? ErrorCode { get; protected set; }

    public string? ErrorSource { get; protected set; }

    public string? ProviderName { get; protected set; }

    public string? AnalyticsMessage { get; set; }

    public string? JobName { get; }

    public string? Outcome { get; }

    public RetryOption Retry { get; protected set; } = RetryOption.Decide;

    public RetryInterval RetryInterval { get; protected set; } = RetryInterval.Default;

    public SeverityLevel SeverityLevel { get; protected set; } = SeverityLevel.Default;

    public bool IsAuthenticationError { get; set; }

    public bool UserCancelledAuthentication { get; set; }

    /// <summary>The fields set on this exception, by name, for the analytics and the logs.</summary>
    public IDictionary<string, string> GetCustomProperties()
    {
        var properties = new Dictionary<string, string>();
        void Add(string name, string? value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                properties[name] = value!;
            }
        }

        Add(nameof(ErrorCode), ErrorCode);
        Add(nameof(ErrorSource), ErrorSource);
        Add(nameof(ProviderName), ProviderName);
        Add(nameof(AnalyticsMessage), AnalyticsMessage);
        Add(nameof(JobName), JobName);
        Add(nameof(Outcome), Outcome);
        properties[nameof(Retry)] = Retry.ToString();
        properties[nameof(RetryInterval)] = RetryInterval.ToString();
        properties[nameof(SeverityLevel)] = SeverityLevel.ToString();
        return properties;
    }

    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        base.GetObjectData(info, context);
        info.AddValue(nameof(ErrorCode), ErrorCode);
        info.AddValue(nameof(ErrorSource), ErrorSource);
        info.AddValue(nameof(ProviderName), ProviderName);
        info.AddValue(nameof(AnalyticsMessage), AnalyticsMessage);
        info.AddValue(nameof(Retry), (int)Retry);
        info.AddValue(nameof(RetryInterval), (int)RetryInterval);
        info.AddValue(nameof(SeverityLevel), (int)SeverityLevel);
    }
}
