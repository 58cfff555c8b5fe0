namespace callback.ShellBoost.Core
{
    public enum SB_IN_SYNC_STATE
    {
        SB_IN_SYNC_STATE_NOT_IN_SYNC = 0,
        SB_IN_SYNC_STATE_IN_SYNC = 1,
    }
}
