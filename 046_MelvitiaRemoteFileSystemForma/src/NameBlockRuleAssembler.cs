/*
 * Turns a list of attribute requests into name-block rules for one project. AssembleAsync gathers
 * attribute definitions, either from a supplied list or with one batch call, then fetches
 * constraints in one call for only the attributes flagged as constrained, and joins both by
 * attribute id. Each request then maps to a rule whose output type, length limits, options and
 * default come from the static Map helpers; largeList attributes get the subclass that also
 * carries the project id. Requests whose attribute cannot be found are dropped, so the result may
 * be shorter than the input but keeps request order.
 */
using Melvitia.RemoteFileSystem.Forma.Integration.DM.V1;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.HttpClient.Forma.Responses;
using Melvitia.Common.Contracts.FileSystem.Common;

namespace Melvitia.RemoteFileSystem.Forma
{
    internal sealed class NameBlockRuleAssembler : INameBlockRuleAssembler
    {
        // Contract attribute-definition `type` values.
        private const string AttributeTypeArray = "array";
        /// <summary>
        /// Attribute type strings are compared ignoring case in MapType and AssembleAsync, so
        /// "Date" and "date" map the same way.
        /// </summary>
        private const string AttributeTypeString = "string";
        private const string AttributeTypeDate = "date";
        private const string AttributeTypeLargeList = "largeList";

        // Contract attribute-constraint `type` and `lengthType` values.
        private const string ConstraintTypeNumber = "NUMBER";
        private const string ConstraintTypeText = "TEXT";
        private const string LengthTypeFixed = "FIXED";
        private const string LengthTypeRange = "RANGE";

        // Output: NameBlockRule type strings.
        internal const string OutputTypeEnum = "ENUM";
        internal const string OutputTypeString = "STRING";
        internal const string OutputTypeDigit = "DIGIT";
        internal const string OutputTypeText = "TEXT";
        internal const string OutputTypeDate = "DATE";
        internal const string OutputTypeLargeList = "LARGELIST";

        private readonly IFormaClient _formaClient;

        public NameBlockRuleAssembler(IFormaClient formaClient)
        {
            _formaClient = formaClient;
        }

        public async Task<IReadOnlyList<NameBlockRule>> AssembleAsync(
            string projectId,
            IReadOnlyList<NameBlockRuleRequest> requests,
            IReadOnlyList<FolderCustomAttributeDefinition>? prehydratedAttributes,
            CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();

            // An empty request list returns at once, before any client call is made.
            if (requests.Count == 0)
            {
                return Array.Empty<NameBlockRule>();
            }

            // Step 1: Attribute Definitions. Use the prehydrated attribute defs when given;
            // otherwise request them here (one batchGet for all), keyed by id for join.
            var attributesById = await ResolveAttributesAsync(projectId, requests, prehydratedAttributes).ConfigureAwait(false);

            ct.ThrowIfCancellationRequested();

            // Step 2: Constraint Definitions — batch request for attributes that declare a
            // constraint type (skips the call entirely when none do).
            var constrainedAttributeIds = attributesById.Values.Where(a => a.HasConstraint).Select(a => a.Id).ToArray();
            // Only ids whose definition reports HasConstraint are sent; with none, the helper
            // returns an empty map without a call.
            var constraintsByAttributeId = await GetConstraintsByAttributeIdAsync(projectId, constrainedAttributeIds).ConfigureAwait(false);

            // Step 3: assemble one NameBlockRule per request that resolved to an attribute.
            var result = new List<NameBlockRule>(requests.Count);

            foreach (var request in requests)
            {
                // A request whose attribute id was not resolved, for instance one missing from a
                // prehydrated list, is skipped rather than failing the whole batch.
                if (!attributesById.TryGetValue(request.AttributeId, out var attribute))
                {
                    continue;
                }

                // The return value is ignored: when no constraint exists, constraint stays null
                // and the builders treat the attribute as unconstrained.
                constraintsByAttributeId.TryGetValue(request.AttributeId, out var constraint);

                // Repeated requests for the same attribute each yield their own rule, since
                // deduplication applies only to the fetch.
                var rule = string.Equals(attribute.Type, AttributeTypeLargeList, StringComparison.OrdinalIgnoreCase) ? BuildLargeListNameBlockRule(request, attribute, constraint, projectId) : BuildNameBlockRule(request, attribute, constraint);
                result.Add(rule);
            }

            return result;
        }

        private async Task<IReadOnlyDictionary<int, FolderCustomAttributeDefinition>> ResolveAttributesAsync(
            string projectId, IReadOnlyList<NameBlockRuleRequest> requests, IReadOnlyList<FolderCustomAttributeDefinition>? prehydratedAttributes)
        {
            // A supplied list is used as is, without checking it against the requested ids;
            // passing null is what triggers the batch fetch.
            if (prehydratedAttributes != null)
            {
                // Defensive: tolerate duplicate ids in the prehydrated list (first wins) rather than throwing.
                return prehydratedAttributes
                    .GroupBy(a => a.Id)
                    .ToDictionary(g => g.Key, g => g.First());
            }

            // Defensive dedup: requests may contain the same attribute more than once.
            var attributeIds = requests.Select(r => r.AttributeId).Distinct().ToArray();
            var attributes = await _formaClient.BatchGetAttributesAsync(projectId, attributeIds).ConfigureAwait(false);

            // Unlike the prehydrated path, this map assumes unique ids in the response;
            // ToDictionary throws ArgumentException on a repeated key.
            return attributes.Results.ToDictionary(a => a.Id);
        }

        private async Task<IReadOnlyDictionary<int, AttributeConstraint>> GetConstraintsByAttributeIdAsync(string projectId, IReadOnlyCollection<int> constrainedAttributeIds)
        {
            if (constrainedAttributeIds.Count == 0)
            {
                return new Dictionary<int, AttributeConstraint>();
            }

            // The contract returns one response per attribute; the first constraint of each is used.
            var constraints = await _formaClient.GetFolderAttributeConstraintsAsync(projectId, constrainedAttributeIds).ConfigureAwait(false);

            // FirstOrDefault gives null for an attribute whose constraint list is empty, so its
            // key is present with a null value and the rule is built as unconstrained.
            return constraints.ToDictionary(x => x.AttributeId, x => x.Constraints.FirstOrDefault());
        }

        private static NameBlockRule BuildNameBlockRule(NameBlockRuleRequest request, FolderCustomAttributeDefinition attribute, AttributeConstraint? constraint)
        {
            var (length, minLength, maxLength) = MapLength(constraint);
            var options = MapOptions(attribute);
            var nameBlockRuleType = MapType(attribute, constraint);

            // The default value falls back to an empty string when there is no constraint or its
            // Default is null.
            return new NameBlockRule(attribute.Id, attribute.Name, nameBlockRuleType, attribute.Description, options, request.Optional, maxLength, minLength, length, constraint?.Default ?? "");
        }

        private static LargeListNameBlockRule BuildLargeListNameBlockRule(NameBlockRuleRequest request, FolderCustomAttributeDefinition attribute, AttributeConstraint? constraint, string projectId)
        {
            var (length, minLength, maxLength) = MapLength(constraint);
            var options = MapOptions(attribute);
            var nameBlockRuleType = MapType(attribute, constraint);

            // Takes the same fields as BuildNameBlockRule plus the project id; MapType always
            // yields LARGELIST for the attributes routed here.
            return new LargeListNameBlockRule(attribute.Id, attribute.Name, nameBlockRuleType, attribute.Description, options, request.Optional, maxLength, minLength, length, constraint?.Default ?? "", projectId);
        }

        private static string MapType(FolderCustomAttributeDefinition attribute, AttributeConstraint? constraint)
        {
            // Checks run in order: array maps to ENUM, date to DATE, largeList to LARGELIST, and
            // string to a constraint-based subtype; for example, type "String" with a NUMBER
            // constraint returns DIGIT.
            if (string.Equals(attribute.Type, AttributeTypeArray, StringComparison.OrdinalIgnoreCase))
            {
                return OutputTypeEnum;
            }

            if (string.Equals(attribute.Type, AttributeTypeDate, StringComparison.OrdinalIgnoreCase))
            {
                return OutputTypeDate;
            }

            if (string.Equals(attribute.Type, AttributeTypeLargeList, StringComparison.OrdinalIgnoreCase))
            {
                return OutputTypeLargeList;
            }

            if (string.Equals(attribute.Type, AttributeTypeString, StringComparison.OrdinalIgnoreCase))
            {
                return MapStringSubtype(constraint);
            }

            // Unknown type: pass the raw value through rather than asserting a type we don't know.
            return attribute.Type;
        }

        private static string MapStringSubtype(AttributeConstraint? constraint)
        {
            // A string attribute without a constraint, or with a constraint type other than NUMBER
            // or TEXT, maps to STRING.
            if (constraint == null)
            {
                return OutputTypeString;
            }

            if (string.Equals(constraint.Type, ConstraintTypeNumber, StringComparison.OrdinalIgnoreCase))
            {
                return OutputTypeDigit;
            }

            if (string.Equals(constraint.Type, ConstraintTypeText, StringComparison.OrdinalIgnoreCase))
            {
                return OutputTypeText;
            }

            return OutputTypeString;
        }

        private static (int? length, int? minLength, int? maxLength) MapLength(AttributeConstraint? constraint)
        {
            if (constraint == null)
            {
                return (null, null, null);
            }

            // Trimming lets values padded with spaces, such as " fixed ", still match; a null
            // LengthType stays null and falls through to no limits.
            var lengthType = constraint.LengthType?.Trim();

            if (string.Equals(lengthType, LengthTypeFixed, StringComparison.OrdinalIgnoreCase))
            {
                // A fixed length is reported as one value, taking MinLength when set and otherwise
                // MaxLength: MinLength null and MaxLength 4 gives (4, null, null).
                return (constraint.MinLength ?? constraint.MaxLength, null, null);
            }

            if (string.Equals(lengthType, LengthTypeRange, StringComparison.OrdinalIgnoreCase))
            {
                // A range keeps both bounds as given, and either may be null: MinLength 2 and
                // MaxLength 10 gives (null, 2, 10).
                return (null, constraint.MinLength, constraint.MaxLength);
            }

            // NONE or unrecognized lengthType: no length limits.
            return (null, null, null);
        }

        private static Option[] MapOptions(FolderCustomAttributeDefinition attribute)
        {
            // A null option list becomes an empty array, so built rules never carry null options.
            if (attribute.Options == null)
            {
                return Array.Empty<Option>();
            }

            return attribute.Options
                .Select(o => new Option(o.Value, o.Description))
                .ToArray();
        }
    }
}
