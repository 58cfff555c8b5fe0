namespace callback.ShellBoost.Core.Utilities
{
    public enum PHCM
    {
        PHCM_APPLICATION_DEFAULT = 0,
        PHCM_DISGUISE_PLACEHOLDER = 1,
        PHCM_EXPOSE_PLACEHOLDERS = 2,
    }
}
