/*
 * Pins or unpins placeholder files under one path. CollectFilePaths expands a directory
 * placeholder recursively into file paths, recording problems in a shared error list instead of
 * throwing. Each collected file is then opened as a placeholder and its pin state is set. Per-file
 * failures are caught and recorded, so one bad file does not stop the rest. The call counts as a
 * success only when at least one file was found and every collected file was processed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Melvitia.API.Internal.Contracts.FileService;
using Melvitia.API.Internal.Contracts.FileService.Request;
using Melvitia.API.Internal.Contracts.FileService.Response;
using CloudFileApi;
using System.IO;

namespace Melvitia.API.Internal.FileService
{
	internal class SetPinStatus : ISetPinStatus
	{
		private readonly IResponseFactory _responseFactory;
		private readonly IPlaceholderFactory _placeholderFactory;

		public SetPinStatus(
			IResponseFactory responseFactory,
			IPlaceholderFactory placeholderFactory)
		{
			Autodesk.Extensions.Check.IsNotNull(responseFactory, nameof(responseFactory));
			Autodesk.Extensions.Check.IsNotNull(placeholderFactory, nameof(placeholderFactory));
			_responseFactory = responseFactory;
			_placeholderFactory = placeholderFactory;
		}

		public async Task<ISetPinStatusResponse> ExecuteAsync(ISetPinStatusRequest request)
		{
			Autodesk.Extensions.Check.IsNotNull(request, nameof(request));

			// A blank path fails at once with zero processed files, and the requested status is
			// echoed back.
			if (string.IsNullOrWhiteSpace(request.Path))
			{
				return _responseFactory.CreateSetPinStatusResponse(
					false,
					"No file or folder path provided",
					0,
					request.Status);
			}

			var processedFileCount = 0;
			var errors = new List<string>();
			var allFilePaths = CollectFilePaths(request.Path, errors).ToList();
			// The method fails early only when nothing was found and errors exist. An empty
			// directory with no errors runs on and ends with "Failed to process any files".
			if (!allFilePaths.Any() && errors.Any())
			{
				return _responseFactory.CreateSetPinStatusResponse(
					false,
					$"Failed to find any files to process. Errors: {string.Join("; ", errors)}",
					0,
					request.Status);
			}
			
			foreach (var filePath in allFilePaths)
			{
				try
				{
					// The using declaration disposes the placeholder at the end of each iteration,
					// including on the continue paths.
					using var placeholder = _placeholderFactory.TryOpenPlaceholder(filePath);
					if (placeholder == null)
					{
						errors.Add($"File '{filePath}' is not a placeholder or could not be opened");
						continue;
					}

					switch (request.Status)
					{
						case Contracts.FileService.Models.PinStatus.Unpinned:
							placeholder.SetUnpinnedState();
							break;
						case Contracts.FileService.Models.PinStatus.Pinned:
							placeholder.SetPinState();
							break;
						default:
							errors.Add($"Unsupported pin status '{request.Status}' for file '{filePath}'");
							// An unsupported status skips the count, so it can never be a success.
							continue;
					}

					processedFileCount++;
				}
				catch (CloudFileApiException ex)
				{
					errors.Add($"CloudFileAPI error for '{filePath}': {ex.Message}");
				}
				catch (Exception ex)
				{
					errors.Add($"Unexpected error for '{filePath}': {ex.Message}");
				}
			}
			await Task.CompletedTask;
			// Example: 3 files with 2 processed gives false and "Processed 2 of 3 file(s)"
			// followed by the errors.
			var isSuccess = processedFileCount > 0 && processedFileCount == allFilePaths.Count;
			var message = isSuccess 
				? $"Successfully set pin status for {processedFileCount} file(s) from path '{request.Path}'"
				: errors.Any() 
					? $"Processed {processedFileCount} of {allFilePaths.Count} file(s). Errors: {string.Join("; ", errors)}"
					: "Failed to process any files";

			return _responseFactory.CreateSetPinStatusResponse(
				isSuccess,
				message,
				processedFileCount,
				request.Status);
		}

		/// <summary>
		/// Returns the file paths at or below the given path. A placeholder with the Directory
		/// attribute is recursed into entry by entry; any other placeholder is returned as a single
		/// file. Failures are added to the errors list, and paths collected before a failure are
		/// kept.
		/// </summary>
		private IEnumerable<string> CollectFilePaths(string path, List<string> errors)
		{
			var filePaths = new List<string>();
			
			try
			{
				// The directory placeholder stays open while its children are enumerated and
				// opened, because the using scope covers the whole try block.
				using var placeholder = _placeholderFactory.TryOpenPlaceholder(path);
				if (placeholder == null)
				{
					errors.Add($"Path '{path}' is not a placeholder or could not be opened");
					return filePaths;
				}

				var attributes = placeholder.GetPlaceholderAttributes();
				
				if (attributes.HasFlag(PlaceholderAttributes.Directory))
				{
					try
					{
						// Each entry is opened again in the recursive call, so nested directories
						// are expanded to any depth.
						foreach (var entry in _placeholderFactory.EnumerateFileSystemEntries(path))
						{
							filePaths.AddRange(CollectFilePaths(entry, errors));
						}
					}
					catch (CloudFileApiException ex)
					{
						errors.Add($"Failed to enumerate directory '{path}': {ex.Message}");
					}
					catch (Exception ex)
					{
						errors.Add($"Unexpected error enumerating directory '{path}': {ex.Message}");
					}
				}
				else
				{
					filePaths.Add(path);
				}
			}
			catch (CloudFileApiException ex)
			{
				errors.Add($"CloudFileAPI error accessing '{path}': {ex.Message}");
			}
			catch (Exception ex)
			{
				errors.Add($"Unexpected error accessing '{path}': {ex.Message}");
			}

			return filePaths;
		}
	}
}
