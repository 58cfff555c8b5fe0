/*
 * Creates a fresh DataIngestionModel for each set of source paths, with the three factories bound
 * once in a closure. The factories are null-checked here, when the creator is built, so a missing
 * dependency fails early rather than on the first model. Each CreateDataIngestionModel call
 * expands its sources immediately, because the model does that work in its constructor.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Autodesk.Common.IO;
using Autodesk.Extensions;
using Melvitia.Applications.Tray.Dialogs.UploadWizard;
using Melvitia.Common.Contracts.Interfaces;

namespace Melvitia.Applications.Tray.Dialogs.DataIngestion
{
    internal sealed class DataIngestionModelCreator : IDataIngestionModelCreator
    {
        private readonly Func<IEnumerable<FileSystemPath>, CancellationToken, IDataIngestionModel> _creatorFunc;

        public DataIngestionModelCreator(IDataSetGathererFactory dataSetGathererFactory, IDriveDataSetAdderFactory driveDataSetAdderFactory, IRelatedDataFolderLocatorFactory relatedDataFolderLocatorFactory)
        {
            Check.IsNotNull(dataSetGathererFactory, nameof(dataSetGathererFactory));
            Check.IsNotNull(driveDataSetAdderFactory, nameof(driveDataSetAdderFactory));
            Check.IsNotNull(relatedDataFolderLocatorFactory, nameof(relatedDataFolderLocatorFactory));

            _creatorFunc = (sourcePaths, cancellationToken) =>
                new DataIngestionModel(dataSetGathererFactory, driveDataSetAdderFactory, relatedDataFolderLocatorFactory,
                    sourcePaths, cancellationToken);
        }

        public IDataIngestionModel CreateDataIngestionModel(IEnumerable<FileSystemPath> sourcePaths, CancellationToken cancellationToken) =>
            _creatorFunc(sourcePaths, cancellationToken);
    }
}
