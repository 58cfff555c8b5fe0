using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Http
{
    /// <summary>
    /// Builds an absolute address from a <see cref="UriFragment"/> and extra query items.
    /// </summary>
    public sealed class UriStringBuilder
    {
        private readonly UriFragment _fragment;
        private readonly List<KeyValuePair<string, string>> _query = new List<KeyValuePair<string, string>>();
        private readonly List<string> _fragments = new List<string>();

        public UriStringBuilder(UriFragment fragment)
        {
            _fragment = fragment ?? throw new ArgumentNullException(nameof(fragment));
        }

        public UriStringBuilder AddPathFragment(string fragment)
        {
            _fragments.Add(fragment);
            return this;
        }

        public UriStringBuilder AddQuery(string name, string value)
        {
            _query.Add(new KeyValuePair<string, string>(name, value));
            return this;
        }

        public Uri ToUri()
        {
            var path = _fragment.Path ?? string.Empty;
            int q = path.IndexOf('?');
            if (q >= 0)
            {
                path = path.Substring(0, q);
            }

            foreach (var fragment in _fragments)
            {
                path = path.TrimEnd('/') + "/" + fragment;
            }

            var parts = new List<string>();
            var query = (_fragment.Query ?? string.Empty).TrimStart('?');
            if (query.Length > 0)
            {
                parts.Add(query);
            }

            parts.AddRange(_query.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value ?? string.Empty)));
            var text = $"{_fragment.Scheme ?? "https"}://{_fragment.Host}/{path.TrimStart('/')}";
            if (parts.Count > 0)
            {
                text += "?" + string.Join("&", parts);
            }

            return new Uri(text);
        }
    }
}
