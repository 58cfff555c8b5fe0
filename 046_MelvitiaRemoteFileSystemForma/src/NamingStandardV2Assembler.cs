/*
 * Builds the rule configuration for a V2 naming standard and decides whether a project URL points
 * at a configured host. BuildAsync fetches the standard, turns each schema field into a rule
 * request, and hands them to the injected rule assembler, which fetches attribute definitions
 * itself because no prehydrated list is given.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autodesk.HttpClient.Forma.Requests;
using Melvitia.RemoteFileSystem.Forma.Integration.DM.V1;
using Autodesk.HttpClient.Forma.Responses;
using Melvitia.Common.Contracts.FileSystem.Common;

namespace Melvitia.RemoteFileSystem.Forma
{
    internal sealed class NamingStandardV2Assembler : INamingStandardV2Assembler
    {
        private readonly IFormaClient _formaClient;
        private readonly INameBlockRuleAssembler _ruleAssembler;
        private readonly string _accProjectHostPrefix;

        public NamingStandardV2Assembler(IFormaClient formaClient, INameBlockRuleAssembler ruleAssembler, IFormaExternalConfiguration externalConfig)
        {
            _formaClient = formaClient;
            _ruleAssembler = ruleAssembler;
            // The host prefix is read once here, so this instance does not see later configuration
            // changes.
            _accProjectHostPrefix = externalConfig.AccProjectHostPrefix;
        }

        public bool IsAccProject(string projectWebUrl)
        {
            return IsAccProjectHost(projectWebUrl, _accProjectHostPrefix);
        }

        /// <summary>
        /// Pure host-prefix match against an absolute project URL, mockable via the configured prefix.
        /// Returns <see langword="false"/> for an empty prefix, empty input, or a non-absolute URL.
        /// </summary>
        internal static bool IsAccProjectHost(string projectWebUrl, string accHostPrefix)
        {
            // A relative path fails the absolute-Uri parse and yields false; an empty prefix also
            // yields false rather than matching every host.
            if (string.IsNullOrEmpty(accHostPrefix) || string.IsNullOrEmpty(projectWebUrl) || !Uri.TryCreate(projectWebUrl, UriKind.Absolute, out var uri))
            {
                return false;
            }

            // Only the host is compared, ignoring case, so a prefix that appears only in the path
            // or query never counts.
            return uri.Host.StartsWith(accHostPrefix, StringComparison.OrdinalIgnoreCase);
        }

        public async Task<NamingStandardRuleConfiguration> BuildAsync(string projectId, string namingStandardId, CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();

            var standard = await _formaClient.GetNamingStandardV2Async(new GetNamingStandardRuleRequest(projectId, namingStandardId), ct).ConfigureAwait(false);
            // Fields keep schema order, which AssembleAsync preserves, minus any whose attribute
            // is not found.
            var requests = standard.Schema.Fields.Select(f => new NameBlockRuleRequest(f.AttributeId, f.Optional)).ToList();
            var rules = await _ruleAssembler.AssembleAsync(projectId, requests, null, ct).ConfigureAwait(false);
            // The schema delimiter is used; the remaining string and rule list arguments are
            // passed empty.
            var ruleCollection = new NameBlockRuleCollection(standard.Schema.Delimiter, string.Empty, rules, Array.Empty<NameBlockRule>());

            // Forma V2 has no hidden section or scoping, so both gates are off (UX-01).
            return new NamingStandardRuleConfiguration(standard.Id, standard.ProjectId, standard.Name, standard.Description, hideInfoSection: false, projectScoped: false, ruleCollection);
        }
    }
}
