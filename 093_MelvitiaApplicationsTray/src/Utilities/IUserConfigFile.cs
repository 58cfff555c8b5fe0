using static AdpUtils;
using Melvitia.Common.Utilities.IO;

#nullable enable

namespace Melvitia.Applications.Tray.Utilities
{
    /// <summary>
    /// Controls access to "UserConfig.json", an internal app structure that stores user specific customizations.
    /// </summary>
    internal interface IUserConfigFile
    {
        /// <summary>
        /// Saves settings to UserConfig.json on disk.
        /// </summary>
        void Save();

        /// <summary>
        /// Reloads settings from UserConfig.json on disk.
        /// </summary>
        void Reload();

        /// <summary>
        /// Makes sure UserConfig.json on disk is readable. If not, deletes it.
        /// </summary>
        void EnsureReadable();

        /// <summary>
        /// Upgrades UserConfig.json to the latest version in terms of file format.
        /// </summary>
        void UpgradeIfNeeded();

        /// <summary>
        /// Attempts to get the previously saved value for a setting. For example,
        /// TryGetPreviousValue("settingName").
        /// </summary>
        bool TryGetPreviousValue<T>(string settingName, out T value) where T: struct;

        /// <summary>
        /// Move UserConfig.json to Recycle bin or deletes it. Attributes of the target item are
        /// blindly cleared first.
        /// </summary>
        /// <param name="sendToRecycleBin">
        /// To indicate whether the target item should be deleted or moved to Recycle bin. True yields
        /// going to Recycle bin.
        /// </param>
        /// <returns>'true' indicates target item is gone</returns>
        bool Delete(bool sendToRecycleBin = false);

        /// <summary>
        /// Clears read-only and hidden attributes of UserConfig.json.
        /// </summary>
        /// <returns>True if attributes cleared.</returns>
        bool TryClearReadOnlyAndHiddenAttributes();
    }
}
