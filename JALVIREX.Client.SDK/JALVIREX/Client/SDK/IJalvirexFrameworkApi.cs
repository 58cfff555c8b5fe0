namespace JALVIREX.Client.SDK
{
    /// <summary>The core's result cache switch.</summary>
    public interface IJalvirexFrameworkApi
    {
        bool IsCacheEnabled();

        void EnableCache();

        void DisableCache();
    }
}
