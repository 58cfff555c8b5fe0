/*
 * Declares enums that are serialized by member name through [EnumMember], and the XML namespace
 * string that every contract here shares. Each enum's first member has value 0 and is its default;
 * for example, CancellationStatusEnum defaults to InvalidToken.
 */
using System.Runtime.Serialization;

namespace JALVIREX.Service.Contracts
{
    [DataContract(Namespace = Constants.FileOperationsServiceNamespace)]
    public enum CancellationStatusEnum
    {
        [EnumMember]
        InvalidToken,
        [EnumMember]
        Failed,
        [EnumMember]
        Success
    }

    [DataContract(Namespace = Constants.FileOperationsServiceNamespace)]
    public enum CacheActions
    {
        [EnumMember]
        None,
        [EnumMember]
        Added,
        [EnumMember]
        Fetched,
        [EnumMember]
        Removed
    }

    [DataContract(Namespace = Constants.FileOperationsServiceNamespace)]
    public enum ClassificationEnum
    {
        [EnumMember]
        None,
        [EnumMember]
        Standard,
        [EnumMember]
        Custom
    }

    public static class Constants
    {
        /// <summary>
        /// Changing this value changes the namespace of every contract and of
        /// ServiceConfiguration.XmlNamespace.
        /// </summary>
        public const string FileOperationsServiceNamespace =
            "http://schemas.fileoperations.example/ws/2014/02/11/JALVIREX";
    }
}
