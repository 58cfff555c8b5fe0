/*
 * Pairs a PropertyKey with an arbitrary value and renders the value as text, decoding the numeric
 * values of some known keys into enum names. Properties sort by canonical name, or by the key's
 * value string when no canonical name exists.
 */
using System;
using System.Linq;
using callback.ShellBoost.Core.Utilities;
using callback.ShellBoost.Core.WindowsPropertySystem;

namespace callback.ShellBoost.Core.WindowsShell
{
	public sealed class Property : IComparable, IComparable<Property>
	{
		public Property(PropertyKey key)
		{
			this.Key = key;
		}

		public PropertyKey Key { get; }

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
					// Same marker test as NamedProperty: a matching blob is traced as a
					// MemoryPropertyStore, and anything else goes to ToHexa with 512.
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
					return String.Join(" | ", array.OfType<Object>());
				}
				else if (this.Key == WindowsPropertySystem.System.SFGAOFlags || this.Key == WindowsPropertySystem.System.Link.TargetSFGAOFlags)
				{
					return this.Value.ChangeType(SFGAO.SFGAO_NONE).ToString();
				}
				else if (this.Key == WindowsPropertySystem.System.FilePlaceholderStatus)
				{
					return this.Value.ChangeType(PLACEHOLDER_STATES.PS_NONE).ToString();
				}
				else
				{
					return $"{this.Value}";
				}
			}
		}

		public override String ToString() => this.Key.CanonicalName ?? this.Key.ToValueString();
		Int32 IComparable.CompareTo(Object obj) => this.CompareTo(obj as Property);
		public Int32 CompareTo(Property other)
		{
			if (other == null)
				throw new ArgumentNullException(nameof(other));
			return this.ToString().CompareTo(other.ToString());
		}
	}
}
