namespace CloudFileApi
{
    /// <summary>The pin state of a placeholder; the values are those of the Cloud Files API's CF_PIN_STATE.</summary>
    public enum PinState
    {
        PIN_STATE_UNSPECIFIED = 0,
        PIN_STATE_PINNED = 1,
        PIN_STATE_UNPINNED = 2,
        PIN_STATE_EXCLUDED = 3,
        PIN_STATE_INHERIT = 4
    }
}
