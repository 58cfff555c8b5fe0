namespace JALVIREX.AddIns.Contracts
{
    public enum DataTypeEnum
    {
        Bool,
        Numeric,
        String,
        DateTime,
        Image
    }
}
