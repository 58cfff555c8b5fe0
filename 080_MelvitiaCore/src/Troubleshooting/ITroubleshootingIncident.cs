namespace Melvitia.Core.Troubleshooting
{
    /// <summary>One item the troubleshooter shows.</summary>
    public interface ITroubleshootingIncident
    {
        string Name { get; }
    }
}
