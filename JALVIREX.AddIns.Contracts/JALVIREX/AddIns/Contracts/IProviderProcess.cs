namespace JALVIREX.AddIns.Contracts
{
    /// <summary>The add-in process itself, as the host sees it.</summary>
    public interface IProviderProcess
    {
        bool ShutDown();
    }
}
