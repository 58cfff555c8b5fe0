namespace nsoftware.core
{
    internal interface INetcodeEvents
    {
        void FireProgress(int percentDone);
    }
}
