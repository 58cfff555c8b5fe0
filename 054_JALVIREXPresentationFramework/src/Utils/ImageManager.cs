using System.Diagnostics;
using System.Windows.Media.Imaging;

namespace JALVIREX.PresentationFramework.Utils
{
    /// <summary>
    /// This class provides cached access to a standard set of icons for use by the UI.
    /// It knows from a embedded resource pack how to get the icons. 
    /// </summary>
    public class ImageManager
    {
        #region Members

        /// <summary>
        /// Backing fields for the icons. The static constructor fills some of them, and several
        /// others load on the first read of their property.
        /// </summary>
        protected static BitmapImage m_ErrorIcon;                                
        protected static BitmapImage m_ErrorExclamationIcon;                                
        protected static BitmapImage m_CheckGreenIcon;              
        protected static BitmapImage m_QMarkIcon;
        protected static BitmapImage m_EmptyCircleIcon;                            
        protected static BitmapImage m_TransparentIcon;             
        protected static BitmapImage m_WarningIcon;
        protected static BitmapImage m_InformationIcon;
        protected static BitmapImage m_NotCircleIcon;
        protected static BitmapImage m_EditIcon;
        protected static BitmapImage m_NoEditIcon;
        protected static BitmapImage m_OrangeCircleIcon;
        protected static BitmapImage m_PassedIcon;
        protected static BitmapImage m_ShareIcon;
        protected static BitmapImage m_CyclicIcon;
        protected static BitmapImage m_APlus;
        protected static BitmapImage m_AMinus;
        protected static BitmapImage m_CircleGrey48;
        protected static BitmapImage m_CircleGreen48;
        protected static BitmapImage m_CircleRed48;
        protected static BitmapImage m_CacheBlue;
        protected static BitmapImage m_CacheGreen;
        protected static BitmapImage m_CacheYellow;

        #endregion

        #region Constructors

        /// <summary>
        /// Runs once, before the type is first used. All eager loads share one try block, so if a
        /// load throws, that icon and every later one in this list stay null. The exception is
        /// swallowed, so the type still initializes.
        /// </summary>
        static ImageManager()
        {
            try
            {
                // Pack URIs point at files under Images compiled as resources into this assembly.
                // A renamed or missing file fails at load time, not at build time.
                m_ErrorIcon = new BitmapImage(new System.Uri("pack://application:,,,/JALVIREX.PresentationFramework;component/Images/ErrorCrossRed.png", System.UriKind.RelativeOrAbsolute));
                m_EditIcon = new BitmapImage(new System.Uri("pack://application:,,,/JALVIREX.PresentationFramework;component/Images/Edit.png", System.UriKind.RelativeOrAbsolute));
                m_NoEditIcon = new BitmapImage(new System.Uri("pack://application:,,,/JALVIREX.PresentationFramework;component/Images/EditBlocked.png", System.UriKind.RelativeOrAbsolute));
                m_CheckGreenIcon = new BitmapImage(new System.Uri("pack://application:,,,/JALVIREX.PresentationFramework;component/Images/CheckGreen.png", System.UriKind.RelativeOrAbsolute));
                m_ErrorExclamationIcon = new BitmapImage(new System.Uri("pack://application:,,,/JALVIREX.PresentationFramework;component/Images/ErrorExclamationRed.png", System.UriKind.RelativeOrAbsolute));
                m_EmptyCircleIcon = new BitmapImage(new System.Uri("pack://application:,,,/JALVIREX.PresentationFramework;component/Images/EmptyCircle.png", System.UriKind.RelativeOrAbsolute));
                m_OrangeCircleIcon = new BitmapImage(new System.Uri("pack://application:,,,/JALVIREX.PresentationFramework;component/Images/OrangeCircleSmall.png", System.UriKind.RelativeOrAbsolute));
                m_PassedIcon= new BitmapImage(new System.Uri("pack://application:,,,/JALVIREX.PresentationFramework;component/Images/TickMarkGreen.png", System.UriKind.RelativeOrAbsolute));
                m_InformationIcon = new BitmapImage(new System.Uri("pack://application:,,,/JALVIREX.PresentationFramework;component/Images/Information.gif", System.UriKind.RelativeOrAbsolute));
                m_QMarkIcon = new BitmapImage(new System.Uri("pack://application:,,,/JALVIREX.PresentationFramework;component/Images/Questionmark.gif", System.UriKind.RelativeOrAbsolute));
                m_WarningIcon = new BitmapImage(new System.Uri("pack://application:,,,/JALVIREX.PresentationFramework;component/Images/Warning.png", System.UriKind.RelativeOrAbsolute));
            }
            catch { }
        }

        #endregion

        /// <summary>
        /// Gets a bitmap that represents a red x - the standard error icon.
        /// </summary>
        public static BitmapImage ErrorIcon
        {
            // Returns null if its load in the static constructor failed, and the load is not tried
            // again.
            get { return m_ErrorIcon; }
        }

        /// <summary>
        /// Gets a bitmap that represents a red exclamtion point - the standard error icon.
        /// </summary>
        public static BitmapImage ErrorExclamationIcon
        {
            get { return m_ErrorExclamationIcon; }
        }

        /// <summary>
        /// Gets a bitmap that represents a green check mark - the standard passed/indication of success icon. 
        /// </summary>
        public static BitmapImage PassedIcon
        {
            get { return m_PassedIcon; }
        }
        /// <summary>
        /// Gets a bitmap that represents a qmark - the standard unknown icon.
        /// </summary>
        public static BitmapImage QmarkIcon
        {
            get { return m_QMarkIcon; }
        }

        /// <summary>
        /// Gets a bitmap that represents an icon meaning a job has not started yet
        /// </summary>
        public static BitmapImage EmptyCircleIcon
        {
            get { return m_EmptyCircleIcon; }
        }

        /// <summary>
        /// Gets a bitmap that represents a transparent - for unused areas in planning and annotation lists.
        /// </summary>
        public static BitmapImage TransparentIcon
        {
            get { return m_TransparentIcon; }
        }
        
        /// <summary>
        /// Gets a bitmap that represents warning - the standard icon for a warning..
        /// </summary>
        public static BitmapImage WarningIcon
        {
            get { return m_WarningIcon; }
        }

        /// <summary>
        /// Gets a bitmap that represents an information icon.
        /// </summary>
        public static BitmapImage InformationIcon
        {
            get { return m_InformationIcon; }
        }

        /// <summary>
        /// Gets a bitmap that represents a not circle.
        /// </summary>
        public static BitmapImage NotCircleIcon
        {
            get { return m_NotCircleIcon; }
        }

        /// <summary>
        /// Gets a bitmap that represents an edit icon.
        /// </summary>
        public static BitmapImage EditIcon
        {
            get { return m_EditIcon; }
        }

        /// <summary>
        /// Gets a bitmap that represents an noedit icon.
        /// </summary>
        public static BitmapImage NoEditIcon
        {
            get { return m_NoEditIcon; }
        }

        /// <summary>
        /// Gets a bitmap that represents an orange circle icon.
        /// </summary>
        public static BitmapImage OrangeCircleIcon
        {
            get { return m_OrangeCircleIcon; }
        }

        /// <summary>
        /// Gets a bitmap that represents a green circle containing a white checkmark.
        /// </summary>
        public static BitmapImage CheckGreenIcon
        {
            get { return m_CheckGreenIcon; }
        }

        /// <summary>
        /// Gets a bitmap that represents an A+ scholastic grade icon.
        /// </summary>
        public static BitmapImage APlus
        {
            get
            {
                // Loaded on first read and kept. If the load throws, the field stays null and the
                // next read tries again.
                if (m_APlus is null)
                {
                    m_APlus = new BitmapImage(new System.Uri("pack://application:,,,/JALVIREX.PresentationFramework;component/Images/A_Plus.png", System.UriKind.RelativeOrAbsolute));
                }
                return m_APlus;
            }
        }

        /// <summary>
        /// Gets a bitmap that represents an A- scholastic grade icon.
        /// </summary>
        public static BitmapImage AMinus
        {
            get
            {
                // Loaded on first read, the same way as APlus.
                if (m_AMinus is null)
                {
                    m_AMinus = new BitmapImage(new System.Uri("pack://application:,,,/JALVIREX.PresentationFramework;component/Images/A_Minus.png", System.UriKind.RelativeOrAbsolute));
                }
                return m_AMinus;
            }
        }

        /// <summary>
        /// Gets a bitmap that represents the Share icon - a connector with input and output arrows
        /// </summary>
        public static BitmapImage Share
        {
            get
            {
                // Loaded on first read, the same way as APlus.
                if (m_ShareIcon is null)
                {
                    m_ShareIcon = new BitmapImage(new System.Uri("pack://application:,,,/JALVIREX.PresentationFramework;component/Images/Share.png", System.UriKind.RelativeOrAbsolute));
                }
                return m_ShareIcon;
            }
        }

        /// <summary>
        /// Gets a bitmap that represents the Cyclic icon - an arrow going around in a circle
        /// </summary>
        public static BitmapImage Cyclic
        {
            get
            {
                // Loaded on first read. The property name differs from the image file it loads.
                if (m_CyclicIcon is null)
                {
                    m_CyclicIcon = new BitmapImage(new System.Uri("pack://application:,,,/JALVIREX.PresentationFramework;component/Images/Repeat.png", System.UriKind.RelativeOrAbsolute));
                }
                return m_CyclicIcon;
            }
        }

        /// <summary>
        /// Gets a bitmap that represents a 48x48 circle with a green center.
        /// </summary>
        public static BitmapImage CircleGreen48
        {
            get
            {
                // Loaded on first read, the same way as APlus.
                if (m_CircleGreen48 is null)
                {
                    m_CircleGreen48 = new BitmapImage(new System.Uri("pack://application:,,,/JALVIREX.PresentationFramework;component/Images/CircleGreen48.png", System.UriKind.RelativeOrAbsolute));
                }
                return m_CircleGreen48;
            }
        }

        /// <summary>
        /// Gets a bitmap that represents a 48x48 circle with a grey center.
        /// </summary>
        public static BitmapImage CircleGrey48
        {
            get
            {
                // Loaded on first read, the same way as APlus.
                if (m_CircleGrey48 is null)
                {
                    m_CircleGrey48 = new BitmapImage(new System.Uri("pack://application:,,,/JALVIREX.PresentationFramework;component/Images/CircleGrey48.png", System.UriKind.RelativeOrAbsolute));
                }
                return m_CircleGrey48;
            }
        }

        /// <summary>
        /// Gets a bitmap that represents a 48x48 circle with a red center.
        /// </summary>
        public static BitmapImage CircleRed48
        {
            get
            {
                // Loaded on first read, the same way as APlus.
                if (m_CircleRed48 is null)
                {
                    m_CircleRed48 = new BitmapImage(new System.Uri("pack://application:,,,/JALVIREX.PresentationFramework;component/Images/CircleRed48.png", System.UriKind.RelativeOrAbsolute));
                }
                return m_CircleRed48;
            }
        }

        /// <summary>
        /// Gets a bitmap that represents a blue database.
        /// </summary>
        public static BitmapImage CacheBlue
        {
            get
            {
                // Loaded on first read, the same way as APlus.
                if (m_CacheBlue is null)
                {
                    m_CacheBlue = new BitmapImage(new System.Uri("pack://application:,,,/JALVIREX.PresentationFramework;component/Images/CacheBlue.png", System.UriKind.RelativeOrAbsolute));
                }
                return m_CacheBlue;
            }
        }

        /// <summary>
        /// Gets a bitmap that represents a green database.
        /// </summary>
        public static BitmapImage CacheGreen
        {
            get {

                // Loaded on first read, the same way as APlus.
                if (m_CacheGreen is null)
                {
                    m_CacheGreen = new BitmapImage(new System.Uri("pack://application:,,,/JALVIREX.PresentationFramework;component/Images/CacheGreen.png", System.UriKind.RelativeOrAbsolute));
                }
                return m_CacheGreen;
            }
        }

        /// <summary>
        /// Gets a bitmap that represents a yelloq database.
        /// </summary>
        public static BitmapImage CacheYellow
        {
            get {

                // Loaded on first read, the same way as APlus.
                if (m_CacheYellow is null)
                {
                    m_CacheYellow = new BitmapImage(new System.Uri("pack://application:,,,/JALVIREX.PresentationFramework;component/Images/CacheYellow.png", System.UriKind.RelativeOrAbsolute));
                }
                return m_CacheYellow;
            }
        }

        /// <summary>
        /// Maps a trace level to its status icon. Critical and Error share the error icon. Verbose,
        /// Start, Stop and the other activity values return null. A mapped icon is also null if its
        /// eager load failed.
        /// </summary>
        public static BitmapImage TraceEventTypeToBitmapSource(TraceEventType teType)
        {
            BitmapImage retVal = null;
            
            switch (teType)
            {
                case TraceEventType.Critical:
                case TraceEventType.Error:
                    retVal = ImageManager.ErrorIcon;
                    break;

                case TraceEventType.Warning:
                    retVal = ImageManager.WarningIcon;
                    break;

                case TraceEventType.Information:
                    retVal = ImageManager.InformationIcon;
                    break;
            }
            return retVal;
        }
    }
}
