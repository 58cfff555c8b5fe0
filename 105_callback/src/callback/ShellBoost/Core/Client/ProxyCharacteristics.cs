/*
 * Describes one proxy for Patcher: a required, immutable non-empty Id plus optional settable
 * display, icon, location and option values. None of the optional values is checked here.
 */
using System;
using System.Drawing;
using callback.ShellBoost.Core.WindowsShell;

namespace callback.ShellBoost.Core.Client
{
    public class ProxyCharacteristics
    {
        /// <summary>
        /// This is a flag combination offered as a default. It is not assigned to Attributes, which
        /// stays null until it is set.
        /// </summary>
        public const SFGAO DefaultAttributes =
            SFGAO.SFGAO_STORAGE
            | SFGAO.SFGAO_DROPTARGET
            | SFGAO.SFGAO_FOLDER
            | SFGAO.SFGAO_HASSUBFOLDER
            | SFGAO.SFGAO_STREAM
            | SFGAO.SFGAO_STORAGEANCESTOR;

        public ProxyCharacteristics(Guid id)
        {
            if (id == Guid.Empty)
                throw new ArgumentException(null, "id");
            this.Id = id;
        }

        public Guid Id
        {
            get;
            private set;
        }

        public SFGAO? Attributes
        {
            get;
            set;
        }

        public Bitmap IconBitmap
        {
            get;
            set;
        }

        public string IconFilePath
        {
            get;
            set;
        }

        public string DisplayName
        {
            get;
            set;
        }

        public string ProgId
        {
            get;
            set;
        }

        public string Location
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        public string RefreshButtonText
        {
            get;
            set;
        }

        public string IpcErrorText
        {
            get;
            set;
        }

        public ProxyOptions? Options
        {
            get;
            set;
        }

        /// <summary>
        /// Patcher treats Invalid here as unset and then reads the architecture from the source
        /// file name.
        /// </summary>
        public NativeProxyArchitecture ProcessorArchitecture
        {
            get;
            set;
        }

    }
}
