/*
 * Single-method contract for resolving an invalid login state.
 */
namespace Melvitia.Applications.Tray.SingleSignOn
{
    internal interface IInvalidLoginStateResolver
    {
        void InvalidLoginStateResolver();
    }
}
