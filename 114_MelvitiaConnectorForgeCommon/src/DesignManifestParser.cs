using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;


namespace Melvitia.Connector.Forge.Common
{
	// The derivative output contains many objects with similar structures
	//
	internal class DesignManifestParser
	{
		/// <summary>
		/// A null exportType or optionsIdentifer disables that filter. Role is compared
		/// case-insensitively, while the options key must match exactly, case included.
		/// </summary>
		public IEnumerable<DesignManifestItem> Parse(string rawJson, string exportType = null, string optionsIdentifer = null)
		{
			// We are parsing this manually. The deserializer does not handle the child / parent json structure
			// Instead we find the "Resources" and parse just those

			var jsonObj = JToken.Parse(rawJson);
			// Malformed JSON still throws from JToken.Parse. A valid non-object root, such as an
			// array, yields an empty sequence.
			if (jsonObj as JObject == null)
				return Enumerable.Empty<DesignManifestItem>();

			List<JObject> resources = new List<JObject>();
			FindResources(jsonObj as JObject, ref resources);

			List<DesignManifestItem> results = new List<DesignManifestItem>();

			foreach (var res in resources)
			{
				var manifestItem = DesignManifestItem.Parse(res);
				if (manifestItem != null)
				{
					// An item with no role has Role null, so it passes only when exportType is
					// null.
					if (exportType == null || string.Equals(manifestItem.Role, exportType, System.StringComparison.OrdinalIgnoreCase))
					{
						// An item without advanced_options_id has OptionsKey null and is excluded
						// whenever an identifier is given.
						if (optionsIdentifer == null || manifestItem.OptionsKey == optionsIdentifer)
						{
							results.Add(manifestItem);
						}
					}
				}
			}

			return results;
		}

		// Find / Collect resources
		//
		private void FindResources(JObject target, ref List<JObject> resources)
		{
			if (target == null)
				return;

			// is this a resource?

			bool isResource = false;

			JArray children = null;

			foreach (var prop in target.Properties())
			{
				if (prop.Name.Equals("children", System.StringComparison.OrdinalIgnoreCase) && prop.Value.Type == JTokenType.Array)
				{
					children = prop.Value as JArray;
				}
				else if (prop.Name.Equals("type", System.StringComparison.OrdinalIgnoreCase) && prop.Value.Type == JTokenType.String)
				{
					if (string.Equals(prop.Value.ToObject<string>(), "resource", System.StringComparison.OrdinalIgnoreCase))
					{
						isResource = true;
						// Breaking here is safe because a resource's children are never visited.
						break;
					}
				}
			}

			if (isResource)
			{
				resources.Add(target);
				return;
			}

			// go through children (resources are the leafs)

			if (children != null && children.Any())
			{
				foreach (var child in children)
				{
					// Non-object children, such as strings or numbers, become null and are skipped
					// by the null check.
					FindResources(child as JObject, ref resources);
				}
			}
		}
	}
}
