/*
 * One page of naming standard rule configurations with its pagination data.
 */
namespace Autodesk.HttpClient.ACCDocs.Responses;

using Melvitia.Common.Contracts.FileSystem.Common;
using System.Collections.Generic;

public record ProjectNamingStandardsResponse(
    IEnumerable<NamingStandardRuleConfiguration> Results,
    Pagination Pagination);
