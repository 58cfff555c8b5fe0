namespace Melvitia.Core.Utils
{
	/// <summary>The workflows that ask ModalActivityBlocker whether running activities allow them.</summary>
	public enum WorkflowIds
	{
		ApplicationOfRemoteChanges,
		Unsubscribe,
		Scan,
		Permissions,
		SelectProject
	}
}
