/*
 * Defines the fault payloads of the v3 contract: a common base with Details and HelpLink, and two
 * derived faults built from their core service counterparts. ProviderFault copies every provider
 * field and takes its help link from the caller. MelvitiaFault copies only Details and leaves
 * HelpLink null.
 */
using System;
using System.IO;

using System.Runtime.Serialization;
using SysPath = System.IO.Path;

namespace Melvitia.Server.Services.DesktopConnectorService.v3.DataContracts
{
/// <summary>
/// Common Fault object
/// </summary>
[DataContract(Namespace = "http://schemas.example/ws/DesktopConnectorService/v3")]
public class CommonFault
{
    [DataMember]
    public string Details { get; set; }
    [DataMember]
    public string HelpLink { get; set; }
}

[DataContract(Namespace = "http://schemas.example/ws/DesktopConnectorService/v3")]
public class ProviderFault : CommonFault
{
    /// <summary>
    /// The parameterless constructors leave every field at its default of null or false.
    /// </summary>
    public ProviderFault()
    {

    }

    /// <summary>
    /// The help link comes from the caller, not from the source fault.
    /// </summary>
    public ProviderFault(Melvitia.Server.Core.Service.ProviderFault source, string helpLink)
    {
        // A null source throws at once rather than producing a fault with every field empty.
        if (source == null)
            throw new ArgumentNullException(paramName: nameof(source));

        Provider = source.Provider;
        Details = source.Details;
        Reason = source.Reason;
        IsAuthenticationFault = source.IsAuthenticationFault;
        UserCancelledAuthentication = source.UserCancelledAuthentication;
        ExpectedErrorSource = source.ExpectedErrorSource;
        ExpectedErrorCode = source.ExpectedErrorCode;
        HelpLink = helpLink;
    }

    [DataMember]
    public string Provider { get; set; }
    [DataMember]
    public string Reason { get; set; }
    [DataMember]
    public bool IsAuthenticationFault { get; set; }
    [DataMember]
    public bool UserCancelledAuthentication { get; set; }
    [DataMember]
    public string ExpectedErrorSource { get; set; }
    [DataMember]
    public string ExpectedErrorCode { get; set; }
}

[DataContract(Namespace = "http://schemas.example/ws/DesktopConnectorService/v3")]
public class MelvitiaFault : CommonFault
{
    public MelvitiaFault() {}

    public MelvitiaFault(Melvitia.Server.Core.Service.MelvitiaFault source)
    {
        if (source == null)
            throw new ArgumentNullException(paramName: nameof(source));

        Details = source.Details;
    }
}
}
