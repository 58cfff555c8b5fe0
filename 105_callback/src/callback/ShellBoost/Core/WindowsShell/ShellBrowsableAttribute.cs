/*
 * Marker attribute carrying an optional Editor string; Editor stays null unless a constructor is
 * given one.
 */
using System;

namespace callback.ShellBoost.Core.WindowsShell
{
	internal sealed class ShellBrowsableAttribute : Attribute
	{
		public ShellBrowsableAttribute() : this(null)
		{
		}

		public ShellBrowsableAttribute(String editor = null)
		{
			this.Editor = editor;
		}

		public String Editor { get; set; }
	}
}
