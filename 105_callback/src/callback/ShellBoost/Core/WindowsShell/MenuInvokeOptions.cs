/*
 * Mutable set of options for invoking a shell menu command. Every property is virtual and starts
 * at its default, except Show, which the constructor sets to SW_SHOW.
 */
using System;

namespace callback.ShellBoost.Core.WindowsShell
{
	public class MenuInvokeOptions
	{
		public MenuInvokeOptions()
		{
			this.Show = SW.SW_SHOW;
		}
		public virtual IntPtr Hwnd { get; set; }
		public virtual IntPtr IconHandle { get; set; }
		public virtual String Parameters { get; set; }
		public virtual String Directory { get; set; }
		public virtual String Verb { get; set; }
		public virtual Int32? VerbAsid { get; set; }
		public virtual Int32 HotKey { get; set; }
		public virtual SW Show { get; set; }
		public virtual CMIC_MASK Mask { get; set; }
		public virtual POINT? Point { get; set; }
	}
}
