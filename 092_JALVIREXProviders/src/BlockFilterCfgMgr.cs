using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using JALVIREX.Common.Utils;
using JALVIREX.Providers.Contracts;

namespace JALVIREX.Providers
{
    /// <summary>
    /// The BlockFilter configuration manager.
    /// This class manage saving and getting of the block filter configuration file.
    /// </summary>
    public sealed class BlockFilterCfgMgr : IBlockFilterCfgMgr
    {
        /// <summary>
        /// Static, so every manager instance in the process serializes its file reads and writes
        /// through one lock, even for different paths.
        /// </summary>
        private static readonly object m_configFileAccess = new object();
        private readonly string m_blockCfgFilePath;
        private readonly Dictionary<string, BlockFilter> m_blockFilterDict = new Dictionary<string, BlockFilter>();
        private readonly ILogging _logging;

        /// <summary>
        /// The constructor reads the file at once, so a malformed existing file makes construction
        /// throw.
        /// </summary>
        public BlockFilterCfgMgr(ILogging logging, string filePath)
        {
            this._logging = logging ?? throw new ArgumentNullException(nameof(logging));
            this.m_blockCfgFilePath = filePath;
            this.BlockFilterConfig = new BlockFilterCfg { DwgBlockFilters = Array.Empty<BlockFilter>() };
            this.LoadCfg();
        }

        #region public Methods

        /// <summary>
        /// Updates the configuration.
        /// If the block name not exist, will add the names list.
        /// </summary>
        /// <param name="blockNames">The block names.</param>
        public void Update(IEnumerable<string> blockNames )
        {
            this.UpdateCfg( blockNames );
        }

        #endregion public Methods

        #region private methods

        private void LoadCfg()
        {
            // With no path the manager keeps an empty configuration and does nothing on load or
            // update.
            if (string.IsNullOrWhiteSpace(m_blockCfgFilePath))
            {
                _logging.LogInfo("Block cfg file path is null or empty");
                return;
            }

            if (File.Exists(m_blockCfgFilePath))
            {
                try
                {
                    lock (m_configFileAccess)
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(BlockFilterCfg));
                        using (StreamReader reader = new StreamReader(m_blockCfgFilePath))
                        {
                            this.BlockFilterConfig = (BlockFilterCfg)serializer.Deserialize(reader);

                            if (this.BlockFilterConfig != null && this.BlockFilterConfig.DwgBlockFilters != null)
                            {
                                foreach (BlockFilter entry in this.BlockFilterConfig.DwgBlockFilters)
                                {
                                    // Keys are upper-cased and wrapped in braces, so "ab12" and
                                    // "{AB12}" map to the same key "{AB12}"; later duplicates of a
                                    // key are ignored.
                                    string guid = this.FormatGuidString(entry.GUID.ToUpper());
                                    if (!m_blockFilterDict.ContainsKey(guid))
                                    {
                                        this.m_blockFilterDict.Add(guid, entry);
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    _logging.LogException(e);
                    throw;
                }
            }
        }

        private void UpdateCfg(IEnumerable<string> blockCfgNames)
        {
            if (string.IsNullOrWhiteSpace(m_blockCfgFilePath))
            {
                _logging.LogInfo("Block cfg file path is null or empty");
                return;
            }

            lock (m_configFileAccess)
            {
                XmlSerializer serializer = new XmlSerializer(typeof(BlockFilterCfg));
                try
                {
                    // Make sure directory path exists
                    string directoryPath = Path.GetDirectoryName(this.m_blockCfgFilePath);

                    if (!string.IsNullOrWhiteSpace(directoryPath) && !Directory.Exists(directoryPath))
                    {
                        Directory.CreateDirectory(directoryPath);
                    }

                    // The names are enumerated several times, so a lazily built sequence is
                    // evaluated on each pass.
                    if (blockCfgNames.Any())
                    {
                        if (blockCfgNames.GroupBy(n => n).Any(c => c.Count() > 1))
                        {
                            _logging.LogInfo("Block configuration names list has duplicates, which will be removed to make it unique");
                            blockCfgNames = blockCfgNames.Distinct().ToList().AsReadOnly();
                        }
                    }

                    // Existing filters are copied before clearing so that a name already
                    // configured keeps its GUID and prompt setting.
                    Dictionary<string, BlockFilter> modifiableBlockFilterDict = new Dictionary<string, BlockFilter>(this.m_blockFilterDict);

                    // Update in memorized cfge
                    this.m_blockFilterDict.Clear();
                    // The dictionary is rebuilt from the given names only; a configured block
                    // whose name is absent is dropped from memory and from the saved file.
                    foreach (string name in blockCfgNames)
                    {
                        if (!string.IsNullOrWhiteSpace(name))
                        {
                            // The name comparison is case-sensitive, so "Door" and "door" are
                            // different blocks and the second gets a fresh GUID.
                            var existCfgs = modifiableBlockFilterDict.Values.Where(x => x.BlockName == name);
                            if (existCfgs.Any())
                            {
                                foreach (var existCfg in existCfgs)
                                {
                                    // Entries are re-added under the same normalized key used
                                    // at load.
                                    m_blockFilterDict.Add(this.FormatGuidString(existCfg.GUID.ToUpper()), existCfg);
                                }
                            }
                            else
                            {
                                // A new block gets a brace-wrapped upper-case GUID, such as
                                // "{0F8FAFB4-...}", matching the load-time key form.
                                var newCfg = new BlockFilter
                                {
                                    BlockName = name,
                                    GUID = this.FormatGuidString(Guid.NewGuid().ToString().ToUpper()),
                                    ExtractAttributePrompt = true // by default set true.
                                };
                                this.m_blockFilterDict.Add(newCfg.GUID, newCfg);
                            }
                        }
                    }

                    // Update to serialized configuration.
                    this.BlockFilterConfig.DwgBlockFilters = this.m_blockFilterDict.Values.ToArray();

                    // Save config file
                    using (TextWriter writer = File.CreateText(this.m_blockCfgFilePath))
                    {
                        serializer.Serialize(writer, this.BlockFilterConfig);
                    }
                }
                catch (UnauthorizedAccessException e)
                {
                    _logging.LogException(e);
                    // Access denial is rethrown with the resource message so callers see a
                    // configuration-specific error.
                    throw new Exception(Resource.ConfigEx_UnauthorizedAccess, e);
                }
                catch (Exception e)
                {
                    _logging.LogException(e);
                    throw;
                }
            }
        }
        #endregion

        #region private methods

        private string FormatGuidString(string inGuid)
        {
            // An empty string, as a block written without a GUID has, becomes "{}".
            if (!inGuid.StartsWith("{", StringComparison.Ordinal))
            {
                return "{" + inGuid + "}";
            }
            return inGuid;
        }

        #endregion private methods

        #region public properties

        /// <summary>
        /// Gets the block filter configuration cache. It include file information.
        /// </summary>
        /// <value>
        /// The block configuration.
        /// </value>
        public BlockFilterCfg BlockFilterConfig { get; set; }

        /// <inheritdoc cref="IBlockFilterCfgMgr.BlockFilterConfig"/>
        IBlockFilterCfg IBlockFilterCfgMgr.BlockFilterConfig => BlockFilterConfig;

        /// <summary>
        /// Gets the block configuration names list.
        /// </summary>
        /// <value>
        /// The block configuration names.
        /// </value>
        public IReadOnlyCollection<string> GetBlockConfigNames
        {
            get
            {
                List<string> blockCfgNames = new List<string>();
                blockCfgNames.AddRange(BlockFilterDict.Select(x => x.Value.BlockName));
                return blockCfgNames.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets the block filter dictionary.
        /// </summary>
        /// <value>
        /// The block filter dictionary.
        /// </value>
        private Dictionary<string, BlockFilter> BlockFilterDict => this.m_blockFilterDict;

        #endregion public properties

        /// <summary>
        /// Gets the block filter configuration in GUID name.
        /// </summary>
        /// <param name="guid">The unique identifier.</param>
        /// <returns></returns>
        public IBlockFilter GetBlockFilterByGuid(string guid)
        {
            // Only upper-casing is applied, so the caller must pass the braces; "ab12" will not
            // find "{AB12}".
            var temptGuid = guid.ToUpper();
            if (this.BlockFilterDict.ContainsKey(temptGuid))
            {
                return this.BlockFilterDict[temptGuid];
            }
            return null;
        }

        /// <summary>
        /// Determines whether [is block property set] [the specified property set identifier].
        /// </summary>
        /// <param name="propertySetId">The property set identifier.</param>
        /// <returns>
        ///   <c>true</c> if [is block property set] [the specified property set identifier]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsFilteredBlockProperty(string propertySetId)
        {
            // Same lookup as by GUID: the identifier must include the braces to match.
            return this.BlockFilterDict.ContainsKey(propertySetId.ToUpper());
        }
    }
}
