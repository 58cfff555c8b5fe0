using System;
using System.Reflection;
using SolidWorks.Interop.swdocumentmgr;

namespace CaldeLio.SWDMProvider
{
    /// <summary>
    /// The class of ConfigurationManager for SOLIDWORKS Document Manager configuration manager objects.
    /// </summary>
    public class ConfigurationManager
    {
        /// <summary>
        /// The logger object.
        /// </summary>
        private static Logger myLogger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The internal object of the application.
        /// </summary>
        private Application myApp;

        /// <summary>
        /// The document object.
        /// </summary>
        private Document myDoc;

        /// <summary>
        /// The internal object of the configuration manager
        /// </summary>
        private SwDMConfigurationMgr myMgr;

        /// <summary>
        /// Gets or sets application object
        /// </summary>
        public Application Application
        {
            get
            {
                return this.myApp;
            }

            set
            {
                this.myApp = value;
            }
        }

        /// <summary>
        /// Gets or sets document object
        /// </summary>
        public Document Document
        {
            get
            {
                return this.myDoc;
            }

            set
            {
                this.myDoc = value;
            }
        }

        /// <summary>
        /// Gets or sets internal object of ConfigurationManager
        /// </summary>
        internal SwDMConfigurationMgr SwDMConfigurationMgr
        {
            get
            {
                return this.myMgr;
            }

            set
            {
                this.myMgr = value;
            }
        }

        /// <summary>
        /// Gets a SOLIDWORKS Document Manager configuration object by name.
        /// </summary>
        /// <param name="configurationName">
        /// The configuarion name.
        /// </param>
        /// <returns>
        /// The configuration object.
        /// </returns>
        public Configuration GetConfigurationByName(string configurationName)
        {
            Configuration result = null;

            try
            {
                myLogger.Start();

                // The manager object is not checked; a null manager throws here and the error is
                // logged, leaving result null.
                if (this.myApp != null)
                {
                    Configuration config = new Configuration
                                           {
                                               Application = this.myApp,
                                               Document = this.myDoc,
                                               SwDMConfiguration =
                                                   this.myMgr.GetConfigurationByName(configurationName) as
                                                   SwDMConfiguration12
                                           };

                    // A configuration wrapper is never returned around a missing native object.
                    if (config.SwDMConfiguration == null)
                    {
                        config = null;
                    }

                    result = config;
                }
            }
            catch (Exception exception)
            {
                myLogger.Error(exception);
            }
            finally
            {
                myLogger.End("ConfigurationByName=[" + (result == null ? "Nothing" : "SwDMConfiguration") + "]");
            }

            return result;
        }

        /// <summary>
        /// Gets all configuration names in the document manager section.
        /// </summary>
        /// <returns>
        /// Array of configurations
        /// </returns>
        public string[] GetConfigurationNames()
        {
            string[] result = null;
            int countFrom = 0;
            int countTo = 0;

            try
            {
                myLogger.Start();
                if (this.myMgr != null)
                {
                    // A non-string array from the API causes an InvalidCastException, which is
                    // logged and leaves result null.
                    result = (string[])this.myMgr.GetConfigurationNames();
                }

                // For a string array both bounds are normally zero-based, e.g. three names log
                // "Array(0 To 2)".
                if (result != null && result.GetType().IsArray)
                {
                    countFrom = result.GetLowerBound(0);
                    countTo = result.GetUpperBound(0);
                }
            }
            catch (Exception exception)
            {
                myLogger.Error(exception);
            }
            finally
            {
                if (result != null)
                {
                    // The "Variant/Array" format mirrors COM variant notation; the TypeName branch
                    // is taken only if result is not an array.
                    myLogger.End("ConfigurationNames=[Variant/" + (result.GetType().IsArray
                                                                       ? "Array(" + countFrom + " To " + countTo + ")"
                                                                       : Microsoft.VisualBasic.Information.TypeName(result)) + "]");
                }
                else
                {
                    myLogger.End();
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the name of the configuration in the document manager that is active in SOLIDWORKS.
        /// </summary>
        /// <returns>
        /// Configuration name.
        /// </returns>
        public string GetActiveConfigurationName()
        {
            // Callers get an empty string, not null, when no manager is held or the call fails.
            string result = "";
            try
            {
                myLogger.Start();
                if (this.myMgr != null)
                {
                    // A non-string value from the API throws here and the empty default is kept.
                    result = this.myMgr.GetActiveConfigurationName();
                }
            }
            catch (Exception exception)
            {
                myLogger.Error(exception);
            }
            finally
            {
                myLogger.End("ActiveConfigurationName=\"" + result + "\"");
            }

            return result;
        }
    }
}
