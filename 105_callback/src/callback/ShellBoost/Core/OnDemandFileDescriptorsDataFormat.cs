/*
 * Serves the file group descriptor format on demand and, once added to a data object, also
 * registers a companion FileContents format that hands out one stream per descriptor index.
 * GetMedium builds the descriptor bytes from GetDescriptors and keeps the final descriptor list
 * returned by that build. FileContents requests resolve to a per-index format that reads this
 * stored list. A FileContents request therefore yields null until the descriptor format has been
 * built at least once.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;
using callback.ShellBoost.Core.Utilities;

namespace callback.ShellBoost.Core
{
    /// <summary>
    /// This class provides an on-demand handling of <c>CFSTR_FILEDESCRIPTORW</c> and related data format.
    /// </summary>
    public class OnDemandFileDescriptorsDataFormat : OnDemandDataFormat
    {
        /// <summary>
        /// Written only when GetMedium builds descriptor bytes; stream index N refers to entry N of
        /// the most recent build.
        /// </summary>
        private IReadOnlyList<FileStreamDescriptor> _finalDescriptors;

        public OnDemandFileDescriptorsDataFormat(bool addDataObjectItems)
            : base("FileGroupDescriptorW", TYMED.TYMED_HGLOBAL)
        {
            AddDataObjectItems = addDataObjectItems;
        }

        /// <summary>
        /// Gets whether to add paths of <see cref="OnDemandDataObject.Items"/> to the final list returned by <see cref="GetDescriptors(OnDemandDataObject)"/>.
        /// </summary>
        public bool AddDataObjectItems { get; }

        protected internal override void OnAdded(OnDemandDataObject dataObject)
        {
            base.OnAdded(dataObject);

            // Because AddFormat first removes formats with the same identifier, adding this format
            // again replaces the earlier FileContents companion.
            dataObject.AddFormat(new CFSTR_FILECONTENTSEntryFormat(this));
        }

        public override OnDemandDataMedium GetMedium(OnDemandDataObject dataObject)
        {
            // A medium from the base class takes precedence; descriptors are built, and
            // _finalDescriptors replaced, only when it returns null.
            var medium = base.GetMedium(dataObject);
            if (medium != null) return medium;

            var descriptors = GetDescriptors(dataObject);
            if (descriptors != null)
            {
                var data = ShellDataObjectFormat.BuildCFSTR_FILEDESCRIPTORWAsByteArray(descriptors, out _finalDescriptors);
                // An empty build returns null, so no data is reported for this format.
                if (data != null && data.Length > 0) return new OnDemandDataMedium(data);
            }

            return null;
        }

        /// <summary>
        /// Gets a list of descriptors for the on-demand data object at the moment.
        /// </summary>
        /// <param name="dataObject">The data object.</param>
        public virtual IEnumerable<FileStreamDescriptor> GetDescriptors(OnDemandDataObject dataObject)
        {
            if (dataObject == null) throw new System.ArgumentNullException(nameof(dataObject));

            if (AddDataObjectItems && dataObject.Items != null)
            {
                // Null items are skipped, and the projection runs lazily when the caller
                // enumerates it.
                return dataObject.Items.Where(i => i != null)
                    .Select(i => FileStreamDescriptor.FromIdList(i, null));
            }
            else
            {
                return Enumerable.Empty<FileStreamDescriptor>();
            }
        }

        private class CFSTR_FILECONTENTSEntryFormat : OnDemandDataFormat
        {
            private readonly OnDemandFileDescriptorsDataFormat _coupledFormat;

            public CFSTR_FILECONTENTSEntryFormat(OnDemandFileDescriptorsDataFormat coupledFormat)
                : base("FileContents", TYMED.TYMED_ISTREAM)
            {
                _coupledFormat = coupledFormat;
            }

            protected internal override OnDemandDataFormat GetMatchingFormat(OnDemandDataFormat format)
            {
                // Any FileContents request matches, whatever its index. Because the data object
                // tries GetMatchingFormat first, this per-index format is the one whose GetMedium
                // is called. For example, a request with index 2 serves the stream of descriptor
                // 2.
                if (format.Format == Format) return new CFSTR_FILECONTENTSIndexFormat(_coupledFormat, format.Index);

                return base.GetMatchingFormat(format);
            }
        }

        private class CFSTR_FILECONTENTSIndexFormat : OnDemandDataFormat
        {
            private readonly OnDemandFileDescriptorsDataFormat _coupledFormat;

            private readonly int _index = 0;

            public CFSTR_FILECONTENTSIndexFormat(OnDemandFileDescriptorsDataFormat coupledFormat, int index)
                : base("FileContents", TYMED.TYMED_ISTREAM)
            {
                _coupledFormat = coupledFormat;
                _index = index;
            }

            public override OnDemandDataMedium GetMedium(OnDemandDataObject dataObject)
            {
                var descriptors = _coupledFormat._finalDescriptors;

                // With three built descriptors, only indices 0 to 2 return a stream; index 3
                // returns null.
                if (descriptors == null || _index < 0 || _index >= descriptors.Count) return null;

                var stream = descriptors[_index].GetStream(true);

                return new OnDemandDataMedium(stream, true);
            }
        }
    }
}
