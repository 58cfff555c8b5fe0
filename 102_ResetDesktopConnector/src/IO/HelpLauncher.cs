/*
 * Opens the online help by putting the resource language code into the help URL template and
 * handing the result to the injected process starter.
 */
using System.Globalization;
using Autodesk.Extensions;
using Melvitia.Common.Contracts.Interfaces;
using ResetDesktopConnector.Properties;

namespace ResetDesktopConnector.IO
{
	internal sealed class HelpLauncher : IHelpLauncher
	{
		private const string url = "https://docs.example/view/CONNECT/{0}/?guid=Desktop_Connector_Utilities";
		private readonly IProcessMethods _processMethods;

		public HelpLauncher(IProcessMethods processMethods)
		{
			Check.IsNotNull(processMethods, nameof(processMethods));
			_processMethods = processMethods;
		}

		public void ShowHelp()
		{
			var urlLocalized = FormatLocaleAwareHelpUrl(url);
			_processMethods.Start(urlLocalized);
		}

		private static string FormatLocaleAwareHelpUrl(string urlWithLocalePlaceholder)
		{
			// Upper-casing with the invariant culture keeps the result independent of the
			// machine's locale; for example en becomes EN in the {0} slot.
			var resourceLanguageCode = Resources.LanguageCode.ToUpper(CultureInfo.InvariantCulture);
			return string.Format(CultureInfo.InvariantCulture, urlWithLocalePlaceholder, resourceLanguageCode);
		}
	}
}
