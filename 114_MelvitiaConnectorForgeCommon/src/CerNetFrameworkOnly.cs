namespace Melvitia.Connector.Forge.Common
{
	using Cer = Melvitia.Cer.CerInitialization;

    /// <summary>
    /// Implements initialization functionality when the .NET framework is used.
    /// </summary>
	public static class CerNetFrameworkOnly
	{
		/// <summary>
		/// Initializes the CER.
		/// </summary>
		/// <param name="testAppSettingName">Name of the test application.</param>
		public static void InitializeCer(string testAppSettingName)
		{
			// testAppSettingName is passed through unchanged; this class only forwards to the
			// shared initializer for the current add-in process.
			Cer.InitializeCerForCurrentAddinProcess(testAppSettingName);
		}
	}
}
