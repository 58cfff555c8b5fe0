/*
 * Uploads a local file into a WIP DM folder, either as a new item or as a new version of an item
 * already at that path. Upload checks the target folder and the file extension, looks up any
 * existing item at that path, and passes control to AddVersion. AddVersion first pushes the bytes
 * to OSS storage and then sends one CreateVersionedFile request. That request carries a temporary
 * version URN, which links the version, its thumbnail operations and its relationships inside the
 * request. Relationships that do not fit in that request, and circular references from other
 * items, are created afterwards against the real version URN. If version creation throws, the
 * uploaded OSS object is deleted.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Autodesk.Common.Logging;
using Autodesk.DesktopConnector.DataSources.API.Common;
using Autodesk.DesktopConnector.DataSources.API.Providers.DriveDataSource;
using Autodesk.Extensions;
using Melvitia.Connector.Forge.Common.A360;
using Melvitia.Connector.Forge.Common.Connections;
using Melvitia.Connector.Forge.Common.Exceptions;
using Melvitia.Connector.Forge.Common.FileTransfer;
using Melvitia.Connector.Forge.Common.OSS;
using Melvitia.Connector.Forge.Common.Paths;
using Melvitia.Connector.Forge.Common.Properties;
using Melvitia.Connector.Forge.Common.Settings;
using Autodesk.WipDm.Client;
using Autodesk.WipDm.Client.Entities;
using static Autodesk.DesktopConnector.DataSources.API.CoreServices.Logging;
using ExecutionContext = Autodesk.DesktopConnector.DataSources.API.Common.ExecutionContext;
using RelativePath = Autodesk.Common.IO.RelativePath;
using PropertyValue = Autodesk.WipDm.Client.Entities.PropertyValue;

namespace Melvitia.Connector.Forge.Common
{
	/// <summary>
	/// Holds connection, settings and optional OSS upload/delete delegates for the lifetime of the
	/// helper; all later calls read these fields and never reassign them.
	/// </summary>
	internal class UploadHelper
	{
		private readonly IServerSettings _providerSettings;
		private readonly Item _rootItem;
		private readonly IWipConnection _wipConn;
		private readonly IProjectNameManager _projectNameManager;
		private readonly OssFunctions.OSSFunctionDelegate _ossFileUploader;
		private readonly OssFunctions.OSSDeleteFunctionDelegate _deleter;
		private readonly ExecutionContext _executionContext;
		private readonly bool _allowRootFile;
		private readonly HashSet<string> _blockUploadFileExtensions;

		private IUploader Uploader { get; }

		/// <summary>
		/// Public entry constructor: leaves both OSS delegates null, so uploads pass a null
		/// delegate to the uploader and deletes fall back to OssFunctions.GetOssDeleter.
		/// </summary>
		public UploadHelper(ExecutionContext executionContext, IWipConnection wipConn, IProjectNameManager projectNameManager, Item rootItem, IServerSettings providerSettings, IUploader uploader, bool allowRootFile)
		{
			Check.IsNotNull(wipConn, nameof(wipConn));
			Check.IsNotNull(providerSettings, nameof(providerSettings));
			Check.IsNotNull(uploader, nameof(uploader));
			Uploader = uploader;
			_executionContext = executionContext;
			_wipConn = wipConn;
			_providerSettings = providerSettings;
			_rootItem = rootItem;
			_projectNameManager = projectNameManager;
			_ossFileUploader = null;
			_deleter = null;

			_allowRootFile = allowRootFile;
			// Blocked extensions come from a comma-separated setting, with empty entries dropped
			// and case ignored. Entries are matched as written against Path.GetExtension output,
			// which keeps the dot, so ".tmp,.bak" blocks "a.TMP".
			_blockUploadFileExtensions = new HashSet<string>(_providerSettings.BlockUploadFileExtensions.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries), StringComparer.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Injects the OSS uploader and deleter. It chains to the public constructor with
		/// allowRootFile false, and the uploader delegate must not be null.
		/// </summary>
		internal UploadHelper(ExecutionContext executionContext, IWipConnection wipConn, IProjectNameManager projectNameManager, Item rootItem, IServerSettings providerSettings, IUploader uploader, OssFunctions.OSSFunctionDelegate ossUploaderFunc, OssFunctions.OSSDeleteFunctionDelegate ossDeleterFunc) : this(executionContext, wipConn, projectNameManager, rootItem, providerSettings, uploader, false)
		{
			Check.IsNotNull(ossUploaderFunc, nameof(ossUploaderFunc));

			_ossFileUploader = ossUploaderFunc;
			_deleter = ossDeleterFunc;
		}

		internal UploadHelper(ExecutionContext executionContext, IWipConnection wipConn, IProjectNameManager projectNameManager, Item rootItem, IServerSettings providerSettings, IUploader uploader, OssFunctions.OSSFunctionDelegate ossUploaderFunc, OssFunctions.OSSDeleteFunctionDelegate ossDeleterFunc, bool allowRootFile) : this(executionContext, wipConn, projectNameManager, rootItem, providerSettings, uploader, ossUploaderFunc, ossDeleterFunc)
		{
			// Overrides the false root-file flag set by the chained constructor; this runs after
			// that constructor's body.
			_allowRootFile = allowRootFile;
		}

		/// <summary>
		/// retryCount counts recursive retries after a name clash and starts at 0 for callers. The
		/// itemExistence object may be changed in place by a retry.
		/// </summary>
		public UploadResponse Upload(Item container, string filePath, ExistingItemInformation itemExistence, IEnumerable<ReferencedItem>? children, IEnumerable<ReferencedItem>? circularReferencesToUploadedItem, IEnumerable<KeyValuePair<string, string>>? properties, CancellationToken cancellationToken, bool canDeleteFolders, int retryCount = 0)
		{
			if (string.IsNullOrEmpty(container?.Id))
				throw new ArgumentException("Container is null or empty");

			if (string.IsNullOrEmpty(filePath))
				throw new ArgumentException("Filepath is null or empty");

			var fileName = Path.GetFileName(filePath);
			// Refuses uploads directly into the root folder unless either the server setting or
			// the constructor flag allows it.
			if (container.Id.Equals(_rootItem.Id, StringComparison.InvariantCulture)
				&& !_providerSettings.AllowUploadUnderRoot
				&& !_allowRootFile)
			{
				// Marked as not auto-retryable because a repeat attempt would fail the same way.
				var ex = new CommonExpectedException(CommonExpectedException.Reason.Unknown, Resources.UploadUnderRootErrorMsg, null)
				{
					AllowAutoRetry = false
				};
				throw ex;
			}

			string fileExtension = Path.GetExtension(filePath);
			// Example: with ".exe" blocked, "setup.EXE" is refused, and the message ends with that
			// file name.
			if (_blockUploadFileExtensions.Contains(fileExtension))
			{
				var ex = new CommonExpectedException(CommonExpectedException.Reason.Unknown, Resources.BlockUploadFileExtensions + fileName, null)
				{
					AllowAutoRetry = false
				};
				throw ex;
			}

			ItemAndEntityVariant[] items = null;
			// Only these two existence states trigger a path lookup; for any other state items
			// stays null and the code below takes the new-lineage path.
			if (itemExistence.Existence == ExistingItemInformation.ItemExistence.DoNotKnowIfItemExists
				|| itemExistence.Existence == ExistingItemInformation.ItemExistence.DoesNotExist)
			{
				string itemPath = Path.Combine(container.RelativePath, fileName);
				var itemPaths = new[] { new RelativePath(itemPath) };
				// Don't fetch more for a version to find if theres only one with this name,
				// that'll happen in Autodesk.DesktopConnector.DataSources.API ErrorHandling anyway, it does Items
				// again so only one call right now
				items = ItemsByPathWrapper.GetItemsByPaths(_executionContext, itemPaths, _projectNameManager, _wipConn, _rootItem.Id, cancellationToken, canDeleteFolders);
				// Checked right after the remote lookup so a cancelled upload does not go on to
				// push bytes to OSS.
				cancellationToken.ThrowIfCancellationRequested();
			}

			VersionedFile existingVersion = null;
			if (items != null && items.Any())
			{
				// More than one match means the path is ambiguous, so no version target can be
				// chosen.
				if (items.Count() > 1)
				{
					throw new InvalidOperationException("Upload is not allowed because duplicate items exist at this path.");
				}

				var first = items[0];
				// A match without a versioned file, such as a folder, leaves existingVersion null
				// and the upload creates a new item.
				if (first.WipEntity != null && first.WipEntity.VersionedFile != null)
				{
					existingVersion = first.WipEntity.VersionedFile.VersionedFile;
				}
			}
			string title = fileName;
			UploadResponse response;
			if (existingVersion != null)
			{
				cancellationToken.ThrowIfCancellationRequested();
				response = AddVersion(_projectNameManager, existingVersion, container, fileName, filePath, children, circularReferencesToUploadedItem, title, cancellationToken);
				cancellationToken.ThrowIfCancellationRequested();
			}
			else
			{
				try
				{
					cancellationToken.ThrowIfCancellationRequested();
					response = AddVersion(_projectNameManager, null, container, fileName, filePath, children, circularReferencesToUploadedItem, title, cancellationToken);
					cancellationToken.ThrowIfCancellationRequested();
				}
				catch (HttpExpectedException hex)
				{
					var wipEx = hex.InnerException as WipDmException;
					if (wipEx != null)
					{
						// Retries only on the server's name-exists error. Trace: call 0 fails and
						// recurses with 1; that fails and recurses with 2; a third failure is
						// rethrown, giving at most three attempts.
						if (retryCount <= 1 && wipEx.WipDmError != null && wipEx.WipDmError.ErrorCode == "CONTAINER_CHILD_NAME_EXISTS")
						{
							// Forcing the unknown state makes the retry look up the path, find the
							// item that now holds the name, and add a version to it instead.
							itemExistence.Existence = ExistingItemInformation.ItemExistence.DoNotKnowIfItemExists;
							response = Upload(container, filePath, itemExistence, children, circularReferencesToUploadedItem, properties, cancellationToken, canDeleteFolders, retryCount + 1);
						}
						else
							throw;
					}
					else
						throw;
				}
			}
			return response;
		}

		/// <summary>
		/// Returns Created when existingVersion is null and Updated otherwise. Virtual, so the
		/// whole version-creation step can be replaced in a subclass.
		/// </summary>
		internal virtual UploadResponse AddVersion(IProjectNameManager projectNameManager, VersionedFile existingVersion, Item container, string fileName, string filePath, IEnumerable<ReferencedItem>? children, IEnumerable<ReferencedItem>? circularReferencesToUploadedItem, string title, CancellationToken cancellationToken)
		{
			// The bytes are in OSS before any WIP DM entity exists. Every failure inside the try
			// below therefore has to delete this object again.
			string storageUrn = CreateWipFileNameAndUploadToOss(fileName, filePath, cancellationToken);
			// Placeholder URN shared by the version, the aggregate operations and the outgoing
			// relationships; the server links them within this one request.
			Urn tempVersionUrn = Urn.FromString("urn:temp:tempurn");

			FileInfo fileInfo = new FileInfo(filePath);
			// Example: "plan.dwg" gives fileTypeString "DWG" for the MIME lookup and fileType
			// "dwg" below. A file without an extension gives an empty string.
			string fileTypeString = string.IsNullOrEmpty(fileInfo.Extension) ? string.Empty : fileInfo.Extension.Trim('.').ToUpper(CultureInfo.InvariantCulture);
			string mimeType;
			string fileType;
			if (existingVersion != null)
			{
				// New versions keep the existing lineage's MIME and file type, even if the local
				// extension differs.
				mimeType = existingVersion.MimeType;
				fileType = existingVersion.FileType;
			}
			else
			{
				mimeType = A360MimeType.FromExtension(fileTypeString);
				fileType = Path.GetExtension(fileName).TrimStart('.');
			}

			VersionAndLineage versionLineage = new VersionAndLineage
			{
				VersionedFile = new VersionedFile
				{
					Name = fileName,
					Title = title,
					MimeType = mimeType,
					FileType = fileType,
					TempUrn = tempVersionUrn.ToString(),
					StorageType = StorageType.Oss,
					StorageUrn = storageUrn,
					FileSize = fileInfo.Length,
					Properties = new Dictionary<string, PropertyValue>(StringComparer.Ordinal)
					{
						{
							"FileModifiedDateMS",
							new PropertyValue()
							{
								Value = fileInfo.LastWriteTime.ToString("o", CultureInfo.InvariantCulture),
								DataType = PropertyDataType.String
							}
						}
					}
				}
			};

			if (existingVersion == null)
			{
				// A new lineage is created under the container. "temp1" is only a request-local id
				// for it.
				versionLineage.Lineage = new Lineage { TempUrn = "temp1", ParentFolderUrn = Urn.FromString(container.Id), Title = title };
			}
			else
			{
				// Attaching the existing LineageUrn makes the server add a version rather than a
				// new item.
				versionLineage.VersionedFile.LineageUrn = existingVersion.LineageUrn;

				// create a copy of the existing version's properties with certain property names removed
				if (existingVersion.Properties != null)
				{
					var propertiesToNotCarryForward = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
					{
						"thumbnailStatus",
					};
					// Snapshot of the freshly built properties, taken before the property bag is
					// replaced, so they can be laid back on top.
					var newVersionProperties = versionLineage.VersionedFile.Properties
						.Select(x => x)
						.ToDictionary(x => x.Key, x => x.Value, versionLineage.VersionedFile.Properties.Comparer);

					// Carries over every old property except thumbnailStatus, keeping the old
					// dictionary's key comparer.
					versionLineage.VersionedFile.Properties = existingVersion.Properties
							.Where(x => !propertiesToNotCarryForward.Contains(x.Key))
							.ToDictionary(x => x.Key, x => x.Value, existingVersion.Properties.Comparer);

					// New values win on key clashes, so FileModifiedDateMS always reflects the
					// uploaded file.
					foreach (var kvp in newVersionProperties)
					{
						versionLineage.VersionedFile.Properties[kvp.Key] = kvp.Value;
					}
				}
			}

			CreateVersionedFilesResponse response = null;
			List<Relationship> excessRelationships = new List<Relationship>();
			try
			{
				List<Relationship> relationships = new List<Relationship>();
				if (existingVersion != null)
				{
					var nonXrefs = GetNonXrefAndDerivedRelationships(existingVersion.Urn, cancellationToken);
					if (nonXrefs.Any())
					{
						// Moves the previous version's dependency and containment links onto the
						// new version by rewriting their source to the temporary URN. This changes
						// the returned objects in place.
						nonXrefs = nonXrefs.Select(r => { r.FromUrn = tempVersionUrn; return r; })
							.ToList();
						relationships.AddRange(nonXrefs);
					}
				}

				var request = new CreateVersionedFilesRequest
				{
					RequestId = _executionContext.GetRequestId(),
					VersionsAndLineages = new List<VersionAndLineage> { versionLineage },
					CopyRelationships = false,
					AggregateEntities = new List<AggregateEntity>
					{
						CreateAggregateEntity(Autodesk.WipDm.Client.Entities.Action.GenerateThumbnail, tempVersionUrn),
						CreateAggregateEntity(Autodesk.WipDm.Client.Entities.Action.UpdateThumbnailStatus, tempVersionUrn, true),
						CreateAggregateEntity(tempVersionUrn, false, Autodesk.WipDm.Client.Entities.Action.ClearThumbnailStatusProperty, Autodesk.WipDm.Client.Entities.Action.PromoteTempVersion)
					}
				};

				if (children != null && children.Any())
				{
					foreach (ReferencedItem childItem in children)
					{
						// The name pair decides whether the child is a derivative of the uploaded
						// file or a plain reference. Either way the new version is the source.
						if (RelationshipHelper.IsDerivedRelationshipRelationship(fileName, childItem.Item.Name))
						{
							Relationship relationship = CreateRelationship(tempVersionUrn, Urn.FromString(childItem.Item.Id), RelationshipType.Derivative, childItem.ReferenceId, childItem.HasPathChanged, childItem.Item.RelativePath, container.RelativePath);
							relationships.Add(relationship);
						}
						else
						{
							Relationship relationship = CreateRelationship(tempVersionUrn, Urn.FromString(childItem.Item.Id), RelationshipType.Reference, childItem.ReferenceId, childItem.HasPathChanged, childItem.Item.RelativePath, container.RelativePath);
							relationships.Add(relationship);
						}
					}
				}

				if (relationships.Any())
				{
					request.Relationships = relationships;
				}

				var systemData = _wipConn.GetSystemData(cancellationToken);
				int maxObjectLimit = systemData.MaxObjectLimit;
				// Example: with 250 relationships and a limit of 100, the first 100 go in this
				// request and the other 150 are held back for the follow-up call.
				if (request.Relationships != null && request.Relationships.Count > maxObjectLimit)
				{
					excessRelationships = request.Relationships.Skip(maxObjectLimit).ToList();
					request.Relationships = request.Relationships.Take(maxObjectLimit).ToList();
				}

				response = _wipConn.CreateVersionedFile(request, cancellationToken);
			}
			catch (Exception ex)
			{
				// Any failure before a response arrives removes the OSS object uploaded earlier. A
				// DeleteFailedException is only logged, and the original error is then rethrown.
				Logger?.Error(ex, "Error executing AddVersion");
				try
				{
					DeleteOssFile(storageUrn, cancellationToken);
				}
				catch (DeleteFailedException deleteFailedEx)
				{
					Logger?.Error(deleteFailedEx, "Error clearning up in a failed AddVersion");
				}
				throw;
			}

			// Exactly one lineage/version pair is expected because the request held one.
			if (response == null || response.LineageAndVersions == null || response.LineageAndVersions.Count() != 1)
			{
				throw new ForgeCommonException("Error creating version in WIP DM");
			}

			// Only a failed promote is treated as fatal here; other aggregate errors are logged by
			// ProcessAggregateResults and the upload continues.
			if (response.AggregateResults != null && ProcessAggregateResults(response.AggregateResults, fileName))
			{
				throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, "Unable to add the version to {0}; one or more errors occurred", fileName));
			}

			var newLineageVersion = response.LineageAndVersions.First();
			Lineage lineage = newLineageVersion.Lineage;
			VersionedFile versionedFile = newLineageVersion.VersionedFile;

			if (versionedFile == null)
			{
				throw new ForgeCommonException("Error creating version in WIP DM");
			}
			// The created version must report FileStore storage and a storage URN, or the result
			// is rejected.
			if (versionedFile.StorageType != StorageType.FileStore)
			{
				throw new ForgeCommonException("Unsupported storage type " + versionedFile.StorageType);
			}
			if (versionedFile.StorageUrn == null)
			{
				throw new ForgeCommonException("Storage location not found");
			}

			string filePath2 = Path.Combine(container.RelativePath, fileName);

			List<Relationship> circularRelationships = new List<Relationship>();

			string oldItemPath = string.Empty;

			// Circular references are links from other items to this file; they can only be
			// created now that the real version URN is known.
			IEnumerable<ReferencedItem> circularReferencesItems = circularReferencesToUploadedItem ?? Enumerable.Empty<ReferencedItem>();
			if (circularReferencesItems.Any())
			{
				// For a new item, the parent folder comes from the lineage built in the request;
				// for a new version it comes from the lineage the server returned.
				if (versionLineage.Lineage != null)
					oldItemPath = PathConversion.GetPathByFolderUrn(_executionContext, _wipConn, versionLineage.Lineage.ParentFolderUrn, projectNameManager, cancellationToken);
				else
					oldItemPath = PathConversion.GetPathByFolderUrn(_executionContext, _wipConn, lineage.ParentFolderUrn, projectNameManager, cancellationToken);
			}

			foreach (ReferencedItem referencedItem in circularReferencesItems)
			{
				// Arguments are reversed compared with the child loop, because here the other item
				// is the parent and the new version is the target.
				if (RelationshipHelper.IsDerivedRelationshipRelationship(referencedItem.Item.Name, fileName))
				{
					Relationship relationship = CreateRelationship(Urn.FromString(referencedItem.Item.Id), versionedFile.Urn, RelationshipType.Derivative, referencedItem.ReferenceId, referencedItem.HasPathChanged, filePath2, oldItemPath);
					circularRelationships.Add(relationship);
				}
				else
				{
					Relationship relationship = CreateRelationship(Urn.FromString(referencedItem.Item.Id), versionedFile.Urn, RelationshipType.Reference, referencedItem.ReferenceId, referencedItem.HasPathChanged, filePath2, oldItemPath);
					circularRelationships.Add(relationship);
				}
			}

			// Held-back relationships still point at the temporary URN, which has no meaning
			// outside the first request, so they are repointed at the real version.
			foreach (Relationship relationship in excessRelationships)
			{
				relationship.FromUrn = versionedFile.Urn;
			}

			excessRelationships.AddRange(circularRelationships);

			// One call creates both the overflow relationships and the circular ones; it is made
			// even when the list is empty.
			_wipConn.CreateRelationships(excessRelationships, _executionContext.GetRequestId(), cancellationToken);

			Item item = ItemFactory.CreateItem(response.LineageAndVersions.First(), filePath2);

			var metadata = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			// The lineage URN is returned to the caller as metadata next to the item.
			metadata["LineageUrn"] = newLineageVersion.Lineage.Urn.ToString();

			return new UploadResponse(item, existingVersion == null ? UploadResponse.UploadedItemStatus.Created : UploadResponse.UploadedItemStatus.Updated, metadata);
		}

		/// <summary>
		/// The storage URN is reserved in WIP DM first and then filled by the OSS upload; the URN
		/// is returned for the version record and for cleanup.
		/// </summary>
		private string CreateWipFileNameAndUploadToOss(string fileName, string filePath, CancellationToken cancellationToken)
		{
			string storageUrn = _wipConn.CreateFileStoreUrn(fileName, _executionContext.GetRequestId(), cancellationToken);
			UploadFileToOss(filePath, storageUrn, cancellationToken);
			return storageUrn;
		}

		private IEnumerable<Relationship> GetNonXrefAndDerivedRelationships(Urn urn, CancellationToken cancellationToken)
		{
			// Reads only the direct (recursion 1) outgoing dependency and containment links of the
			// given version, for carrying forward to the next version.
			RelationshipQuery rQuery = new RelationshipQuery
			{
				Algorithm = RelationshipQueryAlgorithm.BreadthFirst,
				Direction = RelationshipQueryDirection.Forward,
				RelationshipTypes = new List<RelationshipType> { RelationshipType.Dependency, RelationshipType.Containment },
				Recursion = 1,
				StartNodeUrns = new HashSet<Urn> { urn },
				EntityTypes = null
			};
			RelationshipQueryResults response = _wipConn.QueryRelationships(rQuery, _executionContext.GetRequestId(), cancellationToken);

			if (response == null)
			{
				throw new ForgeCommonException("Error retrieving relationships in WIP DM");
			}

			// A response with no relationship list becomes an empty list, so callers can enumerate
			// it without a null check.
			return response.Relationships ?? new List<Relationship>();
		}

		/// <summary>
		/// Returns true only when a PromoteTempVersion operation reports an error. Every other
		/// result is only logged.
		/// </summary>
		private static bool ProcessAggregateResults(IEnumerable<AggregateResult> results, string fileName)
		{
			bool createVersionOperationFailed = false;
			foreach (AggregateResult result in results)
			{
				if (result.Status == Status.Error)
				{
					// Error arguments: Error Code, file name, Operation, EntityUrn, Message
					Logger?.Error("Aggregate entity error {ErrorCode} for {FileName} ({Operation} operation, urn={Urn}): {Message}", result.ApiError.ErrorCode, fileName, result.Operation.Action, result.EntityUrn, result.ApiError.Message);

					if (result.Operation.Action == Autodesk.WipDm.Client.Entities.Action.PromoteTempVersion)
					{
						// Major issue
						createVersionOperationFailed = true;
					}
				}
				else if (result.Status == Status.Done || result.Status == Status.Processing)
				{
					Logger?.Error("Aggregate entity result of {Status} received for {FileName} ({Operation} operation, urn={Urn})", result.Status, fileName, result.Operation.Action, result.EntityUrn);
				}
			}

			return createVersionOperationFailed;
		}

		private void DeleteOssFile(string storageUrn, CancellationToken cancellationToken)
		{
			// The storage URN is split into bucket and object ids; a URN without either key throws
			// inside the try and is logged before rethrow.
			Dictionary<string, string> idMap = PathConversion.ParseStorageUrn(storageUrn);

			try
			{
				string bucketId = idMap["bucketId"];
				string objId = idMap["objectId"];
				// The namespace is read from live system data on each delete; the injected deleter
				// is used when present, otherwise a default one is built.
				string ns = _wipConn.GetSystemData(cancellationToken).AcmNamespace;
				(_deleter ?? OssFunctions.GetOssDeleter(_wipConn, _providerSettings)).Invoke(bucketId, objId, ns);
			}
			catch (Exception ex)
			{
				Logger?.Error(ex, "Error deleting OSS File: {Urn}", storageUrn);
				throw;
			}
		}

		/// <summary>
		/// Convenience overload for an entity with a single operation.
		/// </summary>
		private static AggregateEntity CreateAggregateEntity(Autodesk.WipDm.Client.Entities.Action action, Urn urn, bool suppressAction = false)
		{
			return CreateAggregateEntity(urn, suppressAction, action);
		}

		/// <summary>
		/// Every operation in the entity shares the same suppress flag, and none has parameters.
		/// </summary>
		private static AggregateEntity CreateAggregateEntity(Urn urn, bool suppressAction, params Autodesk.WipDm.Client.Entities.Action[] actions)
		{
			List<Operation> operations = new List<Operation>();

			foreach (Autodesk.WipDm.Client.Entities.Action action in actions)
			{
				Operation operation = new Operation
				{
					Suppress = suppressAction,
					Action = action,
					Parameters = null
				};
				operations.Add(operation);
			}

			return new AggregateEntity
			{
				EntityUrn = urn,
				Operations = operations
			};
		}

		/// <summary>
		/// Null ids and paths become empty strings, and the flag is sent as "TRUE" or "FALSE" text
		/// typed as a boolean property.
		/// </summary>
		private static Relationship CreateRelationship(Urn fromUrn, Urn toUrn, RelationshipType type, string refId, bool hasPathChanged, string childRelativePath, string checkedinParentFolder)
		{
			Relationship relationship = new Relationship
			{
				FromUrn = fromUrn,
				ToUrn = toUrn,
				Type = type,

				Properties = new Dictionary<string, PropertyValue>(StringComparer.Ordinal)
				{
					{ "ReferenceId", new PropertyValue { Value = refId ?? string.Empty, DataType = PropertyDataType.String } },
					{ "HasPathChanged", new PropertyValue { Value = hasPathChanged ? "TRUE" : "FALSE", DataType = PropertyDataType.PropertyBoolean } },
					{ "CheckedInChildPath", new PropertyValue { Value = childRelativePath ?? string.Empty, DataType = PropertyDataType.String } },
					{ "CheckedInParentFolder", new PropertyValue { Value = checkedinParentFolder ?? string.Empty, DataType = PropertyDataType.String } }
				}
			};
			return relationship;
		}

		/// <summary>
		/// Wrapped in a performance log; the endpoint info is initialised from settings before
		/// every upload.
		/// </summary>
		private void UploadFileToOss(string filePath, string storageUrn, CancellationToken cancellationToken)
		{
			using (Logger?.CreatePerformanceLog("UploadFileToOss {filePath}", filePath))
			{
				Dictionary<string, string> idMap = PathConversion.ParseStorageUrn(storageUrn);

				try
				{
					string bucketId = idMap["bucketId"];
					string objId = idMap["objectId"];

					OssFunctions.InitOssEndPointInfo(_providerSettings);

					// Blocks on the asynchronous upload because the whole upload path is
					// synchronous. The delegate may be null when the public constructor was used.
					Uploader.UploadAsync(_ossFileUploader, filePath, bucketId, objId, cancellationToken)
						.GetAwaiter().GetResult();
				}
				catch (Exception ex)
				{
					// The error is logged with the local path and rethrown, so AddVersion's caller
					// sees the original failure.
					Logger?.Error(ex, "Error uploading {FileName} to OSS", filePath);
					throw;
				}
			}
		}
	}
}
