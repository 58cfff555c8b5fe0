using Melvitia.AddIns.Host.Maf.Exceptions;
using Melvitia.AddIns.Host.Maf.Properties;
using System;
using System.AddIn.Hosting;
using System.Collections.Generic;
using System.Globalization;

namespace Melvitia.AddIns.Host.Maf.DataSourceHost
{
    /// <summary>
    /// Reads the connector's UniqueId from the AddIn segment of the token's qualification data and
    /// checks it against the allowed ids.
    /// </summary>
    public class QualificationDataReader
    {
        public Guid UniqueId { get; }

        public QualificationDataReader(AddInToken token)
            : this(token, validIds: null)
        {
        }

        /// <summary>
        /// A null validIds skips the membership check. A UniqueId that is not a valid Guid string
        /// makes the Guid constructor throw a FormatException, not an AddInLoadException.
        /// </summary>
        public QualificationDataReader(AddInToken token, ICollection<Guid> validIds)
        {
            if (token.QualificationData.TryGetValue(AddInSegmentType.AddIn, out var addIn))
            {
                if (addIn.TryGetValue("UniqueId", out var uniqueId))
                {
                    UniqueId = new Guid(uniqueId);
                    if (validIds != null && !validIds.Contains(UniqueId))
                    {
                        // The expected data source connector is not found. This can happen
                        // when a user upgrades their product, but does not have
                        // a new connector installed. This needs to be reported to the user.
                        throw new AddInLoadException(token,
                            string.Format(CultureInfo.InvariantCulture, Resources.InvalidUniqueIdError,
                                UniqueId, token.Name, token.AssemblyName, token.Description));
                    }
                }
                else
                {
                    // Missing UniqueId, this may be an old third-party connector or a
                    // connector that wasn't produced by our column discovery code.
                    // This error should be captured at automation time.
                    throw new AddInLoadException(token,
                        string.Format(CultureInfo.InvariantCulture, Resources.MissingUniqueIdError,
                            token.AssemblyName, token.Name, token.Description));
                }
            }
            else
            {
                // Missing AddIn section, this may be an old third-party connector.
                // This error should be captured at automation time.
                throw new AddInLoadException(token,
                    string.Format(CultureInfo.InvariantCulture, Resources.MissingQualificationDataError,
                        token.AssemblyName, token.Name, token.Description));
            }
        }
    }
}
