/*
 * Describes one entry of the user's Send To folder, read from its shell properties, with Shortcut
 * set when the entry loads as a Link. GetAll walks the folder's children and yields a plain target
 * for shortcuts and a SendMenuFile for everything else.
 */
using System;
using System.Collections.Generic;
using callback.ShellBoost.Core.Utilities;
using callback.ShellBoost.Core.WindowsPropertySystem;

namespace callback.ShellBoost.Core.WindowsShell
{
	public class SendMenuTarget
	{
		private static readonly Lazy<Folder> _sendToFolder = new Lazy<Folder>(() =>
			KnownFolder.Get(FOLDERID.FOLDERID_SendTo)?.ToFolder(KNOWN_FOLDER_FLAG.KF_FLAG_DEFAULT, true));
		/// <summary>
		/// The folder is resolved once; if the known folder cannot be turned into a Folder, every
		/// access throws InvalidOperationException.
		/// </summary>
		public static Folder SendToFolder { get => _sendToFolder.Value ?? throw new InvalidOperationException(); }

		internal SendMenuTarget(Item item)
		{
			this.Properties = item.PropertiesAsDictionary;
			this.FilePath = this.Properties.GetValue<String>(WindowsPropertySystem.System.ParsingPath, null);
			this.Shortcut = Link.Load(this.FilePath, false);
			this.DisplayName = this.Properties.GetValue<String>(WindowsPropertySystem.System.ItemNameDisplayWithoutExtension, null);
		}

		internal SendMenuTarget(String name)
		{
			this.Properties = new Dictionary<PropertyKey, Object>();
			this.Shortcut = Link.Load(this.FilePath, false);
			this.DisplayName = name;
		}

		public Link Shortcut { get; }
		public IDictionary<PropertyKey, Object> Properties { get; }
		public String DisplayName { get; }
		public virtual String FilePath { get; }

		public override String ToString() => this.DisplayName;

		public static IEnumerable<SendMenuTarget> GetAll()
		{
			foreach (var item in SendMenuTarget.SendToFolder.Children)
			{
				// Each child is first wrapped as a plain target only to test whether it loads as a
				// shortcut.
				var target = new SendMenuTarget(item);
				if (target.Shortcut == null)
				{
					yield return new SendMenuFile(item);
				}
				else
				{
					yield return target;
				}
			}
		}
	}
}
