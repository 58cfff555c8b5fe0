/*
 * Holds one cut-list entry: its folder name, subfolder flag, name and quantity, plus a property
 * list that callers fill after construction.
 */
using System.Collections.Generic;

namespace CaldeLio.SWDMProvider
{
	public class CutListItem
	{
		public string ChildFolderName { get; private set; }

		public bool IsSubFolder { get; private set; }

		public string Name { get; private set; }
		public int Quantity { get; private set; }

		/// <summary>
		/// Always starts as an empty list. The setter is private, but the list itself can be
		/// changed through Add.
		/// </summary>
		public IList<CustomProperty> Properties { get; private set; }

		public CutListItem(string childFolderName, bool isSubFolder,
			string name, int quantity)
		{
			Init(childFolderName, isSubFolder, name, quantity);
		}
		private void Init(string childFolderName, bool isSubFolder,
			string name, int quantity)
		{
			this.ChildFolderName = childFolderName;
			this.IsSubFolder = isSubFolder;
			this.Name = name;
			this.Quantity = quantity;

			this.Properties = new List<CustomProperty>();
		}
	}
}
