using System;
using SWDMProviderCLI;


namespace CaldeLio.SWDMProvider
{
	/// <summary>
	/// Keeps one process-wide Application and engine, both created lazily on first use and without
	/// locking.
	/// </summary>
	public static class DocumentManager
	{
		private static SolidWorks.Interop.swdocumentmgr.SwDMApplication4 swInstance = null;
        private static Application instance = null;

		internal static SolidWorks.Interop.swdocumentmgr.SwDMApplication4 SWInstance
		{
			get
			{
				if (swInstance == null)
				{
					// When startup fails, swInstance stays null and every later access tries all
					// the keys again.
					initialiazeDocumentManager();
				}
				return swInstance;
			}
		}

        public static Application Instance
        {
			get
			{
				if (instance == null)
				{

					instance = new Application(SWInstance);

				}
				return instance;
			}
        }

		/// <summary>
		/// Initializes the document manager.
		/// </summary>
		private static void initialiazeDocumentManager()
		{
			swInstance = null;

			try
			{
				// Get the license key string array and loop through
				// all keys until succesful load of Document Manager
				// Application object.
				string[] licenseStrings = LoadResources();

				// Keys are tried from the last index down, and the first one that yields an
				// application wins.
				for (int i = licenseStrings.Length - 1; i >= 0; i--)
				{
					swInstance = getSWApplcation(licenseStrings[i]);

					if (swInstance != null)
					{
						break;
					}
				}
			}
			catch
			{ }


			if (swInstance == null)
			{
				throw new CaldeLio.SWDMProvider.Exceptions.DocumentManagerApplicationException(
				  "Failed to get Document Manager Application object.");
			}
		}

		/// <summary>
		/// Gets the SW application.
		/// </summary>
		/// <param name="licenseKey">The license key.</param>
		/// <returns></returns>
		private static SolidWorks.Interop.swdocumentmgr.SwDMApplication4 getSWApplcation(string licenseKey)
		{

			try
			{				// Create Document Manager Application.  CLSID and CreateInstance                
				Guid clsid = new Guid("00AB5D8D-2B8F-416B-9761-92FACC8872BE");
				object FormTypeObj = Activator.CreateInstance(Type.GetTypeFromCLSID(clsid));
				SolidWorks.Interop.swdocumentmgr.SwDMClassFactory FactoryObject = (SolidWorks.Interop.swdocumentmgr.SwDMClassFactory)FormTypeObj;
				
				// A rejected key gives null through the "as" cast or an exception caught below;
				// both send the loop on to the next key.
				return FactoryObject.GetApplication(licenseKey) as SolidWorks.Interop.swdocumentmgr.SwDMApplication4;

			}

			catch
			{
				return null;
			}
		}
      
        /// <summary> 
		/// Loads the Document Manager license keys.
		/// </summary>
		private static string[] LoadResources()
		{
			CLILib lib = new CLILib();
			// The key count comes from the native helper; a count of zero gives an empty array, so
			// no key is tried.
			int t = lib.ProvideNum();
			string[] file = new string[t];

            // Loop in case more than one license key is used.
            for (int iNextKey = file.Length - 1;
                iNextKey >= 0; iNextKey--)
            {
				file[iNextKey] = lib.Provide(iNextKey);
			}

			return file;
		}

	}
}
