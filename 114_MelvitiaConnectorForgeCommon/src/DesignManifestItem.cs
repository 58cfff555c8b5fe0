/*
 * Turns one resource object from a Forge derivative manifest into five string properties, matching
 * names case-insensitively and keeping a value only when it is a JSON string. DesignManifestParser
 * calls Parse for each resource it finds and then filters on Role and OptionsKey.
 */
using Newtonsoft.Json.Linq;


namespace Melvitia.Connector.Forge.Common
{
	// A parsed representation of the resource object from the Forge derivative service
	//
	public class DesignManifestItem
	{
		/// <summary>
		/// The string value under this key fills OptionsKey. DesignManifestParser compares
		/// OptionsKey to the requested identifier exactly and case-sensitively, unlike its Role
		/// filter.
		/// </summary>
		public const string advanced_options_key = "advanced_options_id";

		// properties (parsed from the json)

		public string Status { get; set; }

		public string Progress { get; set; }

		public string Role { get; set; }

		public string Urn { get; set; }
	
		public string OptionsKey { get; set; }


		// construction

		public static DesignManifestItem Parse(JObject jsonObject)
		{
			if (jsonObject == null)
				return null;

			DesignManifestItem result = new DesignManifestItem();

			foreach (var prop in jsonObject.Properties())
			{
				// A value that is not a string, such as "progress": 50, is skipped and leaves that
				// property null.
				if (prop.Name.Equals("status", System.StringComparison.OrdinalIgnoreCase) && prop.Value.Type == JTokenType.String)
				{
					result.Status = prop.Value.ToObject<string>();
				}
				else if (prop.Name.Equals("progress", System.StringComparison.OrdinalIgnoreCase) && prop.Value.Type == JTokenType.String)
				{
					result.Progress = prop.Value.ToObject<string>();
				}
				else if (prop.Name.Equals("role", System.StringComparison.OrdinalIgnoreCase) && prop.Value.Type == JTokenType.String)
				{
					result.Role = prop.Value.ToObject<string>();
				}
				else if (prop.Name.Equals("urn", System.StringComparison.OrdinalIgnoreCase) && prop.Value.Type == JTokenType.String)
				{
					result.Urn = prop.Value.ToObject<string>();
				}
				else if (prop.Name.Equals(advanced_options_key, System.StringComparison.OrdinalIgnoreCase) && prop.Value.Type == JTokenType.String)
				{
					result.OptionsKey = prop.Value.ToObject<string>();
				}
			}

			return result;
		}
	}
}
