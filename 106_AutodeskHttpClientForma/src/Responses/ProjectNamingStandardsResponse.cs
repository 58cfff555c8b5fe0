/*
 * Pairs one page of naming standard rule configurations with its pagination details.
 */
using System.Collections.Generic;
using Melvitia.Common.Contracts.FileSystem.Common;

namespace Autodesk.HttpClient.Forma.Responses;

public sealed record ProjectNamingStandardsResponse(
    IEnumerable<NamingStandardRuleConfiguration> Results,
    Pagination Pagination
);
