using System;
using System.Collections.Generic;
using System.ServiceModel;
using Autodesk.Common.Logging;
using FileSystemMonitor.Core;
using FileSystemMonitor.Service.Sdk.FileSystemMonitorService;
using EventType = FileSystemMonitor.Service.Sdk.FileSystemMonitorService.EventType;
using ObjectType = FileSystemMonitor.Service.Sdk.FileSystemMonitorService.ObjectType;
using StageType = FileSystemMonitor.Service.Sdk.FileSystemMonitorService.StageType;

namespace FileSystemMonitor.WindowsService
{
    /// <summary>
    /// Sends the events of a client's folders to that client. A client that has gone away is not an error: its
    /// folders are dropped when its process exits.
    /// </summary>
    internal sealed class ClientNotification : IMonitoredObjectEventNotification
    {
        private readonly IFileSystemMonitorServiceCallback _callback;

        public ClientNotification(IFileSystemMonitorServiceCallback callback)
        {
            _callback = callback;
        }

        public void ObjectEventOccurred(ObjectEventArgs args)
        {
            var process = args.ProcessArgsData;
            try
            {
                _callback.FileSystemObjectEvent(new ObjectEvent
                {
                    User = args.User,
                    Path = args.Path,
                    Object = (ObjectType)args.Object,
                    Event = (EventType)args.Event,
                    Stage = (StageType)args.Stage,
                    EventDateTime = args.EventDateTime,
                    IsHidden = args.IsHidden,
                    ProcessArgsData = process == null ? null : new ProcessInfo
                    {
                        Id = process.Id,
                        Name = process.Name,
                        KeepsFilesOpen = process.KeepsFilesOpen,
                        AllowFileDownloadWhileOpen = process.AllowFileDownloadWhileOpen,
                        AutoSyncInterval = process.AutoSyncInterval,
                        SuppressLockNotifications = process.SuppressLockNotifications,
                        SilentSync = process.SilentSync,
                    },
                    Properties = args.Properties == null ? null : new Dictionary<string, string>(args.Properties),
                });
            }
            catch (Exception ex) when (ex is CommunicationException || ex is ObjectDisposedException || ex is TimeoutException)
            {
                FileSystemMonitorSingleton.Logger?.Log(LogType.Warning, ex, "Event not delivered to a client: {FilePath}", args.Path);
            }
        }
    }
}
