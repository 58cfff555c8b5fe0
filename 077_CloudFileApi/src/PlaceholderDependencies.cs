using Autodesk.Extensions;
using CloudFileApi.Utilities;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Common.Windows;

namespace CloudFileApi
{
   /// <inheritdoc />
   internal sealed class PlaceholderDependencies : IPlaceholderDependencies
   {
      /// <inheritdoc />
      public ICloudFilterApi CloudFilterApi { get; }

      /// <inheritdoc />
      public IShellNotifyQueue ShellNotifyQueue { get; }

      /// <inheritdoc />
      public IFileSystemIgnoreTriggeredEvents FileSystem { get; }

      /// <inheritdoc />
      public IFileSystemUtils FileSystemUtils { get; }

      /// <inheritdoc />
      public IKernel32 Kernel32 { get; }

      /// <inheritdoc />
      public IPlaceholderBuilderFactory PlaceholderBuilderFactory { get; }

      /// <summary>
      ///    Initializes a new instance of the <see cref="PlaceholderDependencies" /> class.
      /// </summary>
      /// <param name="cloudFilterApi">
      ///    The CFApi to use for events.
      /// </param>
      /// <param name="shellNotifyQueue">
      ///    The shell notifications queue.
      /// </param>
      /// <param name="fileSystem">
      ///    A file system for file system activity.
      /// </param>
      /// <param name="fileSystemUtils">
      ///    Access integrity-check / preserved-state methods.
      /// </param>
      /// <param name="kernel32">
      ///    A Kernel32 object for net state.
      /// </param>
      /// <param name="placeholderBuilderFactory">
      ///    The factory to create a placeholder builder.
      /// </param>
      public PlaceholderDependencies(
         ICloudFilterApiIgnoreTriggeredEvents cloudFilterApi,
         IShellNotifyQueue shellNotifyQueue,
         IFileSystemIgnoreTriggeredEvents fileSystem,
         IFileSystemUtils fileSystemUtils,
         IKernel32 kernel32,
         IPlaceholderBuilderFactory placeholderBuilderFactory)
      {
         // Every dependency is checked here, so each property is non-null for the object's
         // lifetime.
         Check.IsNotNull(cloudFilterApi, nameof(cloudFilterApi));
         Check.IsNotNull(shellNotifyQueue, nameof(shellNotifyQueue));
         Check.IsNotNull(fileSystem, nameof(fileSystem));
         Check.IsNotNull(fileSystemUtils, nameof(fileSystemUtils));
         Check.IsNotNull(kernel32, nameof(kernel32));
         Check.IsNotNull(placeholderBuilderFactory, nameof(placeholderBuilderFactory));

         // The cloud filter API is accepted as the ignore-triggered-events variant but exposed as
         // the plain interface.
         CloudFilterApi = cloudFilterApi;
         ShellNotifyQueue = shellNotifyQueue;
         FileSystem = fileSystem;
         FileSystemUtils = fileSystemUtils;
         Kernel32 = kernel32;
         PlaceholderBuilderFactory = placeholderBuilderFactory;
      }
   }
}
