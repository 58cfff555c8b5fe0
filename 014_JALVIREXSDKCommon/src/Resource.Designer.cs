namespace JALVIREX.SDK.Common {
    using System;
    
    
    /// <summary>
    ///   Klasa zasobu wymagająca ścisłego typowania itp.
    /// </summary>
    // Wygenerowano automatycznie za pomocą narzędzia StronglyTypedResourceBuilder
    // Klasa została wygenerowana za pośrednictwem narzędzia, takiego jak ResGen lub Visual Studio.
    // Aby dodać lub usunąć składową, należy edytować plik ResX i ponownie uruchomić narzędzie ResGen
    // z opcją /str lub ponownie utworzyć projekt programu Visual Studio.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resource() {
        }
        
        /// <summary>
        ///   Zwraca buforowaną wystąpienie ResourceManager używane przez tę klasę.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("JALVIREX.SDK.Common.Resource", typeof(Resource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Przesłania właściwości CurrentUICulture bieżącego wątku dla wszystkich
        ///   przypadków wyszukiwania zasobów za pomocą tej klasy zasobu wymaganego typu.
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
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Attempt to read an configuration was not successful. Unauthorized Access
        /// Exception occured. Please check user permissions and try again.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ConfigEx_UnauthorizedAccess {
            get {
                return ResourceManager.GetString("ConfigEx_UnauthorizedAccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Read configuration file failed. Content root not found..
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ConfigFileLocationNotSetUp {
            get {
                return ResourceManager.GetString("ConfigFileLocationNotSetUp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Name of configuration file is missing or incorrect..
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ConfigFileNameNotSupplied {
            get {
                return ResourceManager.GetString("ConfigFileNameNotSupplied", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Execption raised during loading configuration collection {0} {1}.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ConfigurationLoadException {
            get {
                return ResourceManager.GetString("ConfigurationLoadException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Configuration file: &apos;{0}&apos; is missing or empty..
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ConfigurationNotFoundException {
            get {
                return ResourceManager.GetString("ConfigurationNotFoundException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Attempt to read configuration was not successful. Parse Exception
        /// occurred. Check configuration validity..
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ConfigurationParseException {
            get {
                return ResourceManager.GetString("ConfigurationParseException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak PropertyDataType {0} is not supported..
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string CustomPropertyDataTypeNotSupported {
            get {
                return ResourceManager.GetString("CustomPropertyDataTypeNotSupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Custom property {0} is not supported..
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string CustomPropertyNotSupported {
            get {
                return ResourceManager.GetString("CustomPropertyNotSupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak DataType {0} is not supported..
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string DataTypeNotSupported {
            get {
                return ResourceManager.GetString("DataTypeNotSupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak File not found..
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string FileNotFound {
            get {
                return ResourceManager.GetString("FileNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak File Operation Provider configuration not found. Source: &apos;{0}&apos;. Profile: &apos;{1}&apos;..
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string FOPConfigNotFoundException {
            get {
                return ResourceManager.GetString("FOPConfigNotFoundException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Application.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_APPLICATION {
            get {
                return ResourceManager.GetString("ID_APPLICATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Application version.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_APPLICATION_VERSION {
            get {
                return ResourceManager.GetString("ID_APPLICATION_VERSION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Attachment names.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_ATTACHMENT_NAMES {
            get {
                return ResourceManager.GetString("ID_ATTACHMENT_NAMES", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Author.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_AUTHOR {
            get {
                return ResourceManager.GetString("ID_AUTHOR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Authority.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_AUTHORITY {
            get {
                return ResourceManager.GetString("ID_AUTHORITY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Category.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_CATEGORY {
            get {
                return ResourceManager.GetString("ID_CATEGORY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak CC Address.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_CC_ADDRESS {
            get {
                return ResourceManager.GetString("ID_CC_ADDRESS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak CC Name.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_CC_NAME {
            get {
                return ResourceManager.GetString("ID_CC_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Characters count.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_CHAR_COUNT {
            get {
                return ResourceManager.GetString("ID_CHAR_COUNT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Checked By.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_CHECKED_BY {
            get {
                return ResourceManager.GetString("ID_CHECKED_BY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Comments.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_COMMENTS {
            get {
                return ResourceManager.GetString("ID_COMMENTS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Company.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_COMPANY {
            get {
                return ResourceManager.GetString("ID_COMPANY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Compressed.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_COMPRESSED_STATUS {
            get {
                return ResourceManager.GetString("ID_COMPRESSED_STATUS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Contents.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_CONTENTS {
            get {
                return ResourceManager.GetString("ID_CONTENTS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Conversation ID.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_CONVERSATION_ID {
            get {
                return ResourceManager.GetString("ID_CONVERSATION_ID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Coordinate projection radius.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_COORDINATEPROJECTIONRADIUS {
            get {
                return ResourceManager.GetString("ID_COORDINATEPROJECTIONRADIUS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Coordinate system.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_COORDINATESYSTEM {
            get {
                return ResourceManager.GetString("ID_COORDINATESYSTEM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Coordinate type.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_COORDINATETYPE {
            get {
                return ResourceManager.GetString("ID_COORDINATETYPE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Cost.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_COST {
            get {
                return ResourceManager.GetString("ID_COST", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak CostCenter.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_COST_CENTER {
            get {
                return ResourceManager.GetString("ID_COST_CENTER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Created time.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_CREATED_TIME {
            get {
                return ResourceManager.GetString("ID_CREATED_TIME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Creation date.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_CREATION_DATE {
            get {
                return ResourceManager.GetString("ID_CREATION_DATE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Database ID.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_DATABASE_ID {
            get {
                return ResourceManager.GetString("ID_DATABASE_ID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Date checked.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_DATE_CHECKED {
            get {
                return ResourceManager.GetString("ID_DATE_CHECKED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Date created.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_DATE_CREATED {
            get {
                return ResourceManager.GetString("ID_DATE_CREATED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Date engr approved.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_DATE_ENGR_APPROVED {
            get {
                return ResourceManager.GetString("ID_DATE_ENGR_APPROVED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Description.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_DESCRIPTION {
            get {
                return ResourceManager.GetString("ID_DESCRIPTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak DesignStatus.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_DESIGN_STATUS {
            get {
                return ResourceManager.GetString("ID_DESIGN_STATUS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak DesignedBy.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_DESIGNER {
            get {
                return ResourceManager.GetString("ID_DESIGNER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Design point.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_DESIGNPOINT {
            get {
                return ResourceManager.GetString("ID_DESIGNPOINT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Dimepost.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_DIMAPOST {
            get {
                return ResourceManager.GetString("ID_DIMAPOST", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Blk.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_DIMBLK {
            get {
                return ResourceManager.GetString("ID_DIMBLK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Blk1.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_DIMBLK1 {
            get {
                return ResourceManager.GetString("ID_DIMBLK1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Blk2.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_DIMBLK2 {
            get {
                return ResourceManager.GetString("ID_DIMBLK2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Dimpost.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_DIMPOST {
            get {
                return ResourceManager.GetString("ID_DIMPOST", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Document sub type.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_DOC_SUB_TYPE {
            get {
                return ResourceManager.GetString("ID_DOC_SUB_TYPE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Document sub type name.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_DOC_SUB_TYPE_NAME {
            get {
                return ResourceManager.GetString("ID_DOC_SUB_TYPE_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Dose level correction.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_DOSEALEVELCORRECTION {
            get {
                return ResourceManager.GetString("ID_DOSEALEVELCORRECTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Dwg creator name.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_DWG_CREATOR_NAME {
            get {
                return ResourceManager.GetString("ID_DWG_CREATOR_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Dwg creator version.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_DWG_CREATOR_VERSION {
            get {
                return ResourceManager.GetString("ID_DWG_CREATOR_VERSION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Dwg type.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_DWG_TYPE {
            get {
                return ResourceManager.GetString("ID_DWG_TYPE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Edit time.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_EDIT_TIME {
            get {
                return ResourceManager.GetString("ID_EDIT_TIME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Engineer.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_ENGINEER {
            get {
                return ResourceManager.GetString("ID_ENGINEER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Engr approved by.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_ENGR_APPROVED_BY {
            get {
                return ResourceManager.GetString("ID_ENGR_APPROVED_BY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak External Property Revision.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_EXTERNAL_PROPERTY_REVISION {
            get {
                return ResourceManager.GetString("ID_EXTERNAL_PROPERTY_REVISION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak File size.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_FILE_SIZE {
            get {
                return ResourceManager.GetString("ID_FILE_SIZE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak From Address.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_FROM_ADDRESS {
            get {
                return ResourceManager.GetString("ID_FROM_ADDRESS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak From Name.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_FROM_NAME {
            get {
                return ResourceManager.GetString("ID_FROM_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak GEORSSFEATURETAG.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_GEORSS {
            get {
                return ResourceManager.GetString("ID_GEORSS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Groupname.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_GROUPNAME {
            get {
                return ResourceManager.GetString("ID_GROUPNAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Has attachments.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_HAS_ATTACHMENTS {
            get {
                return ResourceManager.GetString("ID_HAS_ATTACHMENTS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak HeaderDescription.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_HEADER_DESCRIPTION {
            get {
                return ResourceManager.GetString("ID_HEADER_DESCRIPTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak HeaderStatus.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_HEADER_STATUS {
            get {
                return ResourceManager.GetString("ID_HEADER_STATUS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Hidden count.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_HIDDEN_COUNT {
            get {
                return ResourceManager.GetString("ID_HIDDEN_COUNT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Horizontal units.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_HORIZONTALUNITS {
            get {
                return ResourceManager.GetString("ID_HORIZONTALUNITS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Horizontal unit scale.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_HORIZONTALUNITSCALE {
            get {
                return ResourceManager.GetString("ID_HORIZONTALUNITSCALE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak HyperlinkBase.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_HYPERLINKBASE {
            get {
                return ResourceManager.GetString("ID_HYPERLINKBASE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Is Content.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_IS_CONTENT {
            get {
                return ResourceManager.GetString("ID_IS_CONTENT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak ListItem name.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_ITEM_NAME {
            get {
                return ResourceManager.GetString("ID_ITEM_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak ListItem name prefix.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_ITEM_NAME_PREFIX {
            get {
                return ResourceManager.GetString("ID_ITEM_NAME_PREFIX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Keywords.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_KEYWORDS {
            get {
                return ResourceManager.GetString("ID_KEYWORDS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Kind.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_KIND {
            get {
                return ResourceManager.GetString("ID_KIND", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Last author.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_LAST_AUTHOR {
            get {
                return ResourceManager.GetString("ID_LAST_AUTHOR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Last printed.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_LAST_PRINTED {
            get {
                return ResourceManager.GetString("ID_LAST_PRINTED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Last saved time.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_LAST_SAVED_TIME {
            get {
                return ResourceManager.GetString("ID_LAST_SAVED_TIME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Last Write.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_LAST_WRITE {
            get {
                return ResourceManager.GetString("ID_LAST_WRITE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Layer name.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_LAYERNAME {
            get {
                return ResourceManager.GetString("ID_LAYERNAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Layout name.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_LAYOUTNAME {
            get {
                return ResourceManager.GetString("ID_LAYOUTNAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Lines count.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_LINE_COUNT {
            get {
                return ResourceManager.GetString("ID_LINE_COUNT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Linetype comments.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_LINETYPECOMMENTS {
            get {
                return ResourceManager.GetString("ID_LINETYPECOMMENTS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Linetype name.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_LINETYPENAME {
            get {
                return ResourceManager.GetString("ID_LINETYPENAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Links dirty.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_LINKS_DIRTY {
            get {
                return ResourceManager.GetString("ID_LINKS_DIRTY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Location.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_LOCATION {
            get {
                return ResourceManager.GetString("ID_LOCATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Machine format.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_MACHINE_FORMAT {
            get {
                return ResourceManager.GetString("ID_MACHINE_FORMAT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Manager.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_MANAGER {
            get {
                return ResourceManager.GetString("ID_MANAGER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Manufacturer.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_MANUFACTURER {
            get {
                return ResourceManager.GetString("ID_MANUFACTURER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Material.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_MATERIAL {
            get {
                return ResourceManager.GetString("ID_MATERIAL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Material Assignments Missing.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_MATERIAL_MISS_ASSIGNMENTS {
            get {
                return ResourceManager.GetString("ID_MATERIAL_MISS_ASSIGNMENTS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Material Assigned MultiLple Times.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_MATERIAL_MULTI_ASSIGNED {
            get {
                return ResourceManager.GetString("ID_MATERIAL_MULTI_ASSIGNED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Medium clip count.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_MEDIA_CLIP_COUNT {
            get {
                return ResourceManager.GetString("ID_MEDIA_CLIP_COUNT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Menu.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_MENU {
            get {
                return ResourceManager.GetString("ID_MENU", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Mfg approved by.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_MFG_APPROVED_BY {
            get {
                return ResourceManager.GetString("ID_MFG_APPROVED_BY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Mfg date approved.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_MFG_DATE_APPROVED {
            get {
                return ResourceManager.GetString("ID_MFG_DATE_APPROVED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak MULTILINESTYLETAG.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_MULTILINESTYLENAME {
            get {
                return ResourceManager.GetString("ID_MULTILINESTYLENAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Name.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_NAME {
            get {
                return ResourceManager.GetString("ID_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Named object name.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_NAMEDOBJECTNAME {
            get {
                return ResourceManager.GetString("ID_NAMEDOBJECTNAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak North direction.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_NORTHDIRECTION {
            get {
                return ResourceManager.GetString("ID_NORTHDIRECTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak North direction vector.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_NORTHDIRECTIONVECTOR {
            get {
                return ResourceManager.GetString("ID_NORTHDIRECTIONVECTOR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Note count.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_NOTE_COUNT {
            get {
                return ResourceManager.GetString("ID_NOTE_COUNT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak ObservationCoverage.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_OBSERVATIONCOVERAGE {
            get {
                return ResourceManager.GetString("ID_OBSERVATIONCOVERAGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak ObservationFrom.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_OBSERVATIONFROM {
            get {
                return ResourceManager.GetString("ID_OBSERVATIONFROM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak ObservationTo.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_OBSERVATIONTO {
            get {
                return ResourceManager.GetString("ID_OBSERVATIONTO", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Page count.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_PAGE_COUNT {
            get {
                return ResourceManager.GetString("ID_PAGE_COUNT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Paragraph count.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_PARAGRAPH_COUNT {
            get {
                return ResourceManager.GetString("ID_PARAGRAPH_COUNT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Part Icon.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_PART_ICON {
            get {
                return ResourceManager.GetString("ID_PART_ICON", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Part Number.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_PART_NUMBER {
            get {
                return ResourceManager.GetString("ID_PART_NUMBER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Part Property Revision.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_PART_PROPERTY_REVISION {
            get {
                return ResourceManager.GetString("ID_PART_PROPERTY_REVISION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Plotsettings name.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_PLOTSETTINGSNAME {
            get {
                return ResourceManager.GetString("ID_PLOTSETTINGSNAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Presentation target.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_PRESENTATION_TARGET {
            get {
                return ResourceManager.GetString("ID_PRESENTATION_TARGET", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Primary Date.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_PRIMARY_DATE {
            get {
                return ResourceManager.GetString("ID_PRIMARY_DATE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Project.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_PROJECT {
            get {
                return ResourceManager.GetString("ID_PROJECT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Project name.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_PROJECTNAME {
            get {
                return ResourceManager.GetString("ID_PROJECTNAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Prt File Type.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_PRT_FILE_TYPE {
            get {
                return ResourceManager.GetString("ID_PRT_FILE_TYPE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Received date.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_RECEIVED_DATE {
            get {
                return ResourceManager.GetString("ID_RECEIVED_DATE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Reference point.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_REFERENCEPOINT {
            get {
                return ResourceManager.GetString("ID_REFERENCEPOINT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Rev number.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_REV_NUMBER {
            get {
                return ResourceManager.GetString("ID_REV_NUMBER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Revision ID.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_REVISION_ID {
            get {
                return ResourceManager.GetString("ID_REVISION_ID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Scale.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_SCALE {
            get {
                return ResourceManager.GetString("ID_SCALE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Scale factor.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_SCALEFACTOR {
            get {
                return ResourceManager.GetString("ID_SCALEFACTOR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Sea level elevation.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_SEALEVELELEVATION {
            get {
                return ResourceManager.GetString("ID_SEALEVELELEVATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Security.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_SECURITY {
            get {
                return ResourceManager.GetString("ID_SECURITY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Sent date.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_SENT_DATE {
            get {
                return ResourceManager.GetString("ID_SENT_DATE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Slide count.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_SLIDE_COUNT {
            get {
                return ResourceManager.GetString("ID_SLIDE_COUNT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak StandardsOrganization.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_STANDARDS_ORGANIZATION {
            get {
                return ResourceManager.GetString("ID_STANDARDS_ORGANIZATION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Status.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_STATUS {
            get {
                return ResourceManager.GetString("ID_STATUS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Stock number.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_STOCK_NUMBER {
            get {
                return ResourceManager.GetString("ID_STOCK_NUMBER", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Stylesheet.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_STYLESHEET {
            get {
                return ResourceManager.GetString("ID_STYLESHEET", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Subject.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_SUBJECT {
            get {
                return ResourceManager.GetString("ID_SUBJECT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Template.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_TEMPLATE {
            get {
                return ResourceManager.GetString("ID_TEMPLATE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Thumbnail.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_THUMBNAIL {
            get {
                return ResourceManager.GetString("ID_THUMBNAIL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Title.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_TITLE {
            get {
                return ResourceManager.GetString("ID_TITLE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak To Address.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_TO_ADDRESS {
            get {
                return ResourceManager.GetString("ID_TO_ADDRESS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak To Name.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_TO_NAME {
            get {
                return ResourceManager.GetString("ID_TO_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Prt Mgmt PartNumber.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_UNIQUE_PRT_ID {
            get {
                return ResourceManager.GetString("ID_UNIQUE_PRT_ID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak UpDirection.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_UPDIRECTION {
            get {
                return ResourceManager.GetString("ID_UPDIRECTION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak User status.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_USER_STATUS {
            get {
                return ResourceManager.GetString("ID_USER_STATUS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Vendor.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_VENDOR {
            get {
                return ResourceManager.GetString("ID_VENDOR", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Version.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_VERSION {
            get {
                return ResourceManager.GetString("ID_VERSION", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Vertical units.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_VERTICALUNITS {
            get {
                return ResourceManager.GetString("ID_VERTICALUNITS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Vertical unit scale.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_VERTICALUNITSCALE {
            get {
                return ResourceManager.GetString("ID_VERTICALUNITSCALE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak View name.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_VIEWNAME {
            get {
                return ResourceManager.GetString("ID_VIEWNAME", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Web link.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_WEB_LINK {
            get {
                return ResourceManager.GetString("ID_WEB_LINK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Word count.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ID_WORD_COUNT {
            get {
                return ResourceManager.GetString("ID_WORD_COUNT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Required parameter: ID is missing or empty..
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string IdFieldIsEmpty {
            get {
                return ResourceManager.GetString("IdFieldIsEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Supplied id is not valid..
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string InvalidId {
            get {
                return ResourceManager.GetString("InvalidId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Known Property Set is missing Default string. .
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string KnownPropSetDefaultAttributeMissingEx {
            get {
                return ResourceManager.GetString("KnownPropSetDefaultAttributeMissingEx", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Exit Provider Process.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string OperationPropDesc_OperationExitProviderProcess {
            get {
                return ResourceManager.GetString("OperationPropDesc_OperationExitProviderProcess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Check if File was edited.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string OperationPropDesc_OperationFileEditedCheck {
            get {
                return ResourceManager.GetString("OperationPropDesc_OperationFileEditedCheck", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Prepare files for read.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string OperationPropDesc_OperationPrepareFilesForRead {
            get {
                return ResourceManager.GetString("OperationPropDesc_OperationPrepareFilesForRead", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Prepare files for write.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string OperationPropDesc_OperationPrepareFilesForWrite {
            get {
                return ResourceManager.GetString("OperationPropDesc_OperationPrepareFilesForWrite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Update files.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string OperationPropDesc_OperationUpdateReferencesRoot {
            get {
                return ResourceManager.GetString("OperationPropDesc_OperationUpdateReferencesRoot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Auto check thumbnail source from non-graphical sources.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string PropDesc_CheckThumbnailSource {
            get {
                return ResourceManager.GetString("PropDesc_CheckThumbnailSource", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Save of {0} property has failed, as is has not been defined in configuration..
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string PropertyDefinitionCannotBeFound {
            get {
                return ResourceManager.GetString("PropertyDefinitionCannotBeFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Property Service configuration not found. Source: &apos;{0}&apos;. Profile: &apos;{1}&apos;..
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string PropSvcConfigNotFoundException {
            get {
                return ResourceManager.GetString("PropSvcConfigNotFoundException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak propertyManagers and filePropertyManagerExtensions parameters must have same length..
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ProvPropMgrMustBeSameLengthEx {
            get {
                return ResourceManager.GetString("ProvPropMgrMustBeSameLengthEx", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Provider {0} does not support spotting and updating this property.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string ReadOnlyProperty {
            get {
                return ResourceManager.GetString("ReadOnlyProperty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Reference Service configuration not found. Source: &apos;{0}&apos;. Profile: &apos;{1}&apos;..
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string RefSvcConfigNotFoundException {
            get {
                return ResourceManager.GetString("RefSvcConfigNotFoundException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Provider {0} does not support spotting and updating this property.
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string RestrictedAccessProperty {
            get {
                return ResourceManager.GetString("RestrictedAccessProperty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Unknown Property Set is missing Default string. .
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string UnknownPropSetDefaultAttributeMissingEx {
            get {
                return ResourceManager.GetString("UnknownPropSetDefaultAttributeMissingEx", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Odwołuje się do ciągu szukanego jak Save of {0} property has failed. Provider does not support updating this property..
        ///   Szuka zlokalizowanego ciągu.
        /// </summary>
        internal static string UpdatePropertyNotSupported {
            get {
                return ResourceManager.GetString("UpdatePropertyNotSupported", resourceCulture);
            }
        }
    }
}
