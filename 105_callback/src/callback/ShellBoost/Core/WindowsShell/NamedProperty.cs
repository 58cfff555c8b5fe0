/*
 * Pairs a fixed, non-null name with an arbitrary value and renders that value as text for display.
 * Instances sort by name using the culture-sensitive String.CompareTo.
 */
using System;
using System.Linq;
using callback.ShellBoost.Core.Utilities;
using callback.ShellBoost.Core.WindowsPropertySystem;

namespace callback.ShellBoost.Core.WindowsShell
{
	public sealed class NamedProperty : IComparable, IComparable<NamedProperty>
	{
		public NamedProperty(String name)
		{
			if (name == null) throw new ArgumentNullException(nameof(name));
			this.Name = name;
		}

		public String Name { get; }

		public Object Value { get; set; }
		public String ValueTypeName { get => this.Value?.GetType().FullName; }
		public Boolean IsValueValid { get; internal set; }

		public String TextValue
		{
			get
			{
				if (this.Value is String text)
				{
					return text;
				}
				else if (this.Value is Byte[] bytes)
				{
					// A byte array longer than eight bytes whose Int32 at offset 4 equals this
					// marker is tried as a serialized MemoryPropertyStore and traced. If that
					// yields nothing, or the marker differs, the bytes go to ToHexa with 512.
					if (bytes.Length > 8 && BitConverter.ToInt32(bytes, 4) == 1397773105)
					{
						if (MemoryPropertyStore.Deserialize(bytes, false) is MemoryPropertyStore memory)
						{
							return memory.Trace();
						}
					}
					return bytes.ToHexa(512);
				}
				else if (this.Value is System.Array array && array.Rank == 1)
				{
					// One-dimensional arrays are joined with " | "; multi-dimensional ones fall
					// through to the final interpolation.
					return String.Join(" | ", array.OfType<Object>());
				}
				else
				{
					return $"{this.Value}";
				}
			}
		}

		public override String ToString() => this.Name;
		Int32 IComparable.CompareTo(Object obj) => this.CompareTo(obj as NamedProperty);
		public Int32 CompareTo(NamedProperty other)
		{
			if (other == null)
				throw new ArgumentNullException(nameof(other));
			return this.ToString().CompareTo(other.ToString());
		}
	}
}
