namespace JALVIREX.AddIns.Contracts
{
    public enum PropertyDataType
    {
        Bool,
        Integer,
        String
    }
}
