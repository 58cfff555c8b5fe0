namespace nsoftware.core
{
    internal interface ICbshellboostEvents
    {
        void FireError(int errorCode, string description);
    }
}
