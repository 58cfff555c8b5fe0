namespace Melvitia.Server.Core.Utils
{
    public interface IRequestValidator
    {
    }
}
