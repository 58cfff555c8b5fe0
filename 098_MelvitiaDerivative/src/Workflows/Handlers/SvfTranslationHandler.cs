/*
 * Handles SVF translation requests. It resolves the region for the model's URN, reads the
 * manifest, picks the downloadable resources whose roles match the SVF target roles, and writes
 * each one into the output directory. Control runs from ExecuteAsync, through the exception
 * handler, to ExecuteImplAsync and then the download loop. For consumable resource types, the loop
 * also extracts a zip package beside the files. Each per-resource call runs under its own timeout
 * linked to the caller's token, and the one properties dictionary carrying the region goes with
 * every client call. If any resource fails, files created since a pre-download snapshot are
 * deleted and the result is Failed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.Common.Logging;
using Autodesk.Derivatives.Client;
using Autodesk.Derivatives.Client.Entities;
using Autodesk.Http.DevPortal;
using Autodesk.Http.Fluent;
using Melvitia.Derivative.Constants;
using Melvitia.Derivative.Services;
using Melvitia.Derivative.Workflows.Interfaces;
using Melvitia.Derivative.Workflows.Models;
using Melvitia.FileSystem.Common.Contracts.Currency;

namespace Melvitia.Derivative.Workflows.Handlers
{
	public sealed partial class SvfTranslationHandler : ITranslationWorkflowHandler
	{
		private IDerivativesClient _client;
		private IDerivativeRegionService _regionService;
		private IDerivativeUtilityService _utilityService;
		private IDerivativeExceptionHandler _exceptionHandler;
		private ILogger _logger;
		public string SupportedTranslationType => "SVF";

		public SvfTranslationHandler(IDerivativesClient client, IDerivativeRegionService derivativeRegionService, IDerivativeUtilityService derivativeUtilityService, IDerivativeExceptionHandler exceptionHandler, ILogger logger)
		{
			_client = client;
			_regionService = derivativeRegionService;
			_utilityService = derivativeUtilityService;
			_exceptionHandler = exceptionHandler;
			_logger = logger;
		}

		/// <summary>
		/// A request whose type is not "SVF" (compared ignoring case, so "svf" is accepted) or that
		/// has no URN returns Ignored without any service call.
		/// </summary>
		public async Task<WorkflowResult> ExecuteAsync(TranslationRequest request, CancellationToken cancellationToken)
		{
			if (!string.Equals(request.TranslationType, "SVF", StringComparison.InvariantCultureIgnoreCase))
			{
				return WorkflowResult.FromSvfResult(TranslateItemResult.Ignored, request.OutputPath);
			}
			if (string.IsNullOrEmpty(request.Urn))
			{
				return WorkflowResult.FromSvfResult(TranslateItemResult.Ignored, request.OutputPath);
			}
			// This payload and a Failed result are handed to the exception handler together with
			// the work; the Failed result is the fallback when ExecuteImplAsync throws.
			var catchPayload = new { Urn = request.Urn, request.TranslationType, OutputPath = request.OutputPath, AcmNamespace = request.AcmNamespace };
			return await _exceptionHandler.ExecuteAsync(() => ExecuteImplAsync(request, cancellationToken), WorkflowResult.FromSvfResult(TranslateItemResult.Failed, request.OutputPath), "SVF translation", catchPayload).ConfigureAwait(continueOnCapturedContext: false);
		}

		private async Task<WorkflowResult> ExecuteImplAsync(TranslationRequest request, CancellationToken cancellationToken)
		{
			// The region is resolved first, and the case-insensitive properties dictionary holding
			// it is passed to the manifest call and to every later download call.
			string availableRegionAsync = await _regionService.GetAvailableRegionAsync(request.Urn, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
			Dictionary<string, object> properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
			{
				{
					DerivativeConstants.RegionParameterName,
					availableRegionAsync
				}
			};
			GetManifestRequest getManifestRequest = new GetManifestRequest
			{
				Urn = request.Urn
			};
			JsonResponse<DesignTreeNode> jsonResponse = await _client.GetManifest(getManifestRequest, properties, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
			// A missing response or body, or any manifest status other than "success" (for example
			// null or an in-progress value), fails before anything is downloaded.
			if (jsonResponse?.Body == null)
			{
				return WorkflowResult.FromSvfResult(TranslateItemResult.Failed, request.OutputPath);
			}
			if (jsonResponse.Body.Status?.Equals("success", StringComparison.OrdinalIgnoreCase) != true)
			{
				return WorkflowResult.FromSvfResult(TranslateItemResult.Failed, request.OutputPath);
			}
			// Materialized once, because the list is logged, counted, tested for emptiness and
			// then iterated by the download loop.
			List<DesignTreeResourceNode> svfResources = FindResourcesRecursively(jsonResponse.Body, DerivativeConstants.SvfTargetRoles).ToList();
			var value = svfResources.Select((DesignTreeResourceNode r) => r.Role + ":" + r.Urn);
			_logger.Log(LogType.Debug, null, null, null, "SVF manifest status={0} resourceCount={1} resources=[{2}]", jsonResponse.Body.Status, svfResources.Count, string.Join(", ", value));
			if (!svfResources.Any())
			{
				return WorkflowResult.FromSvfResult(TranslateItemResult.Failed, request.OutputPath);
			}
			// The snapshot must come before any download, so that cleanup deletes only new files;
			// a file that already existed and is overwritten by a download stays in place with its
			// new content.
			HashSet<string> preExistingFiles = SnapshotExistingFiles(request.OutputPath);
			if (!await DownloadResourcesToDestinationAsync(request.Urn, svfResources, request.OutputPath, properties, cancellationToken).ConfigureAwait(continueOnCapturedContext: false))
			{
				RemovePartialOutput(request.OutputPath, preExistingFiles);
				return WorkflowResult.FromSvfResult(TranslateItemResult.Failed, request.OutputPath);
			}
			return WorkflowResult.FromSvfResult(TranslateItemResult.Completed, request.OutputPath);
		}

		/// <summary>
		/// A node is kept only if it is a resource node, has a non-empty role matching a target
		/// role (ignoring case), has a null or "success" status, and is judged downloadable.
		/// Children are searched whether or not their parent matched, so results come in pre-order
		/// with each parent before its descendants.
		/// </summary>
		private IEnumerable<DesignTreeResourceNode> FindResourcesRecursively(DesignTreeNode node, string[] targetRoles)
		{
			IEnumerable<DesignTreeResourceNode> first;
			if (!(node is DesignTreeResourceNode item) || string.IsNullOrEmpty(node.Role) || !targetRoles.Any((string role) => node.Role.Equals(role, StringComparison.OrdinalIgnoreCase)) || (node.Status != null && !node.Status.Equals("success", StringComparison.OrdinalIgnoreCase)) || !_utilityService.IsDownloadableResource(item))
			{
				first = Array.Empty<DesignTreeResourceNode>();
			}
			else
			{
				first = new DesignTreeResourceNode[1] { item };
			}
			IEnumerable<DesignTreeResourceNode> second = node.Children.SelectMany((DesignTreeNode child) => FindResourcesRecursively(child, targetRoles));
			return first.Concat(second).ToList();
		}

		private Task<bool> DownloadResourcesToDestinationAsync(string urn, IEnumerable<DesignTreeResourceNode> resources, string outputPath, IDictionary<string, object> properties, CancellationToken cancellationToken)
		{
			if (string.IsNullOrEmpty(outputPath))
			{
				// This check runs before any directory work; the exception leaves ExecuteImplAsync
				// and reaches the exception handler wrapped around it in ExecuteAsync.
				throw new ArgumentException("Output path cannot be null or empty", "outputPath");
			}
			return DownloadResourcesToDestinationImplAsync(urn, resources, outputPath, properties, cancellationToken);
		}

		private async Task<bool> DownloadResourcesToDestinationImplAsync(string urn, IEnumerable<DesignTreeResourceNode> resources, string outputPath, IDictionary<string, object> properties, CancellationToken cancellationToken)
		{
			if (!Directory.Exists(outputPath))
			{
				// CreateDirectory also creates any missing parent directories.
				Directory.CreateDirectory(outputPath);
			}
			bool allLanded = true;
			foreach (DesignTreeResourceNode resource in resources)
			{
				// Each resource's file name comes from the output directory and the resource URN,
				// so every resource gets its own file.
				string resourcePath = _utilityService.GenerateResourcePath(outputPath, resource.Urn);
				// The loop stops at the first failure, so later resources are never attempted and
				// the caller removes what was written so far.
				if (!await DownloadSingleResourceAsync(urn, resource.Urn, resourcePath, properties, cancellationToken).ConfigureAwait(continueOnCapturedContext: false))
				{
					allLanded = false;
					break;
				}
				// Consumable types also fetch the packaged zip, which is extracted into the output
				// directory itself rather than next to the resource's file path.
				if (_utilityService.IsConsumableResourceType(resource))
				{
					if (!await DownloadResourceAsPackageAsync(urn, resource.Urn, outputPath, properties, cancellationToken).ConfigureAwait(continueOnCapturedContext: false))
					{
						allLanded = false;
						break;
					}
				}
			}
			return allLanded;
		}

		private static HashSet<string> SnapshotExistingFiles(string outputPath)
		{
			// Holds full paths from a recursive listing, compared ignoring case; a missing or
			// empty output path gives an empty set.
			HashSet<string> existingFiles = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			if (!string.IsNullOrEmpty(outputPath) && Directory.Exists(outputPath))
			{
				foreach (string item in Directory.EnumerateFiles(outputPath, "*", SearchOption.AllDirectories))
				{
					existingFiles.Add(item);
				}
			}
			return existingFiles;
		}

		private void RemovePartialOutput(string outputPath, HashSet<string> preExistingFiles)
		{
			if (string.IsNullOrEmpty(outputPath) || !Directory.Exists(outputPath))
			{
				return;
			}
			// Only files are removed; directories created during the download are left in place.
			string[] files = Directory.GetFiles(outputPath, "*", SearchOption.AllDirectories);
			foreach (string file in files)
			{
				if (preExistingFiles.Contains(file))
				{
					continue;
				}
				try
				{
					File.Delete(file);
				}
				catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
				{
					_logger.Log(LogType.Warning, null, null, ex, "Failed to remove partial SVF output file {0} after a dropped resource", file);
				}
			}
		}

		private async Task<bool> DownloadSingleResourceAsync(string urn, string resourceUrn, string outputPath, IDictionary<string, object> properties, CancellationToken cancellationToken)
		{
			bool? available = await IsResourceAvailableAsync(urn, resourceUrn, properties, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
			_logger.Log(LogType.Debug, null, null, null, "SVF HEAD check available={0} resource={1}", available?.ToString() ?? "unknown", resourceUrn);
			// Only an explicit false skips the download; a null result is logged as "unknown" and
			// the download goes ahead as if available.
			if (available == false)
			{
				_logger.Log(LogType.Warning, null, null, null, "SVF download skipped — derivative not immediately available (HEAD 202 or timeout) for resource {0}", resourceUrn);
				return false;
			}
			// The content download runs under the single-resource timeout and reports false on a
			// timeout or a caught exception.
			return await ExecuteWithResourceTimeoutAsync((CancellationToken cts) => DownloadSingleResourceImplAsync(resourceUrn, outputPath, properties, cts), "SVF download single resource", urn, resourceUrn, outputPath, DerivativeConstants.SingleResourceDownloadTimeout, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
		}

		private async Task<bool> DownloadSingleResourceImplAsync(string resourceUrn, string outputPath, IDictionary<string, object> properties, CancellationToken cancellationToken)
		{
			GetDerivativeContentRequest request = new GetDerivativeContentRequest
			{
				AcmSession = new AcmSession
				{
					CheckGroups = true
				},
				Urn = Uri.EscapeDataString(resourceUrn)
			};
			Stopwatch phase1 = Stopwatch.StartNew();
			StreamResponse streamResponse = await _client.GetDerivativeContent(request, properties, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
			phase1.Stop();
			_logger.Log(LogType.Debug, null, null, null, "SVF GetDerivativeContent phase1={0}ms resource={1} bodyIsNull={2}", phase1.ElapsedMilliseconds, resourceUrn, streamResponse?.Body == null);
			// With no body, false is returned before the destination file is opened, so no empty
			// file is created.
			if (streamResponse?.Body == null)
			{
				_logger.Log(LogType.Warning, null, null, null, "SVF download dropped — GetDerivativeContent (stage 1) returned no body for resource {0}", resourceUrn);
				return false;
			}
			using Stream body = streamResponse.Body;
			Stopwatch phase2 = Stopwatch.StartNew();
			using FileStream destination = new FileStream(outputPath, FileMode.Create, FileAccess.Write);
			await body.CopyToAsync(destination, 81920, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
			phase2.Stop();
			long length = destination.Length;
			_logger.Log(LogType.Debug, null, null, null, "SVF CopyToAsync phase2={0}ms bytes={1} resource={2}", phase2.ElapsedMilliseconds, length, resourceUrn);
			return true;
		}

		private Task<bool> DownloadResourceAsPackageAsync(string urn, string resourceUrn, string outputDirectory, IDictionary<string, object> properties, CancellationToken cancellationToken)
		{
			// The package download uses its own, separate package timeout.
			return ExecuteWithResourceTimeoutAsync((CancellationToken cts) => DownloadResourceAsPackageImplAsync(urn, resourceUrn, outputDirectory, properties, cts), "SVF download resource as package", urn, resourceUrn, outputDirectory, DerivativeConstants.PackageDownloadTimeout, cancellationToken);
		}

		private async Task<bool> DownloadResourceAsPackageImplAsync(string urn, string resourceUrn, string outputDirectory, IDictionary<string, object> properties, CancellationToken cancellationToken)
		{
			// Package = true asks for the derivative as a zip archive. The model URN and resource
			// URN are passed here without escaping, unlike the content request.
			GetViewingDerivativeRequest request = new GetViewingDerivativeRequest
			{
				Urn = urn,
				DerivativeUrn = resourceUrn,
				Package = true
			};
			StreamResponse streamResponse = await _client.GetViewingDerivative(request, properties, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
			if (streamResponse?.Body == null)
			{
				_logger.Log(LogType.Warning, null, null, null, "SVF download dropped — GetViewingDerivative package (stage 2) returned no body for resource {0}", resourceUrn);
				return false;
			}
			using ZipArchive zipArchive = new ZipArchive(streamResponse.Body, ZipArchiveMode.Read);
			// Entries with an empty Name are directory entries and are skipped. Only the last path
			// segment is used, so folders inside the archive are flattened and entries with the
			// same name overwrite each other, the last one winning.
			foreach (ZipArchiveEntry item in zipArchive.Entries.Where((ZipArchiveEntry e) => !string.IsNullOrEmpty(e.Name)))
			{
				string targetPath = Path.Combine(outputDirectory, item.Name);
				string directoryName = Path.GetDirectoryName(targetPath);
				// Since only the entry's name is combined, this is the output directory itself,
				// which is recreated here if it is missing.
				if (!string.IsNullOrEmpty(directoryName) && !Directory.Exists(directoryName))
				{
					Directory.CreateDirectory(directoryName);
				}
				using Stream entryStream = item.Open();
				using FileStream fileStream = new FileStream(targetPath, FileMode.Create, FileAccess.Write);
				await entryStream.CopyToAsync(fileStream, 81920, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
			}
			return true;
		}

		private async Task<bool> ExecuteWithResourceTimeoutAsync(Func<CancellationToken, Task<bool>> operation, string operationName, string urn, string resourceUrn, string output, TimeSpan timeout, CancellationToken cancellationToken)
		{
			var catchPayload = new { Urn = urn, Resource = resourceUrn, Output = output };
			using CancellationTokenSource cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
			cts.CancelAfter(timeout);
			// The handler's fallback of false means a thrown exception, including cancellation,
			// surfaces as an ordinary false result.
			bool svfTranslationSucceeded = await _exceptionHandler.ExecuteAsync(() => operation(cts.Token), false, operationName, catchPayload).ConfigureAwait(continueOnCapturedContext: false);
			// A false result with only the linked source cancelled is a timeout. For example, with
			// a 90.9 s timeout and no caller cancellation, an operation still running is cancelled
			// and logged as timed out after 90s, since the int cast truncates.
			if (!svfTranslationSucceeded && cts.IsCancellationRequested && !cancellationToken.IsCancellationRequested)
			{
				_logger.Log(LogType.Warning, null, null, null, "{0} timed out after {1}s for resource {2}", operationName, (int)timeout.TotalSeconds, resourceUrn);
				return false;
			}
			// When the caller itself cancelled, the false result is returned without the timeout
			// warning.
			return svfTranslationSucceeded;
		}
	}
}
