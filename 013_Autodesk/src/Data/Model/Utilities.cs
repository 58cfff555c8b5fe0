using System.IO;
using System.Net;
using System.Text;
using Autodesk.Model.Results;

namespace Autodesk.Data.Model
{
	public static class Utilities
	{
		#region Public Methods

		/// <summary>
		/// This method will connect to the KSP security mechanism to acquire an acces token for use by OSS
		/// </summary>
		/// <param name="Key">The API Key provided to the consumer</param>
		/// <param name="SecretKey">The secret key required to authenticate with OSS</param>
		/// <param name="Scope">The scope in which permissions will be given to the consumer if successfully authenticated</param>
		/// <param name="AuthenticationEndpoint">The URL to the KPS server responsible for authentication</param>
		/// <returns></returns>
		public static string DefaultAuthenticate(string Key, string SecretKey, string Scope = "", string AuthenticationEndpoint = "https://developer.api.autodesk.com/authentication/v1/authenticate")
		{
			AuthenticationEndpoint = OSS_SDK.HostSetting.Apply(AuthenticationEndpoint);
			// Fallback returned when the request fails: a bearer response with an empty access
			// token and expiry 1.
			string objReturn = "{\"token_type\":\"Bearer\",\"expires_in\":1,\"access_token\":\"\"}\r\n";

			Result objResult = new Result();

			try
			{

				string strPostData;
				HttpWebRequest req = (HttpWebRequest)WebRequest.Create(AuthenticationEndpoint);

				if(string.IsNullOrEmpty(Scope))
				{
					// The scope parameter is appended only when a scope is given.
					strPostData = "client_id=" + WebUtility.UrlEncode(Key) + "&client_secret=" + WebUtility.UrlEncode(SecretKey) + "&grant_type=client_credentials";
				}
				else
				{
					strPostData = "client_id=" + WebUtility.UrlEncode(Key) + "&client_secret=" + WebUtility.UrlEncode(SecretKey) + "&grant_type=client_credentials" + "&scope=" + WebUtility.UrlEncode(Scope);
				}

				// ContentLength below must equal this byte count, so it is taken from the encoded
				// array rather than from the string.
				byte[] formitembytes = Encoding.ASCII.GetBytes(strPostData);

				req.Method = "POST";
				req.ContentType = "application/x-www-form-urlencoded";
				req.ContentLength = formitembytes.Length;

				using(Stream stOut = req.GetRequestStream())
				{
					// Send the data.
					stOut.Write(formitembytes, 0, formitembytes.Length);
				}

				using(var resp = (HttpWebResponse)req.GetResponse())
				{
					using(var sr = resp.GetResponseStream())
					{
						var reader = new StreamReader(sr);
						var striReaderIn = reader.ReadToEnd();

						// Returns the service's raw response body as text, without parsing it.
						return striReaderIn;
					}
				}
			}
			catch(System.Exception e)
			{
				objResult.Description = e.Message;
			}

			return objReturn;
		}

		/// <summary>
		/// Method used over rest endpoints to generate a static security token for development purposes.
		/// </summary>
		/// <param name="Token">The token provided by OSS as a successful authentication request</param>
		/// <returns></returns>
		public static string DefaultAuthenticate(string Token)
		{
			// Wraps a token the caller already has in the same JSON shape as a real response, with
			// expiry 10.
			return "{\"token_type\":\"Bearer\",\"expires_in\":10,\"access_token\":\"" + Token + "\"}\r\n";
		}

	    #endregion Public Methods

        #region Enum

        public enum ACMHeaderType
        {
            Namespace = 0,
            CheckGroups = 1,
            Groups = 2,
        }

        #endregion Enum
    }
}
