using System.Collections.Generic;
using System.Linq;

namespace callback.ShellBoost.Core.Utilities
{
    static class ResourceUtilities
    {
        internal static bool PatchResources(string filePath, string location)
        {
            // Only string id 102 is patched; ids missing from this map are left as they are.
            var patch = new Dictionary<IDS, string>
            {
                [(IDS)102] = location
            };
            using (var proxy = new ResourceFile(filePath))
            {
                foreach (var resource in proxy.Resources)
                {
                    if (resource is StringResource stringResource)
                    {
                        // ToArray snapshots the entries, because SetValue writes into the same
                        // dictionary while it is being enumerated.
                        foreach (var pair in stringResource.Strings.ToArray())
                        {
                            if (patch.TryGetValue((IDS)pair.Key, out string value))
                            {
                                stringResource.SetValue(pair.Key, value);
                            }
				        }
                    }
                }

                // Returns false when nothing changed, so an unchanged value leaves the file
                // untouched.
                return proxy.Commit();
            }

        }
    }
}
