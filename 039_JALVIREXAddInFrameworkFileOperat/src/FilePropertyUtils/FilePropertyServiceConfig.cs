/*
 * Reads the file property service settings, all prefixed "FilePropertyService.", from a provider
 * configuration. Every property builds a fresh value from the current settings each time it is
 * read.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.ExtensionMethods;

namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderViews.FilePropertyUtils
{
    public sealed class FilePropertyServiceConfig
    {
        /// <summary>
        /// Source of the app settings; the internal constructor stores it without a null check.
        /// </summary>
        private readonly ProviderConfiguration _cfg;

        internal FilePropertyServiceConfig(ProviderConfiguration cfg) =>
            _cfg = cfg;

        public EnabledStatusCfg Enabled => _cfg.CreateEnableStatusCfg("FilePropertyService.Enabled");

        public BoolCfg CacheEnabled => _cfg.CreateBoolCfg("FilePropertyService.CacheEnabled");

        public StringsCfg SupportedExtensions => Extensions("FilePropertyService.SupportedExtensions");

        public StringsCfg UnsupportedExtensions => Extensions("FilePropertyService.UnsupportedExtensions");

        public IntegerCfg Priority => _cfg.CreateIntegerCfg("FilePropertyService.Priority");

        public BoolCfg ThreadSafe => _cfg.CreateBoolCfg("FilePropertyService.ThreadSafe");

        public BoolCfg SupportCustomConfiguration => _cfg.CreateBoolCfg("FilePropertyService.SupportCustomConfiguration");

        /// <summary>
        /// Builds the extension list from the comma-separated Default setting. Each entry is
        /// lower-cased, trimmed and stripped of leading '*', and repeats are dropped in first-seen
        /// order; for example "*.XLSX, docx,*.xlsx" becomes [".xlsx", "docx"]. An empty or
        /// whitespace Default gives an empty list.
        /// </summary>
        private StringsCfg Extensions(string settingName)
        {
            var def = new List<string>();

            var defValue = _cfg.GetAppSettingValue($"{settingName}.Default");
            if (!string.IsNullOrWhiteSpace(defValue))
            {
                foreach (var item in defValue.Split(','))
                {
                    var s = item.ToLower(CultureInfo.CurrentCulture).Trim();
                    s = s.TrimStart('*');
                    if (!def.Contains(s))
                    {
                        def.Add(s);
                    }
                }
            }

            if (!bool.TryParse(_cfg.GetAppSettingValue($"{settingName}.ReadOnly"), out bool readOnly))
            {
                readOnly = false;
            }

            // The same list instance is passed for both list arguments.
            return new StringsCfg(def, readOnly, def);
        }
    }
}
