namespace JALVIREX.AddInFramework.FileOperationProviders.ProviderContracts {
    /// <summary>
    /// A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resource() {
        }
        
        /// <summary>
        /// Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("JALVIREX.AddInFramework.FileOperationProviders.ProviderContracts.Resource", typeof(Resource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        /// Overrides the current thread's CurrentUICulture property for all
        /// resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string CfgTypeEx_DefaultMustBeOneOfTheOptions {
            get {
                return ResourceManager.GetString("CfgTypeEx_DefaultMustBeOneOfTheOptions", resourceCulture);
            }
        }
        
        internal static string CfgTypeEx_OptionsCannotBeEmpty {
            get {
                return ResourceManager.GetString("CfgTypeEx_OptionsCannotBeEmpty", resourceCulture);
            }
        }
        
        internal static string CfgTypeEx_ValueMustBeOneOfTheOptions {
            get {
                return ResourceManager.GetString("CfgTypeEx_ValueMustBeOneOfTheOptions", resourceCulture);
            }
        }
        
        internal static string IntegerCfgEx_DefaultMustBeInRange {
            get {
                return ResourceManager.GetString("IntegerCfgEx_DefaultMustBeInRange", resourceCulture);
            }
        }
        
        internal static string IntegerCfgEx_MinCannotBiggerThanMax {
            get {
                return ResourceManager.GetString("IntegerCfgEx_MinCannotBiggerThanMax", resourceCulture);
            }
        }
        
        internal static string IntegerCfgEx_ValueMustBeInRange {
            get {
                return ResourceManager.GetString("IntegerCfgEx_ValueMustBeInRange", resourceCulture);
            }
        }
    }
}
