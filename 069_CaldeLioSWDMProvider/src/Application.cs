using System;
using System.Reflection;
using CaldeLio.SWDMProvider.Enums;
using CaldeLio.SWDMProvider.Helpers;
using SolidWorks.Interop.swdocumentmgr;

namespace CaldeLio.SWDMProvider
{
    /// <summary>
    /// The main class of Application of SolidWorks Document Manager objects.
    /// </summary>
    public class Application
    {
        /// <summary>
        /// logger object.
        /// </summary>
        private static Logger myLogger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Internal object of SwDMApplication
        /// </summary>
        private readonly SwDMApplication4 myApp;

        /// <summary>
        /// Internal object of the SearchOption
        /// </summary>
        private SearchOption myWrappedSearchOption;

        /// <summary>
        /// Initializes a new instance of the <see cref="Application"/> class.
        /// </summary>
        /// <param name="swApp">
        /// Internal object of the application
        /// </param>
        internal Application(SwDMApplication4 swApp)
        {
            this.myApp = swApp;
        }

        /// <summary>
        /// Gets in which version of SolidWorks was created the last supported file.
        /// </summary>
        /// <returns>
        /// Supported SolidWorks version.
        /// </returns>
        public SolidWorksVersion GetLatestSupportedFileVersion()
        {
            // Unknown is returned both when no application is held and when the API call throws.
            SolidWorksVersion result = SolidWorksVersion.Unknown;

            try
            {
                myLogger.Start();

                if (this.myApp != null)
                {
                    result = Utilities.GetVersion(this.myApp.GetLatestSupportedFileVersion());
                }
            }
            catch (Exception exception)
            {
                result = SolidWorksVersion.Unknown;
                myLogger.Error(exception);
            }
            finally
            {
                // Runs even after an exception, so each Start is paired with an End.
                myLogger.End("Version=" + result.ToString());
            }

            return result;
        }

        /// <summary>
        /// Creates a new option used to suppress loading of external references during the opening of Parts/Assemblies/Drawings.
        /// This enables you to override the default options for suppressing external references based on their type
        /// (for example, Composite Curve, Reference Geometry, and So On).
        /// </summary>
        /// <returns>
        /// Rerference option object.
        /// </returns>
        public ExternalReferenceOption GetExternalReferenceOptionObject()
        {
            try
            {
                myLogger.Start();

                if (this.myApp == null)
                {
                    // Thrown only to be caught below, so a missing application surfaces as a
                    // logged error and a null return.
                    throw new NullReferenceException("Application");
                }

                SwDMExternalReferenceOption2 swDmExtReferenceOption = this.myApp.GetExternalReferenceOptionObject2();

                var result = new ExternalReferenceOption
                             {
                                 SwDMExternalReferenceOption = swDmExtReferenceOption
                             };
                return result;
            }
            catch (Exception exception)
            {
                myLogger.Error(exception);
                // Callers receive null instead of an exception on any failure.
                return null;
            }
            finally
            {
                myLogger.End();
            }
        }

        /// <summary>
        /// Gets a structure that holds the search options that the SOLIDWORKS Document Manager API uses to find missing
        /// Parts/Assemblies/Drawings.
        /// </summary>
        /// <returns>
        /// Search option object.
        /// </returns>
        public SearchOption GetSearchOption()
        {
            try
            {
                myLogger.Start();

                if (this.myApp != null)
                {
                    // The same wrapper is reused across calls and its inner option replaced each
                    // time.
                    if (this.myWrappedSearchOption == null)
                    {
                        this.myWrappedSearchOption = new SearchOption();
                    }

                    this.myWrappedSearchOption.SWDMSearchOption = this.myApp.GetSearchOptionObject();
                    if (this.myWrappedSearchOption.SWDMSearchOption == null)
                    {
                        // Dropping the wrapper here means a later call builds a fresh one.
                        this.myWrappedSearchOption = null;
                    }
                }
            }
            catch (Exception exception)
            {
                // After an exception the previously cached wrapper, possibly stale, is still
                // returned.
                myLogger.Error(exception);
            }
            finally
            {
                myLogger.End("GetSearchOptionObject=[" + (this.myWrappedSearchOption == null ? "Nothing" : "SwDMSearchOption") + "]");
            }

            return this.myWrappedSearchOption;
        }
    }
}
