using System.Collections.Generic;
using System.Linq;

namespace Melvitia.Common.Utilities.Interfaces;

/// <summary>Generic properties that take any number of named values besides the fixed slots.</summary>
public class ExpandableGenericProperties : GenericProperties
{
    private readonly List<KeyValuePair<string, string>> _added = new List<KeyValuePair<string, string>>();

    public void Add(string name, string value) => _added.Add(new KeyValuePair<string, string>(name, value));

    public override IEnumerable<KeyValuePair<string, string>> ToPairs() => base.ToPairs().Concat(_added);
}
