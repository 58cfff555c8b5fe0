/*
 * Records login and logout activity, each call carrying a free-form outcome string.
 */
namespace Melvitia.Core.ActivityLogger
{
    public interface IAuthActivityLogger
    {
        void LogLogin(string outcome);
        void LogLogout(string outcome);
    }
}
