/*
 * Wraps a property key as a shell folder column, taking its initial column-state flags from the
 * key's description when there is one, and exposes the hidden flag as a boolean.
 */
using callback.ShellBoost.Core.WindowsPropertySystem;
using callback.ShellBoost.Core.WindowsShell;

namespace callback.ShellBoost.Core {
	public class ShellFolderColumn {
		public ShellFolderColumn(PropertyKey key) {
			PropertyKey = key;
			var d = PropertyKey.Description;
			// Without a description, State keeps the enum's zero value.
			if( d != null ) {
				State = d.ColumnState;
			}
		}
		public PropertyKey PropertyKey {
			get;
		}
		public virtual SHCOLSTATE State {
			get;
			set;
		}
		public bool IsHidden {
			get => (State & SHCOLSTATE.SHCOLSTATE_HIDDEN) == SHCOLSTATE.SHCOLSTATE_HIDDEN;
			set {
				if( value ) {
					State |= SHCOLSTATE.SHCOLSTATE_HIDDEN;
				} else {
					State &= ~SHCOLSTATE.SHCOLSTATE_HIDDEN;
				}
			}
		}
		public override string ToString() {
			var d = PropertyKey.Description;
			return d != null ? d.ToString() : PropertyKey.ToString();
		}
	}
}
