/*
 * Lets this assembly find dependent DLLs beside itself, and declares opaque native-sized value
 * types. The resolver only acts once AddResolver has hooked it into the current AppDomain.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace vc.cppcli.modopts
{
	internal class ThisPointer
	{
	}
}
namespace c
{
	internal class LocalAssemblyReslover
	{
		/// <summary>
		/// Cuts a name like "Foo, Version=1.0" to "Foo" and loads Foo.dll from this assembly's
		/// folder. If that file is missing it returns null, and the load fails as it would without
		/// the handler. A comma at index 0 leaves the full name in use.
		/// </summary>
		private static Assembly Myhandler(object sender, ResolveEventArgs e)
		{
			string directoryName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			string name = e.Name;
			string assemblyName;
			int commaIndex;
			string pattern = ",";
			if ((commaIndex = name.IndexOf(pattern)) > 0)
			{
				assemblyName = e.Name.Substring(0, commaIndex);
			}
			else
			{
				assemblyName = e.Name;
			}
			string assemblyPath = Path.Combine(directoryName, assemblyName + ".dll");
			if (!File.Exists(assemblyPath))
			{
				return null;
			}
			return Assembly.LoadFrom(assemblyPath);
		}

		/// <summary>
		/// Each call adds another subscription, so call it once, before dependent types load.
		/// </summary>
		public static void AddResolver()
		{
			AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(LocalAssemblyReslover.Myhandler);
		}
	}
}
namespace Autodesk.Civil.HydroCalcsMgd
{
	/// <summary>
	/// Size fixes this struct at 32 bytes, though it declares only one 8-byte field.
	/// </summary>
	[NativeCppClass]
	[StructLayout(LayoutKind.Sequential, Size = 32)]
	internal struct BelretecKirpichFlowData
	{
		private long xe;
	}
	[NativeCppClass]
	[StructLayout(LayoutKind.Sequential, Size = 40)]
	internal struct BelretecTimeOfConcentration_Kirpich
	{
		private long xz;
	}
	[NativeCppClass]
	[StructLayout(LayoutKind.Sequential, Size = 40)]
	internal struct BelretecTimeOfConcentrationWithFlowSegments
	{
		private long yc;
	}
	[NativeCppClass]
	[StructLayout(LayoutKind.Sequential, Size = 40)]
	internal struct BelretecFAAFlowData
	{
		private long xf;
	}
	[StructLayout(LayoutKind.Sequential, Size = 40)]
	[NativeCppClass]
	internal struct BelretecTimeOfConcentration_FAA
	{
		private long ya;
	}
}
