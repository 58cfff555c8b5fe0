namespace CloudFileApi
{
    public interface IRequestInfoFactory
    {
        IRequestInfo Create(string normalizedPath);
    }
}
