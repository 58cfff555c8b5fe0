using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.Common.IO;
using Melvitia.Common.Contracts.Currency;
using Melvitia.Common.Contracts.Interfaces;
using Melvitia.Core.DataIngestion;
using Melvitia.Core.Drive;
using Melvitia.Core.Drive.Menus;
using Xunit;

namespace Melvitia.Core.Tests
{
    public class UploadReferencesForDropTests
    {
        /// <summary>Records the calls made; answers a call from its table by member name, else with its return type's default.</summary>
        public class StandIn : DispatchProxy
        {
            public Dictionary<string, Func<object[], object>> Answers { get; } = new Dictionary<string, Func<object[], object>>();

            public List<string> Calls { get; } = new List<string>();

            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                Calls.Add(targetMethod.Name);
                if (Answers.TryGetValue(targetMethod.Name, out var answer)) return answer(args);
                return targetMethod.ReturnType.IsValueType && targetMethod.ReturnType != typeof(void) ? Activator.CreateInstance(targetMethod.ReturnType) : null;
            }
        }

        private static T Make<T>(params (string Member, Func<object[], object> Answer)[] answers)
        {
            var proxy = DispatchProxy.Create<T, StandIn>();
            foreach (var (member, answer) in answers) ((StandIn)(object)proxy).Answers[member] = answer;
            return proxy;
        }

        private static List<string> Calls(object standIn) => ((StandIn)standIn).Calls;

        [Fact]
        public void Files_with_references_dropped_on_a_drive_go_where_the_user_chose()
        {
            // The tray's drop prompt answers the wizard (upload with references) or the selection only.
            foreach (var choice in new[] { UploadOperationChoice.UploadWizard, UploadOperationChoice.UploadSelectionOnly })
            {
                var copyService = Make<ICopyService>(
                    ("ValidateSourcePathsHaveSameParentFolder", _ => true),
                    ("ExpandSourcePathsAndCheckAnyReferenceSupportedFiles", _ => Make<IExpandSourcePathsResult>(("get_ContainsReferenceSupportedFiles", _ => true))));
                var wizard = Make<IDataIngestionPresenter>();
                var prompt = Make<IDragDropDataIngestionPresenter>(("ShowUploadWizardPrompt", _ => choice));
                var facilitator = new UploadReferencesForDropMenuFacilitator(
                    Make<IReadOnlyDragDropHandlerSettings>(("get_AlwaysAskToIncludeReferences", _ => true)),
                    copyService, wizard, Make<IDriveSelector>(), prompt, Make<ILongPathHelper>(("GetLongPath", a => a[0])));
                var chosen = new List<UploadOperationChoice>();
                facilitator.UploadOperationChosen += chosen.Add;

                var assembly = new FilePath(Path.Combine(Path.GetTempPath(), "Parts", "Assembly.iam"));
                Assert.True(facilitator.TryExecuteDropCommand(MenuFacilitatorId.UploadReferencesForDrop.ToString(), new[] { assembly },
                    new FolderPath(Path.Combine(Path.GetTempPath(), "Drive", "Project")), false));

                Assert.Equal(choice, Assert.Single(chosen));
                Assert.Equal(choice == UploadOperationChoice.UploadWizard, Calls(wizard).Contains("Show"));
                Assert.Equal(choice == UploadOperationChoice.UploadSelectionOnly, Calls(copyService).Contains("CopyFiles"));
            }
        }
    }
}
