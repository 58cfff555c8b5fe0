namespace callback.ShellBoost.Core
{
    public enum SB_PIN_STATE
    {
        SB_PIN_STATE_UNSPECIFIED = 0,
        SB_PIN_STATE_PINNED = 1,
        SB_PIN_STATE_UNPINNED = 2,
        SB_PIN_STATE_EXCLUDED = 3,
        SB_PIN_STATE_INHERIT = 4,
    }
}
