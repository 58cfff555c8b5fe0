/*
 * Binds the login, token and request-signing interface to a native Windows library through
 * P/Invoke. The constructor asks the library for a service handle, and every instance method
 * passes that handle as the first argument of a native call. String results come back as ANSI
 * character pointers, which IntPtrToString copies into managed strings. Dispose and the finalizer
 * release the handle once and zero it. GetInstance keeps a separate static instance of its own,
 * independent of the one ManagedAdWebService creates with new.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[assembly: InternalsVisibleTo("PdfToRvtMappingCoreTest")]
namespace Autodesk.AdWebservices
{
    public class ManagedAdWebServiceWindows : IManagedAdWebService
	{
		private bool m_IsDisposed;

		/// <summary>
		/// No CharSet is given on these imports, so string arguments are marshaled as ANSI text and
		/// bool returns as a four-byte Win32 BOOL.
		/// </summary>
		[DllImport("AdWebServicesWrapperAPI.dll")]
		public static extern IntPtr CreateWebService();

		[DllImport("AdWebServicesWrapperAPI.dll")]
		public static extern void DisposeWebService(IntPtr pWebServiceObject);

		[DllImport("AdWebServicesWrapperAPI.dll")]
		public static extern void InitializeOAuth2(IntPtr pWebServiceObject,
			Int32 server, string consumerKey, string consumerSecret,
			string oauth2consumerKey, string oauth2consumerSecret,
			string ouath2Scopes);

		[DllImport("AdWebServicesWrapperAPI.dll")]
		public static extern void InitializeOAuth2(IntPtr pWebServiceObject,
			string ouath2Scopes);

		[DllImport("AdWebServicesWrapperAPI.dll")]
		public static extern bool IsLoggedIn(IntPtr pWebServiceObject);

		[DllImport("AdWebServicesWrapperAPI.dll")]
		public static extern bool LogOut(IntPtr pWebServiceObject);

		[DllImport("AdWebServicesWrapperAPI.dll")]
		public static extern bool LogIn(IntPtr pWebServiceObject);

		[DllImport("AdWebServicesWrapperAPI.dll")]
		public static extern bool IsLoginInProgress(IntPtr pWebServiceObject);

		[DllImport("AdWebServicesWrapperAPI.dll")]
		public static extern bool Uninitialize(IntPtr pWebServiceObject);

		/// <summary>
		/// The pointer-returning imports hand back native ANSI strings. The wrappers below only
		/// read them into managed strings, and nothing in this class frees them.
		/// </summary>
		[DllImport("AdWebServicesWrapperAPI.dll")]
		public static extern IntPtr GetOAuth2TokenForLoggedInUser(IntPtr pWebServiceObject, bool refreshToken);

		[DllImport("AdWebServicesWrapperAPI.dll")]
		public static extern IntPtr GetOAuth2AccessToken(IntPtr pWebServiceObject, bool refreshToken);

		[DllImport("AdWebServicesWrapperAPI.dll")]
		public static extern bool RefreshOAuth2Token(IntPtr pWebServiceObject, bool waitToFinish);

		[DllImport("AdWebServicesWrapperAPI.dll")]
		public static extern bool RefreshOAuth1Token(IntPtr pWebServiceObject, bool waitToFinish);

		[DllImport("AdWebServicesWrapperAPI.dll")]
		public static extern IntPtr GetUserInfo(IntPtr pWebServiceObject);

		[DllImport("AdWebServicesWrapperAPI.dll")]
		public static extern IntPtr GetFirstName(IntPtr pWebServiceObject);

		[DllImport("AdWebServicesWrapperAPI.dll")]
		public static extern IntPtr GetLastName(IntPtr pWebServiceObject);

		[DllImport("AdWebServicesWrapperAPI.dll")]
		public static extern IntPtr GetEmail(IntPtr pWebServiceObject);

		[DllImport("AdWebServicesWrapperAPI.dll")]
		public static extern IntPtr GetId(IntPtr pWebServiceObject);

		[DllImport("AdWebServicesWrapperAPI.dll")]
		public static extern IntPtr GetName(IntPtr pWebServiceObject);

        /// <summary>
        /// Mirrors one name/value pair of the native signing call. Structs default to sequential
        /// layout, so the field order must match the native definition.
        /// </summary>
        public struct RequestParam
        {
            public Buffer1 mName;
            public Buffer1 mValue;
        }

        public struct Buffer1
        {
            /// <summary>
            /// SignRequest sets this to the string's Length, its count of UTF-16 characters, for
            /// the same string it stores in mpBuffer.
            /// </summary>
            public int mnSize;
            /// <summary>
            /// A string field in a marshaled struct defaults to an ANSI char pointer, so the native
            /// side receives a copied, null-terminated buffer.
            /// </summary>
            public string mpBuffer;
        }

        [DllImport("AdWebServicesWrapperAPI.dll")]
		public static extern IntPtr SignRequest(IntPtr pWebServiceObject, 
			string url, 
			RequestParam[] requestParams, int requestParamCount
		);

		[DllImport("AdWebServicesWrapperAPI.dll")]
		public static extern bool IsLoginValid(IntPtr pWebServiceObject);

		[DllImport("AdWebServicesWrapperAPI.dll")]
		public static extern bool IsOAuth2TokenAvailable(IntPtr pWebServiceObject);

		[DllImport("AdWebServicesWrapperAPI.dll")]
		public static extern bool IsOAuth2TokenExpired(IntPtr pWebServiceObject);

		[DllImport("AdWebServicesWrapperAPI.dll")]
		public static extern void SetProxyAuthenticationDialogText(IntPtr pWebServiceObject, string caption, string message);

		[DllImport("AdWebServicesWrapperAPI.dll")]
		public static extern IntPtr SignUrlForBrowser(IntPtr pWebServiceObject, string url, bool isEncoded);

		[DllImport("AdWebServicesWrapperAPI.dll")]
		public static extern void SetCurrentLocale(IntPtr pWebServiceObject, string locale);

		[DllImport("AdWebServicesWrapperAPI.dll")]
        public static extern bool RestoreLogin(IntPtr pWebServiceObject);

		[DllImport("AdWebServicesWrapperAPI.dll")]
		public static extern bool SetConfiguration(IntPtr pWebServiceObject, Int32 server,
			string oxygenConsumerKey, string oxygenConsumerSecret,
			string oauth2ConsumerKey, string oauth2ConsumerSecret);

		#region members

		/// <summary>
		/// Native handle used by every instance method. The constructor sets it and Dispose resets
		/// it to IntPtr.Zero.
		/// </summary>
		IntPtr _webService;
		/// <summary>
		/// Backing field for GetInstance, unrelated to the Lazy singleton in ManagedAdWebService.
		/// </summary>
		static ManagedAdWebServiceWindows _instance;

		#endregion

        public void Initialize(int server, string oxygenConsumerKey, string oxygenConsumerSecret, string oauthConsumerKey, string oauthConsumerSecret, string oauth2Scopes)
        {
            ManagedAdWebServiceWindows.InitializeOAuth2(this._webService, server, oxygenConsumerKey, oxygenConsumerSecret, oauthConsumerKey, oauthConsumerSecret, oauth2Scopes);
        }

        public void Initialize(string oauth2Scopes)
		{
            ManagedAdWebServiceWindows.InitializeOAuth2(this._webService, oauth2Scopes);
		}

		public bool IsLoggedIn() 
		{
			return ManagedAdWebServiceWindows.IsLoggedIn(this._webService);
		}
		public string GetOAuth2AccessToken(bool refreshToken)
		{
			return IntPtrToString(ManagedAdWebServiceWindows.GetOAuth2AccessToken(this._webService, refreshToken));
		}
		public string GetOAuth2AccessToken()
		{
			// Behaves the same as the parameterized overload with refreshToken set to true.
			return IntPtrToString(ManagedAdWebServiceWindows.GetOAuth2AccessToken(this._webService, true));
		}
		public bool RestoreLogin() 
		{
			return ManagedAdWebServiceWindows.RestoreLogin(this._webService);
		}
		public bool RefreshOAuth2Token(bool waitToFinish)
		{
			return ManagedAdWebServiceWindows.RefreshOAuth2Token(this._webService, waitToFinish);
		}
		public bool RefreshOAuth1Token(bool waitToFinish)
		{
			return ManagedAdWebServiceWindows.RefreshOAuth1Token(this._webService, waitToFinish);
		}
		public string SignRequest(string url, Dictionary<string, string> queryParams)
		{
            // Count() is the LINQ extension, so a null dictionary throws ArgumentNullException
            // before any native call is made.
            var requestParams = new RequestParam[queryParams.Count()];
            int index = 0;
            // Each key/value pair becomes one RequestParam, in dictionary enumeration order. For
            // {"a":"1","bb":"22"} the array holds sizes 1/1 and 2/2, with the strings themselves
            // as buffers. A null value throws NullReferenceException at value.Length.
            foreach (string key in queryParams.Keys)
            {
                var value = queryParams[key];
                RequestParam param = new RequestParam();
                param.mName.mnSize = key.Length;
                param.mName.mpBuffer = key;
                param.mValue.mnSize = value.Length;
                param.mValue.mpBuffer = value;
                requestParams[index] = param;
                index++;
            }

            // The array and its count are passed together because the native side receives only a
            // pointer to the first element. The result is read with PtrToStringAnsi directly,
            // which returns null for a null pointer.
            return Marshal.PtrToStringAnsi(ManagedAdWebServiceWindows.SignRequest(this._webService, 
                url, requestParams, requestParams.Count()));
        }

        public string SignUrlForBrowser(string url, bool isEncoded)
		{
			return IntPtrToString(ManagedAdWebServiceWindows.SignUrlForBrowser(this._webService, url, isEncoded));
		}

		public bool LogOut() 
		{
			return ManagedAdWebServiceWindows.LogOut(this._webService);
		}

		public bool Uninitialize() 
		{
			return ManagedAdWebServiceWindows.Uninitialize(this._webService);
		}
		
		/// <summary>
		/// Each construction makes its own CreateWebService call and keeps the returned handle.
		/// </summary>
		public ManagedAdWebServiceWindows()
		{
			_webService = CreateWebService();
		}
		
		public bool IsLoginValid() 
		{
			return ManagedAdWebServiceWindows.IsLoginValid(this._webService);
		}
		public bool IsOAuth2TokenAvailable() 
		{
			return ManagedAdWebServiceWindows.IsOAuth2TokenAvailable(this._webService);
		}
		public bool IsOAuth2TokenExpired() 
		{
			return ManagedAdWebServiceWindows.IsOAuth2TokenExpired(this._webService);
		}
		public bool LogIn() 
		{
			return ManagedAdWebServiceWindows.LogIn(this._webService);
		}
		public bool IsLoginInProgress() 
		{
			return ManagedAdWebServiceWindows.IsLoginInProgress(this._webService);
		}
		public string GetOAuth2TokenForLoggedInUser(bool refreshToken)
		{
			return IntPtrToString(ManagedAdWebServiceWindows.GetOAuth2TokenForLoggedInUser(this._webService, refreshToken));
		}
		public ManagedUserInfo GetUserInfo() 
		{
			// Five separate native calls fill the fields. A null pointer from any of them leaves
			// that field null, since PtrToStringAnsi returns null for IntPtr.Zero.
			ManagedUserInfo userInfo = new ManagedUserInfo();
			userInfo.Name = IntPtrToString(
				ManagedAdWebServiceWindows.GetName(this._webService));

            userInfo.Email = IntPtrToString(
				ManagedAdWebServiceWindows.GetEmail(this._webService));

            userInfo.FirstName = IntPtrToString(
				ManagedAdWebServiceWindows.GetFirstName(this._webService));

            userInfo.LastName = IntPtrToString(
				ManagedAdWebServiceWindows.GetLastName(this._webService));

            userInfo.Id = IntPtrToString(
				ManagedAdWebServiceWindows.GetId(this._webService));

			return userInfo;
		}

		public ManagedProxyCredentials GetProxyInfo(string host, int port) 
		{
			ManagedProxyCredentials notImplemented = new ManagedProxyCredentials();
			return notImplemented;
		}

		public void SetProxyAuthenticationDialogText(string caption, string message) 
		{
			ManagedAdWebServiceWindows.SetProxyAuthenticationDialogText(this._webService, caption, message);
		}
		public static ManagedAdWebServiceWindows GetInstance()
		{
			// The instance is created on the first call and returned unchanged on later calls.
			if (_instance == null) 
			{
				_instance = new ManagedAdWebServiceWindows();
			}
			return _instance;
		}

		public void SetConfiguration(int server, string oxygenConsumerKey, string oxygenConsumerSecret,
			string oauth2ConsumerKey, string oauth2ConsumerSecret) 
		{
			ManagedAdWebServiceWindows.SetConfiguration(this._webService, server,
				oxygenConsumerKey, oxygenConsumerSecret, oauth2ConsumerKey, oauth2ConsumerSecret);
		}
		#region helper methods

		private string IntPtrToString(IntPtr ptr)
		{
			// Reads bytes up to the first zero as ANSI text into a new managed string. IntPtr.Zero
			// yields null.
			return Marshal.PtrToStringAnsi(ptr);
		}
		#endregion

		#region IDisposable Members

		public virtual void Dispose()
		{
			Dispose(true);
			// After an explicit Dispose the finalizer is not needed, so it is suppressed.
			GC.SuppressFinalize(this);
		}

		~ManagedAdWebServiceWindows()
		{
			// Runs only if Dispose was never called. It still frees the native handle, because
			// Dispose(bool) does not branch on its argument.
			Dispose(false);
		}

		protected virtual void Dispose(bool disposing)
		{
			// The flag stops DisposeWebService from being called twice on one handle. After
			// disposal, the other methods pass IntPtr.Zero as the handle.
			if (!m_IsDisposed)
			{
				DisposeWebService(this._webService);
				this._webService = IntPtr.Zero;
				m_IsDisposed = true;
			}
		}
		#endregion

	}
}
