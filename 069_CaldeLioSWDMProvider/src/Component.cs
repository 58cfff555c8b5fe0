using System;
using System.Reflection;
using CaldeLio.SWDMProvider.Enums;
using CaldeLio.SWDMProvider.Helpers;
using SolidWorks.Interop.swdocumentmgr;

namespace CaldeLio.SWDMProvider
{
    /// <summary>
    /// The class by component of SOLIDWORKS
    /// </summary>
    public class Component
    {
        /// <summary>
        /// The logger object.
        /// </summary>
        private static Logger myLogger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The internal object of this component.
        /// </summary>
        private SwDMComponent7 myComp;

        /// <summary>
        ///  Checks whether the component is suppressed.
        /// </summary>
        public bool IsSuppressed
        {
            // These getters do not check myComp, so reading them before the internal component is
            // set throws NullReferenceException.
            get
            {
                return this.myComp.IsSuppressed();
            }
        }

        /// <summary>
        ///  Gets the component document type.
        /// </summary>
        public DocumentType DocumentType
        {
            get
            {
                return EnumToConverter<DocumentType>.Convert(this.myComp.DocumentType);
            }
        }

        /// <summary>
        ///  Gets the component name, not including extension of file name.
        /// </summary>
        public string Name
        {
            get
            {
                return this.myComp.Name;
            }
        }

        /// <summary>
        ///  Gets the name of component (file name and unique number for component name in the cache).
        /// </summary>
        public string NameWithIndex
        {
            get
            {
                return this.myComp.Name2;
            }
        }

        /// <summary>
        /// Gets path to file of component.
        /// </summary>
        public string PathName
        {
            get
            {
                return this.myComp.PathName;
            }
        }

        /// <summary>
        ///  Gets the component configuration name.
        /// </summary>
        public string ConfigurationName
        {
            get
            {
                return this.myComp.ConfigurationName;
            }
        }

        /// <summary>
        /// Gets or sets a virtual attribute for component.
        /// </summary>
        public bool IsVirtual
        {
            get
            {
                return this.myComp.IsVirtual;
            }

            set
            {
                // Only the setter guards against a missing internal component.
                if (this.myComp == null)
                {
                    throw new NullReferenceException("Component.myComp == null ");
                }
                this.myComp.IsVirtual = value;
            }
        }

        /// <summary>
        /// Gets exclude from bom option.
        /// </summary>
        public ExcludeFromBOMResult ExcludeFromBOM
        {
            get
            {
                return (ExcludeFromBOMResult)this.myComp.ExcludeFromBOM;
            }
        }

        /// <summary>
        /// Gets or sets a internal object.
        /// </summary>
        internal SwDMComponent7 SwDMComponent
        {
            get
            {
                return this.myComp;
            }

            set
            {
                this.myComp = value;
            }
        }

       /// <summary>
       /// Gets document of component
       /// </summary>
       /// <param name="allowReadOnly">
       /// A parm containing true to open the document as read-only, or false to open
       /// it with read/write privileges.
       /// </param>
       /// <param name="pSrcOption">
       /// A parm containing a search option
       /// </param>
       /// <param name="result">
       /// The result.
       /// </param>
       /// <returns>
       /// The document object <see cref="Document"/>.
       /// </returns>
        public Document GetDocument(bool allowReadOnly, ref SearchOption pSrcOption, ref DocumentOpenError result)
        {
            Document wrappedDoc = null;

            try
            {
                myLogger.Start("allowReadOnly=" + allowReadOnly);

                if (this.myComp == null)
                {
                    return wrappedDoc;
                }

                SwDmDocumentOpenError opnResult;
                // pSrcOption is dereferenced without a check, so passing null throws and is
                // logged, returning null.
                ISwDMDocument doc = this.myComp.GetDocument2(allowReadOnly, pSrcOption.SWDMSearchOption, out opnResult);
                // The open error is reported through result even when no document comes back.
                result = EnumToConverter<DocumentOpenError>.Convert(opnResult);

                if (doc == null)
                {
                    return wrappedDoc;
                }

                wrappedDoc = new Document(doc)
                             {
                                 Application = DocumentManager.Instance,
                                 DocumentType = EnumToConverter<DocumentType>.Convert(this.myComp.DocumentType)
                             };

                // Documents reporting a version below 4100 are rejected; the exception is caught
                // below, the document closed, and null returned.
                if (wrappedDoc.GetVersion() < 4100)
                {
                    throw new MissingMethodException("Actual version of document is " + wrappedDoc.GetVersion());
                }
            }
            catch (MissingMethodException mex)
            {
                // Closing before returning releases the document opened above; null is returned
                // instead of the closed document.
                if (wrappedDoc != null)
                {
                    wrappedDoc.Close();
                    wrappedDoc = null;
                }

                myLogger.Error(mex);
            }
            catch (Exception exception)
            {
                myLogger.Error(exception);
            }
            finally
            {
                // result is ref, so the logged value is the caller's original one if the open call
                // never ran.
                myLogger.End("result=" + result);
            }

            return wrappedDoc;
        }

        /// <summary>
        /// Replaces this component with a new file
        /// </summary>
        /// <param name="fileName">
        /// A parm containing the full path and file name
        /// of replacing component
        /// </param>
        /// <param name="configurationName">
        /// A parm containing the configuration to use in the document
        /// </param>
        /// <param name="reattachMates">
        /// A parm containing true to attempt to reattach the mates of the
        /// original component
        /// </param>
        /// <returns>
        /// The function returns true if the component is replaced successfully,
        /// or false if unsuccessful
        /// </returns>
        public bool Replace(string fileName, string configurationName, bool reattachMates)
        {
            bool result = false;

            try
            {
                // The logged fields have no separators, e.g.
                // fileName="a.sldprt"ConfigurationName="Default"ReattachMates=True.
                myLogger.Start("fileName=\"" + fileName + "\"" + "ConfigurationName=\"" + configurationName + "\"" + "ReattachMates=" + reattachMates);

                if (this.myComp != null)
                {
                    // False is returned both for a failed replace and when no internal component
                    // is held.
                    result = this.myComp.Replace(fileName, configurationName, reattachMates);
                }
            }
            catch (Exception exception)
            {
                myLogger.Error(exception);
            }
            finally
            {
                myLogger.End("Replace=" + result);
            }

            return result;
        }
    }
}
