/*
 * Permission actions, each serialized as the upper-case text in its EnumMember attribute, such as
 * PUBLISH_MARKUP for PublishMarkup. It is that attribute text, not the member name, that appears
 * in serialized data.
 */
using System.Runtime.Serialization;

namespace Melvitia.RemoteFileSystem.Forma.Permissions
{
    internal enum PermissionType
    {
        [EnumMember(Value = "VIEW")]
        View,

        [EnumMember(Value = "DOWNLOAD")]
        Download,

        [EnumMember(Value = "PUBLISH_MARKUP")]
        PublishMarkup,

        [EnumMember(Value = "COLLABORATE")]
        Collaborate,

        [EnumMember(Value = "PUBLISH")]
        Publish,

        [EnumMember(Value = "EDIT")]
        Edit,

        [EnumMember(Value = "CONTROL")]
        Control
    }
}
