namespace Melvitia.Core.Utils
{
	/// <summary>The activities that may block one another while they run (see ModalActivityBlocker).</summary>
	public enum ModalActivityIds
	{
		Sync,
		Scan,
		Troubleshoot,
		Permissions,
		ProjectHealth,
		FindingLocalChanges
	}
}
