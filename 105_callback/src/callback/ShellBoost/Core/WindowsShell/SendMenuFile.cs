/*
 * Models a file in the Send To folder whose shell behaviour comes from a COM class bound to its
 * extension. When built from an existing item, it reads the extension's registered class and
 * PersistentHandler from the classes root. When built from a bare name, it has only that name, so
 * Clsid and FileExtension must be set before Validate passes. Register validates, writes the
 * extension key and its PersistentHandler under SOFTWARE\Classes of the chosen hive, sets or
 * removes NeverShowExt on the class key, then creates the empty file. Unregister deletes the
 * extension key tree and the file.
 */
using System;
using System.IO;
using Microsoft.Win32;
using callback.ShellBoost.Core.Utilities;

namespace callback.ShellBoost.Core.WindowsShell
{
	public class SendMenuFile : SendMenuTarget
	{
		public static readonly Guid CLSID_NullPersistentHandler = new Guid("{89BCB740-6119-101A-BCB7-00DD010655AF}");

		private readonly Lazy<ComServer> _comServer;
		private readonly Lazy<ComServer> _dropHandlerComServer;

		internal SendMenuFile(Item item) : base(item)
		{
			// Both COM server lookups are lazy and evaluated once, so changing Clsid after the
			// first ComServer read does not change the cached server.
			_comServer = new Lazy<ComServer>(() => this.Clsid is Guid g ? ComServer.FromClsid(g) : null);
			_dropHandlerComServer = new Lazy<ComServer>(() => this.DropHandler is Guid g ? ComServer.FromClsid(g) : null);

			this.FileExtension = Path.GetExtension(base.FilePath);
			this.FileNameWithoutExtension = Path.GetFileNameWithoutExtension(base.FilePath);
			if (ComServer.GetClassesRootValue<String>(this.FileExtension, null, null) is String text)
			{
				// The extension's default value is expected in the shape "CLSID\{guid}", the same
				// shape Register writes; it splits into two parts and the second is parsed. Any
				// other shape leaves Clsid null.
				var items = text.Split('\\');
				if (items.Length > 1 && items[0].EqualsIgnoreCase("CLSID", false) && Guid.TryParse(items[1], out var clsid))
				{
					this.Clsid = clsid;
				}
			}
			this.PersistentHandler = ComServer.GetClassesRootValueAsGuid(Path.Combine(this.FileExtension, "PersistentHandler"), null);
			// Reading ComServer here forces the lazy lookup with the Clsid just found.
			this.NeverShowExt = this.ComServer?.NeverShowExt ?? false;
		}

		public SendMenuFile(String nameWithoutExtension) : base(nameWithoutExtension)
		{
			_comServer = new Lazy<ComServer>(() => this.Clsid is Guid g ? ComServer.FromClsid(g) : null);
			_dropHandlerComServer = new Lazy<ComServer>(() => this.DropHandler is Guid g ? ComServer.FromClsid(g) : null);

			this.FileNameWithoutExtension = nameWithoutExtension;
			this.NeverShowExt = true;
		}

		public virtual Guid? Clsid { get; set; }
		public ComServer ComServer { get => _comServer.Value; }
		public virtual Guid? PersistentHandler { get; set; }
		public Guid? DropHandler { get => this.ComServer?.DropHandler; }
		public ComServer DropHandlerComServer { get => _dropHandlerComServer.Value; }
		public virtual String FileExtension { get; set; }
		public virtual String FileNameWithoutExtension { get; }
		public String FileName { get => this.FileNameWithoutExtension + this.FileExtension; }
		/// <summary>
		/// The path is always inside the Send To folder's file system path, whatever path the item
		/// was loaded from.
		/// </summary>
		public override String FilePath { get => Path.Combine(SendMenuTarget.SendToFolder.SIGDN_FILESYSPATH, this.FileName); }
		public Boolean NeverShowExt { get; set; }

		protected virtual void Validate()
		{
			if (!this.Clsid.HasValue)
				throw new InvalidOperationException("Invalid Clsid.");
			else if (String.IsNullOrWhiteSpace(this.FileNameWithoutExtension))
				throw new InvalidOperationException("Invalid FileNameWithoutExtension.");
			else if (String.IsNullOrWhiteSpace(this.FileExtension))
				throw new InvalidOperationException("Invalid FileExtension.");
			else if (this.FileExtension[0] != '.')
				throw new InvalidOperationException("Invalid FileExtension.");
		}

		public virtual void Register(RegistryHive hive = RegistryHive.CurrentUser, RegistryView view = RegistryView.Default)
		{
			// Only the current-user and local-machine hives are accepted; any other hive throws
			// before anything is written.
			if (hive != RegistryHive.LocalMachine && hive != RegistryHive.CurrentUser)
				throw new ArgumentException(null /* unsupported registry hive*/, nameof(hive));

			this.Validate();

			// Both hives take the extension key under SOFTWARE\Classes.
			String base_file_ext_key =
				Path.Combine(
					"SOFTWARE",
					"Classes",
					this.FileExtension);

			using (var root_key = RegistryKey.OpenBaseKey(hive, view))
			{

				using (var base_file_ext = root_key.EnsureSubKey(base_file_ext_key))
				{
					if (base_file_ext != null)
					{
						base_file_ext.SetValue(null, Path.Combine("CLSID", this.Clsid.Value.ToString("B")));
					}

					using (var base_persistent_handler = base_file_ext.EnsureSubKey("PersistentHandler"))
					{
						if (base_persistent_handler != null)
						{
							base_persistent_handler.SetValue(null, CLSID_NullPersistentHandler.ToString("B"));
						}
					}
				}
			}

			var server = ComServer.FromClsid(this.Clsid.Value);
			if (server != null)
			{
				using (var server_key = server.OpenClassIdKey(null, true))
				{
					if (server_key != null)
					{
						if (this.NeverShowExt)
						{
							server_key.SetValue("NeverShowExt", String.Empty);
						}
						else
						{
							server_key.DeleteValue("NeverShowExt", false);
						}
					}
				}
			}

			// Writing null text creates or truncates the target file to zero length, giving the
			// Send To folder its entry.
			File.WriteAllText(this.FilePath, null);
		}

		public virtual void Unregister(RegistryHive hive = RegistryHive.CurrentUser, RegistryView view = RegistryView.Default)
		{
			if (hive != RegistryHive.LocalMachine && hive != RegistryHive.CurrentUser)
				throw new ArgumentException(null /* unsupported registry hive*/, nameof(hive));

			this.Validate();

			String base_file_ext_key =
				Path.Combine(
					"SOFTWARE",
					"Classes",
					this.FileExtension);

			using (var root_key = RegistryKey.OpenBaseKey(hive, view))
			{
				// Deleting the whole tree also removes PersistentHandler; the class key's
				// NeverShowExt value is left as it is.
				root_key.DeleteSubKeyTree(base_file_ext_key, throwOnMissingSubKey: false);
			}

			IOUtilities.FileDelete(this.FilePath, true, false);
		}
	}
}
