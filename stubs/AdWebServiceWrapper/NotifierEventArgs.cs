// Stand-in for AdWebServiceWrapper.NotifierEventArgs (the sign-in web service wrapper can't be had):
// a change of the sign-in state.
using System;

namespace AdWebServiceWrapper
{
    public enum UserLoginState
    {
        None,
        LoggedOut,
        LoggedIn,
        TokenRefreshed,
        AccountCreated,
    }

    public sealed class NotifierEventArgs : EventArgs
    {
        private readonly UserLoginState _state;

        public NotifierEventArgs(UserLoginState state)
        {
            _state = state;
        }

        public UserLoginState GetStatus() => _state;
    }
}
