namespace JALVIREX.AddIns.Contracts
{
    public enum ReadWriteEnum
    {
        None,
        Read,
        ReadAndWrite
    }
}
