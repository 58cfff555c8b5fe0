namespace Melvitia.RemoteFileSystem.Forma.Integration.DM.V1
{
    /// <summary>
    /// Holds provided rules for name block property
    /// </summary>
    /// <param name="AttributeId">server side identifier of block property</param>
    /// <param name="Optional">property is optional</param>
    internal readonly record struct NameBlockRuleRequest(int AttributeId, bool Optional);
}
