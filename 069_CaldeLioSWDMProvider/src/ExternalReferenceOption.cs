using System;
using SolidWorks.Interop.swdocumentmgr;
using CaldeLio.SWDMProvider.Enums;

namespace CaldeLio.SWDMProvider
{
    /// <summary>
    /// The main class of ExternalReferenceOption 
    /// </summary>
    public class ExternalReferenceOption
    {
        /// <summary>
        ///  Gets or sets an internal reference of ExternalReferenceOption option object.
        /// </summary>
        internal SwDMExternalReferenceOption2 SwDMExternalReferenceOption { get; set; }

        private SearchOption mySearchOption;
        /// <summary>
        ///  Gets or sets a search option.
        /// </summary>
        public SearchOption SearchOption
        {
            get
            {
                // Wrapper is built lazily and cached, so repeated reads return the same instance
                // until the setter replaces it.
                if (mySearchOption == null && SwDMExternalReferenceOption.SearchOption != null)
                {
                    mySearchOption = new SearchOption();
                    mySearchOption.SWDMSearchOption = SwDMExternalReferenceOption.SearchOption;
                }

                return mySearchOption;
            }
            set
            {
                // Reference equality check; assigning the cached wrapper again skips writing it
                // back to the underlying option.
                if (value != null && value == mySearchOption) return;
                if (value == null)
                {
                    mySearchOption = null;
                    // Clearing here also clears the underlying option, keeping wrapper and native
                    // object in step.
                    SwDMExternalReferenceOption.SearchOption = null;
                }
                else
                {
                    mySearchOption = value;
                    SwDMExternalReferenceOption.SearchOption = mySearchOption.SWDMSearchOption;
                }
            }
        }

        /// <summary>
        ///  Indicates whether suppress document when opening.
        /// </summary>
        public bool NeedSuppress
        {
            get
            {
                CheckAccess();
                return SwDMExternalReferenceOption.NeedSuppress;
            }
            set
            {
                CheckAccess();
                SwDMExternalReferenceOption.NeedSuppress = value;
            }
        }
        /// <summary>
        ///  Gets or sets configuration.
        /// </summary>
        public string Configuration
        {
            get
            {
                CheckAccess();
                return SwDMExternalReferenceOption.Configuration;
            }
            set
            {
                CheckAccess();
                SwDMExternalReferenceOption.Configuration = value;
            }
        }
        /// <summary>
        /// Gets referenced documents.
        /// </summary>
        public string[] ExternalReferences
        {
            get
            {
                CheckAccess();
                // The "as" cast yields null rather than throwing when the API returns no array or
                // another element type.
                return SwDMExternalReferenceOption.ExternalReferences as string[];
            }
        }
        /// <summary>
        /// Gets referenced configuration.
        /// </summary>
        public string[] ReferencedConfigurations
        {
            get
            {
                CheckAccess();
                return SwDMExternalReferenceOption.ReferencedConfigurations as string[];
            }
        }
        /// <summary>
        /// Gets Status of reference.
        /// </summary>
        public CaldeLio.SWDMProvider.Enums.ReferenceStatus BrokenStatus
        {
            get
            {
                CheckAccess();
                // Relies on the local ReferenceStatus enum sharing numeric values with the API's
                // status enum.
                return (CaldeLio.SWDMProvider.Enums.ReferenceStatus)(int)SwDMExternalReferenceOption.BrokenStatus;
            }
        }

        /// <summary>
        /// Gets the reference ids.
        /// </summary>
        public int[] IDs
        {
            get
            {
                CheckAccess();
                return SwDMExternalReferenceOption.IDs as int[];
            }
        }

       /// <summary>
       /// Gets referenced features and their types.
       /// </summary>
       /// <param name="featureNames">
        /// The features.
        /// </param>
        /// <param name="featureTypes">
        /// The feature types.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public bool ReferencedFeatures(out string[] featureNames, out string[] featureTypes)
        {
            // Same guard as CheckAccess, so calling before the internal option is set throws
            // instead of failing inside the interop call.
            if (SwDMExternalReferenceOption == null)
            {
                throw new NullReferenceException("SwDMExternalReferenceOption");
            }

            object f;
            object t;

            var result = SwDMExternalReferenceOption.ReferencedFeatures(out f, out t);

            // Direct casts throw InvalidCastException if the API returns a non-string array; a
            // null result passes through as null.
            featureNames = (string[])f;
            featureTypes = (string[])t;

            return result;
        }

        /// <summary>
        /// Check the SolidWorksДocumentManager API availability
        /// </summary>
        private void CheckAccess()
        {
            // Every property except SearchOption goes through this check; SearchOption
            // dereferences the internal option directly.
            if (SwDMExternalReferenceOption == null)
            {
                throw new NullReferenceException("SwDMExternalReferenceOption");
            }
        }
    }
}
