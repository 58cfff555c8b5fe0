namespace JALVIREX.AddIns.Protobufs
{
    internal interface ISerializer
    {
        byte[] Serialize(object obj);

        T Deserialize<T>(byte[] bytes) where T : class;
    }
}
