/*
 * Exposes one process-wide login and request-signing object whose methods pass straight through to
 * a platform backend created in the private constructor. GetInstance builds that object on first
 * use through a Lazy wrapper. Disposing the object releases the backend and replaces the Lazy, so
 * the next GetInstance call builds a fresh object with a fresh backend. On any platform other than
 * Windows the constructor throws, so GetInstance fails there.
 */
namespace Autodesk.AdWebservices
{
	using System;
	using System.Collections.Generic;
	using System.Security;
	using System.Runtime.InteropServices;

	public class ManagedAdWebService : IDisposable
	{
        /// <summary>
        /// This field is static and not readonly because Dispose swaps in a new Lazy. The default
        /// Lazy mode runs the factory once per Lazy even under concurrent first access, and an
        /// exception from the factory is cached and rethrown on each later read of Value.
        /// </summary>
        private static Lazy<ManagedAdWebService> _lazy = new Lazy<ManagedAdWebService>(() => new ManagedAdWebService());

        private readonly IManagedAdWebService webservice;

		private bool m_IsDisposed;

        private ManagedAdWebService()
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                webservice = new ManagedAdWebServiceWindows();
            }
            else
            {
                throw new PlatformNotSupportedException();
            }
        }

        public static ManagedAdWebService GetInstance()
        {
            return _lazy.Value;
        }

        public void Initialize(int server, string oxygenConsumerKey, string oxygenConsumerSecret, string oauthConsumerKey, string oauthConsumerSecret, string oauth2Scopes)
        {
            webservice.Initialize(server, oxygenConsumerKey, oxygenConsumerSecret, oauthConsumerKey, oauthConsumerSecret, oauth2Scopes);
        }

		public void Initialize(string oauth2Scopes)
		{
            webservice.Initialize(oauth2Scopes);
		}

		public bool IsLoggedIn() 
		{
			return webservice.IsLoggedIn();
		}

		public bool RestoreLogin() 
        {
            return webservice.RestoreLogin();
		}
		
		public string GetOAuth2AccessToken(bool refreshToken)
		{
            return webservice.GetOAuth2AccessToken(refreshToken);
		}

		/// <summary>
		/// This overload passes true as refreshToken to the backend's parameterized form.
		/// </summary>
		public string GetOAuth2AccessToken()
		{
            return webservice.GetOAuth2AccessToken(true);
		}

		public bool RefreshOAuth2Token(bool waitToFinish)
		{
            return webservice.RefreshOAuth2Token(waitToFinish);
		}

		public bool RefreshOAuth1Token(bool waitToFinish)
		{
            return webservice.RefreshOAuth1Token(waitToFinish);
		}

		public string SignRequest(string url, Dictionary<string, string> queryParams) 
		{
            return webservice.SignRequest(url, queryParams);
		}

		public string SignUrlForBrowser(string url, bool isEncoded)
		{
            return webservice.SignUrlForBrowser(url, isEncoded);
		}

		public bool LogOut() 
		{
            return webservice.LogOut();
		}

		public bool Uninitialize() 
		{
            return webservice.Uninitialize();
		}

		public bool IsLoginValid() 
		{
            return webservice.IsLoginValid();
		}

		public bool IsOAuth2TokenAvailable() 
		{
            return webservice.IsOAuth2TokenAvailable();
		}

		public bool IsOAuth2TokenExpired() 
		{
            return webservice.IsOAuth2TokenExpired();
		}

		public bool LogIn() 
		{
            return webservice.LogIn();
		}

		public bool IsLoginInProgress() 
		{
            return webservice.IsLoginInProgress();
		}

		public string GetOAuth2TokenForLoggedInUser(bool refreshToken)
		{
            return webservice.GetOAuth2TokenForLoggedInUser(refreshToken);
		}

		public ManagedUserInfo GetUserInfo() 
		{
            return webservice.GetUserInfo();
		}

		public ManagedProxyCredentials GetProxyInfo(string host, int port) 
		{
			return new ManagedProxyCredentials();
		}

		public void SetProxyAuthenticationDialogText(string caption, string message) 
		{
            webservice.SetProxyAuthenticationDialogText(caption, message);
		}

		public void SetConfiguration(int server, string oxygenConsumerKey, string oxygenConsumerSecret,
			string oauth2ConsumerKey, string oauth2ConsumerSecret) 
		{
            webservice.SetConfiguration(server, oxygenConsumerKey, oxygenConsumerSecret,
                oauth2ConsumerKey, oauth2ConsumerSecret);
		}

		#region IDisposable Members

		/// <summary>
		/// Disposing the shared instance releases its native handle; GetInstance then makes a new
		/// instance rather than returning this disposed one.
		/// </summary>
		public virtual void Dispose()
		{
			Dispose(true);
			// Once Dispose(true) has run the finalizer has no work left, so suppressing it avoids
			// a second Dispose(false) pass.
			GC.SuppressFinalize(this);
		}

		~ManagedAdWebService()
		{
			// When called from the finalizer, only the flag is set and the backend object is not
			// touched here. The backend releases its native handle in its own finalizer.
			Dispose(false);
		}

		protected virtual void Dispose(bool disposing)
		{
			// The flag makes repeated Dispose calls no-ops, so the backend is released and the
			// Lazy is replaced at most once per instance.
			if (!m_IsDisposed)
			{
				if (disposing)
				{
                    webservice.Dispose();
                    // References obtained earlier from GetInstance still point at this object,
                    // whose backend has now been released.
                    _lazy = new Lazy<ManagedAdWebService>(() => new ManagedAdWebService());
				}
				m_IsDisposed = true;
			}
		}
		#endregion
	}
}
