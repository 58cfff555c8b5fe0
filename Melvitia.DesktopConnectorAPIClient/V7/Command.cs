using System.Collections.Generic;
using System.Runtime.Serialization;
using Autodesk.DesktopConnector.API.Contracts;

namespace Melvitia.DesktopConnectorAPIClient.V7
{
    /// <summary>A command the service offers; every member is kept, because the command is sent back to run it.</summary>
    [DataContract(Namespace = "http://schemas.autodesk.com/ws/DesktopConnectorService/v7")]
    internal sealed class Command : ICommand
    {
        [DataMember]
        public string? Id { get; set; }

        [DataMember]
        public string? DisplayName { get; set; }

        [DataMember]
        public byte[]? Image { get; set; }

        [DataMember]
        public bool IsBeginningOfGroup { get; set; }

        [DataMember]
        public bool IsEnabled { get; set; }

        [DataMember]
        public bool IsChecked { get; set; }

        [DataMember]
        public bool IsModal { get; set; }

        [DataMember]
        public bool HasUserInterface { get; set; }

        [DataMember]
        public IEnumerable<Command>? ChildCommands { get; set; }

        [DataMember]
        public bool CanBeReplayed { get; set; }

        [DataMember]
        public bool IsDefaultCommand { get; set; }

        /// <summary>The name shown for the command: its display name.</summary>
        public string Name => DisplayName ?? string.Empty;
    }
}
