namespace Autodesk.Http
{
    /// <summary>
    /// The program a client's requests say they come from, sent as their User-Agent ("App/Version").
    /// </summary>
    public sealed class UserAgentInfo
    {
        public string App { get; set; }

        public string Version { get; set; }

        public override string ToString() => string.IsNullOrEmpty(Version) ? App : $"{App}/{Version}";
    }
}
