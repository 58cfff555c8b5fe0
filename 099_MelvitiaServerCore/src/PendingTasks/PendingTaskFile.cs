/*
 * Records one file in a pending task as a data-contract object holding its display name and
 * relative path, with the parent folder derived from that path on demand. It can be built from a
 * CoreItem or from a relative path; the protected parameterless constructor leaves every member
 * unset for derived types.
 */
using Autodesk.Common.IO;

using Melvitia.Server.Core.Providers;
using Melvitia.Server.Core.Service;
using Autodesk.Extensions;

using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IDesktopConnectorService = Melvitia.Server.Core.Service.DesktopConnectorService.vtip.IDesktopConnectorService;

namespace Melvitia.Server.Core.PendingTasks
{
	[DataContract]
	[PermissionSet(SecurityAction.InheritanceDemand, Name = "FullTrust")]
	public class PendingTaskFile : INotifyPropertyChanged
	{
		[DataMember]
		public string FileName { get; private set; }

		private RelativePath _relativePath;
		[DataMember]
		internal virtual RelativePath RelativePath
		{
			get { return _relativePath; }
			set { _relativePath = value; }
		}

		/// <summary>
		/// Null when no path has been set, for example on an instance made by the protected
		/// constructor.
		/// </summary>
		public RelativePath ParentFolderPath => RelativePath?.GetParentFolder();

		/// <summary>
		/// Carries no DataMember, so the data-contract serializer leaves it null on a deserialized
		/// file until it is assigned again.
		/// </summary>
		internal IDesktopConnectorService DesktopConnectorService { get; set; }

		internal PendingTaskFile(IDesktopConnectorService service, CoreItem item)
		{
			FileName = item.Name;
			_relativePath = new RelativePath((string)item.RelativePath);
			DesktopConnectorService = service;
		}

		internal PendingTaskFile(IDesktopConnectorService service, RelativePath relativePath)
		{
			// Takes the last path segment, so "a\b\c.rvt" gives "c.rvt"; a null relativePath
			// throws here.
			FileName = Path.GetFileName(relativePath.Value);
			_relativePath = relativePath;
			DesktopConnectorService = service;
		}

		protected PendingTaskFile()
		{
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			var handler = PropertyChanged;
			handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
