/*
 * Implements the logger contract as a gRPC client that sends each log call to a remote logger over
 * the callback channel. Each call blocks until the remote side answers. Plain messages discard the
 * reply, while a begin call returns an id that identifies the entry and is handed back with
 * LogMessageEnd to close it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using JALVIREX.AddIns.Contracts;
using JALVIREX.AddIns.Protobufs;
using JALVIREX.Providers.gRPC.Interfaces;
using Grpc.Core;
using Guid = System.Guid;

namespace JALVIREX.Providers.gRPC
{
  public sealed class LoggerWrapper : ILogger
  {
    private readonly AddIns.Protobufs.Logger.LoggerClient _logger;

    public LoggerWrapper(ICallbackChannelProvider callbackChannelProvider)
    {
      // The client is built once from the callback channel and reused for every call.
      _logger = new AddIns.Protobufs.Logger.LoggerClient(callbackChannelProvider.Channel);
    }

    #region Implementation of ILogger

    public bool IsEnabled => throw new NotImplementedException();

    public void LogMessage(string category, string subCategory, string message, TraceEventType eventType, int priorityId, DateTime? startTimeUtc, IDictionary<string, object> properties, string memberName, string sourceFilePath, int sourceLineNumber)
    {
      var logMessage = new LogMessageMessage(category, subCategory, message, eventType, priorityId, startTimeUtc, properties, memberName, sourceFilePath, sourceLineNumber);
      // Blocking unary call: it returns only after the remote logger replies, and the reply is
      // discarded.
      _logger.LogMessage(logMessage);
    }
 
    public Guid LogMessageBegin(string category, string subCategory, string message, TraceEventType eventType, int priorityId, DateTime? startTimeUtc, IDictionary<string, object> properties, bool allowChildMessages, string memberName, string sourceFilePath, int sourceLineNumber)
    {
      var logMessage = new LogMessageBeginMessage(category, subCategory, message, eventType, priorityId,
        startTimeUtc, properties, allowChildMessages, memberName, sourceFilePath, sourceLineNumber);
      // The reply's Value is converted into the Guid that callers pass to LogMessageEnd for this
      // entry.
      return new Guid(_logger.LogMessageBegin(logMessage).Value);
    }

    public void LogMessageEnd(Guid id, string message, TraceEventType? eventType, DateTime? endTimeUtc, IDictionary<string, object> properties)
    {
      var logMessageEndMessage = new LogMessageEndMessage(id, message, eventType, endTimeUtc, properties);
      _logger.LogMessageEnd(logMessageEndMessage);
    }

    #endregion
  }
}
