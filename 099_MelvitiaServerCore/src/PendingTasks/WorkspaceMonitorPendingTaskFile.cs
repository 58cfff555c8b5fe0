/*
 * Pending-task file entry holding one workspace monitor file event and an optional relative path,
 * both serialized by data contract.
 */
namespace Melvitia.Server.Core.PendingTasks
{
  using Autodesk.Common.IO;
  using Melvitia.Server.WorkspaceMonitor;
  using System.Runtime.Serialization;

  [DataContract]
  internal class WorkspaceMonitorPendingTaskFile : PendingTaskFile
  {
    private RelativePath _relativePath;
    [DataMember]
    internal override RelativePath RelativePath
    {
      get
      {
        // Returns the stored path or null; nothing derives it from the file event.
        if (this._relativePath != null)
        {
          return this._relativePath;
        }

        return null;
      }
      set
      {
        this._relativePath = value;
      }
    }

    [DataMember]
    internal FileEventInfo FileEventInfo { get; set; }

    /// <summary>
    /// Only the event is stored, so RelativePath stays null until assigned.
    /// </summary>
    public WorkspaceMonitorPendingTaskFile(FileEventInfo fileEventInfo)
    {
      FileEventInfo = fileEventInfo;
    }
  }
}
