namespace Melvitia.Branding.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Melvitia.Branding.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string CDX {
            get { return ResourceManager.GetString("CDX", resourceCulture); }
        }

        public static string ProductName {
            get { return ResourceManager.GetString("ProductName", resourceCulture); }
        }

        public static string ProductNameAppData {
            get { return ResourceManager.GetString("ProductNameAppData", resourceCulture); }
        }

        public static string ProductNameShort {
            get { return ResourceManager.GetString("ProductNameShort", resourceCulture); }
        }
    }
}
