using Autodesk.Extensions;
using Autodesk.FileTransfer.Client.Contracts;
using Autodesk.FileTransfer.Client.OssService.Contracts;
using Autodesk.FileTransfer.Client.S3Service.Contracts;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace Autodesk.FileTransfer.Client
{
	/// <summary>
	/// Every registration uses TryAdd, so a service the caller registered first is kept and calling
	/// these methods twice adds no duplicates.
	/// </summary>
	public static class MainServiceCollectionExtensions
	{
		// Register internal dependencies
		internal static IServiceCollection AddFileTransferClientInternal(this IServiceCollection services)
		{
			// All internal services are singletons and are shared by every client resolved from
			// the same provider.
			services.TryAddSingleton<IOssServiceCreator, OssService.OssServiceCreator>();
			services.TryAddSingleton<IS3ServiceCreator, S3Service.S3ServiceCreator>();
			services.TryAddSingleton<ICommonUtils, CommonUtils>();
			services.TryAddSingleton<IFileTransferClientInternalFactory, FileTransferClientInternalFactory>();
			services.TryAddSingleton<ISignedUrlExpiryCalculator, SignedUrlExpiryCalculator>();
			return services;
		}

		/// <summary>
		/// Adds a file transfer client
		/// Use <see cref="IFileTransferClient" />
		/// </summary>
		/// <param name="services">this service collection</param>
		/// <returns>this service collection</returns>
		public static IServiceCollection AddFileTransferClient(
			this IServiceCollection services
			)
		{
			// The client is registered before the internal services, but resolution happens later,
			// so the order only matters for TryAdd against earlier registrations.
			services.TryAddSingleton<IFileTransferClient, FileTransferClient>();
			return services.AddFileTransferClientInternal();
		}

		/// <summary>
		/// Adds a file transfer client
		/// Use <see cref="IFileTransferClient" />
		/// </summary>
		/// <param name="services">this service collection</param>
		/// <param name="clientConfiguration">This are configurations for the new client</param>
		/// <returns>this service collection</returns>
		public static IServiceCollection AddFileTransferClient(
			this IServiceCollection services,
			IClientConfiguration clientConfiguration
		)
		{
			Check.IsNotNull(clientConfiguration, nameof(clientConfiguration));
			// The supplied configuration instance is used only if no IClientConfiguration was
			// registered before.
			services.TryAddSingleton<IClientConfiguration>(clientConfiguration);
			return services.AddFileTransferClient();
		}
	}
}
