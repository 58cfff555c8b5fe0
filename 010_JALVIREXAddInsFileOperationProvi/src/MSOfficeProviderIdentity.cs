/*
 * Supplies a fixed description of one provider to the add-in host: an id, a display name, a
 * version, an icon and empty property lists. Every getter returns a literal, a resource or a fresh
 * value, and no state is kept, so members can be read in any order and any number of times.
 */
using System;
using System.Collections.Generic;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts;

namespace JALVIREX.AddIns.FileOperationProviders.MSOffice
{
    internal sealed class MSOfficeProviderIdentity : IProviderIdentity
    {
        public string ProviderIdString
        {
            get
            {
                return "{E8C8CD53-69A5-4D51-AB48-9C279120D44B}";
            }
        }

        public Guid ProviderId
        {
            // Parses the string form on every read, so ProviderId and ProviderIdString always name
            // the same id.
            get { return new Guid(this.ProviderIdString); }
        }

        public string DisplayName
        {
            get { return "Autodesk® JALVIREX plugin for Microsoft® Office"; }
        }

        public string Version
        {
            get { return "1.0.0.0"; }
        }

        public string ReleaseInfo
        {
            get { return String.Empty; }
        }

        public string CopyrightInfo
        {
            get { return String.Empty; }
        }

        public string LicenseInfoSource
        {
            get { return String.Empty; }
        }

        public string Credits
        {
            get { return String.Empty; }
        }

        public byte[] Icon
        {
            get { return Resource.file; }
        }

        public byte[] BrandLogo
        {
            // Unlike the empty text fields above, no logo is given as null rather than an empty
            // array.
            get { return null; }
        }

        public IEnumerable<IProviderProperty> Properties
        {
            // Each read builds a new empty array, so callers never share one list instance.
            get { return new IProviderProperty[] {}; }
        }

        public IEnumerable<IProviderProperty> FilePropertyProperties
        {
            get { return new IProviderProperty[] {}; }
        }

        public IEnumerable<IProviderProperty> FileReferenceProperties
        {
            get { return new IProviderProperty[] {}; }
        }
    }
}
