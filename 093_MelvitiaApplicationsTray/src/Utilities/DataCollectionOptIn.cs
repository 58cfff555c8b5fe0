/*
 * Decides whether data may be collected by returning the IMC3 instance's IsActive value, which is
 * read on every call rather than cached.
 */
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Applications.Tray.Utilities
{
    class DataCollectionOptIn : IDataCollectionOptIn
    {
        private readonly IMC3 _mc3;

        public DataCollectionOptIn(IMC3 mc3)
        {
            Autodesk.Extensions.Check.IsNotNull(mc3, nameof(mc3));
            _mc3 = mc3;
        }

        public bool CanCollectData()
        {
            return _mc3.IsActive;
        }
    }
}
