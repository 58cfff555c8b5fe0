namespace callback.ShellBoost.Core.WindowsShell
{
    /// <summary>Contains values that identify all IDs in the system.</summary>
    public static class FOLDERTYPEID
    {
        /// <summary>FOLDERTYPEID_Invalid "{57807898-8C4F-4462-BB63-71042380B109}"</summary>
        public static readonly System.Guid FOLDERTYPEID_Invalid = new System.Guid("{57807898-8c4f-4462-bb63-71042380b109}");
        /// <summary>FOLDERTYPEID_Generic "{5C4F28B5-F869-4E84-8E60-F11DB97C5CC7}"</summary>
        public static readonly System.Guid FOLDERTYPEID_Generic = new System.Guid("{5c4f28b5-f869-4e84-8e60-f11db97c5cc7}");
        /// <summary>FOLDERTYPEID_GenericSearchResults "{7FDE1A1E-8B31-49A5-93B8-6BE14CFA4943}"</summary>
        public static readonly System.Guid FOLDERTYPEID_GenericSearchResults = new System.Guid("{7fde1a1e-8b31-49a5-93b8-6be14cfa4943}");
        /// <summary>FOLDERTYPEID_GenericLibrary "{5F4EAB9A-6833-4F61-899D-31CF46979D49}"</summary>
        public static readonly System.Guid FOLDERTYPEID_GenericLibrary = new System.Guid("{5f4eab9a-6833-4f61-899d-31cf46979d49}");
        /// <summary>FOLDERTYPEID_Documents "{7D49D726-3C21-4F05-99AA-FDC2C9474656}"</summary>
        public static readonly System.Guid FOLDERTYPEID_Documents = new System.Guid("{7d49d726-3c21-4f05-99aa-fdc2c9474656}");
        /// <summary>FOLDERTYPEID_Pictures "{B3690E58-E961-423B-B687-386EBFD83239}"</summary>
        public static readonly System.Guid FOLDERTYPEID_Pictures = new System.Guid("{b3690e58-e961-423b-b687-386ebfd83239}");
        /// <summary>FOLDERTYPEID_Music "{94D6DDCC-4A68-4175-A374-BD584A510B78}"</summary>
        public static readonly System.Guid FOLDERTYPEID_Music = new System.Guid("{94d6ddcc-4a68-4175-a374-bd584a510b78}");
        /// <summary>FOLDERTYPEID_Videos "{5FA96407-7E77-483C-AC93-691D05850DE8}"</summary>
        public static readonly System.Guid FOLDERTYPEID_Videos = new System.Guid("{5fa96407-7e77-483c-ac93-691d05850de8}");
        /// <summary>FOLDERTYPEID_UserFiles "{CD0FC69B-71E2-46E5-9690-5BCD9F57AAB3}"</summary>
        public static readonly System.Guid FOLDERTYPEID_UserFiles = new System.Guid("{CD0FC69B-71E2-46e5-9690-5BCD9F57AAB3}");
        /// <summary>FOLDERTYPEID_UsersLibraries "{C4D98F09-6124-4FE0-9942-826416082DA9}"</summary>
        public static readonly System.Guid FOLDERTYPEID_UsersLibraries = new System.Guid("{C4D98F09-6124-4fe0-9942-826416082DA9}");
        /// <summary>FOLDERTYPEID_OtherUsers "{B337FD00-9DD5-4635-A6D4-DA33FD102B7A}"</summary>
        public static readonly System.Guid FOLDERTYPEID_OtherUsers = new System.Guid("{B337FD00-9DD5-4635-A6D4-DA33FD102B7A}");
        /// <summary>FOLDERTYPEID_PublishedItems "{7F2F5B96-FF74-41DA-AFD8-1C78A5F3AEA2}"</summary>
        public static readonly System.Guid FOLDERTYPEID_PublishedItems = new System.Guid("{7F2F5B96-FF74-41da-AFD8-1C78A5F3AEA2}");
        /// <summary>FOLDERTYPEID_Communications "{91475FE5-586B-4EBA-8D75-D17434B8CDF6}"</summary>
        public static readonly System.Guid FOLDERTYPEID_Communications = new System.Guid("{91475fe5-586b-4eba-8d75-d17434b8cdf6}");
        /// <summary>FOLDERTYPEID_Contacts "{DE2B70EC-9BF7-4A93-BD3D-243F7881D492}"</summary>
        public static readonly System.Guid FOLDERTYPEID_Contacts = new System.Guid("{de2b70ec-9bf7-4a93-bd3d-243f7881d492}");
        /// <summary>FOLDERTYPEID_StartMenu "{EF87B4CB-F2CE-4785-8658-4CA6C63E38C6}"</summary>
        public static readonly System.Guid FOLDERTYPEID_StartMenu = new System.Guid("{ef87b4cb-f2ce-4785-8658-4ca6c63e38c6}");
        /// <summary>FOLDERTYPEID_RecordedTV "{5557A28F-5DA6-4F83-8809-C2C98A11A6FA}"</summary>
        public static readonly System.Guid FOLDERTYPEID_RecordedTV = new System.Guid("{5557a28f-5da6-4f83-8809-c2c98a11a6fa}");
        /// <summary>FOLDERTYPEID_SavedGames "{D0363307-28CB-4106-9F23-2956E3E5E0E7}"</summary>
        public static readonly System.Guid FOLDERTYPEID_SavedGames = new System.Guid("{d0363307-28cb-4106-9f23-2956e3e5e0e7}");
        /// <summary>FOLDERTYPEID_OpenSearch "{8FAF9629-1980-46FF-8023-9DCEAB9C3EE3}"</summary>
        public static readonly System.Guid FOLDERTYPEID_OpenSearch = new System.Guid("{8faf9629-1980-46ff-8023-9dceab9c3ee3}");
        /// <summary>FOLDERTYPEID_SearchConnector "{982725EE-6F47-479E-B447-812BFA7D2E8F}"</summary>
        public static readonly System.Guid FOLDERTYPEID_SearchConnector = new System.Guid("{982725ee-6f47-479e-b447-812bfa7d2e8f}");
        /// <summary>FOLDERTYPEID_AccountPictures "{DB2A5D8F-06E6-4007-ABA6-AF877D526EA6}"</summary>
        public static readonly System.Guid FOLDERTYPEID_AccountPictures = new System.Guid("{db2a5d8f-06e6-4007-aba6-af877d526ea6}");
        /// <summary>FOLDERTYPEID_Games "{B689B0D0-76D3-4CBB-87F7-585D0E0CE070}"</summary>
        public static readonly System.Guid FOLDERTYPEID_Games = new System.Guid("{b689b0d0-76d3-4cbb-87f7-585d0e0ce070}");
        /// <summary>FOLDERTYPEID_ControlPanelCategory "{DE4F0660-FA10-4B8F-A494-068B20B22307}"</summary>
        public static readonly System.Guid FOLDERTYPEID_ControlPanelCategory = new System.Guid("{de4f0660-fa10-4b8f-a494-068b20b22307}");
        /// <summary>FOLDERTYPEID_ControlPanelClassic "{0C3794F3-B545-43AA-A329-C37430C58D2A}"</summary>
        public static readonly System.Guid FOLDERTYPEID_ControlPanelClassic = new System.Guid("{0c3794f3-b545-43aa-a329-c37430c58d2a}");
        /// <summary>FOLDERTYPEID_Printers "{2C7BBEC6-C844-4A0A-91FA-CEF6F59CFDA1}"</summary>
        public static readonly System.Guid FOLDERTYPEID_Printers = new System.Guid("{2c7bbec6-c844-4a0a-91fa-cef6f59cfda1}");
        /// <summary>FOLDERTYPEID_RecycleBin "{D6D9E004-CD87-442B-9D57-5E0AEB4F6F72}"</summary>
        public static readonly System.Guid FOLDERTYPEID_RecycleBin = new System.Guid("{d6d9e004-cd87-442b-9d57-5e0aeb4f6f72}");
        /// <summary>FOLDERTYPEID_SoftwareExplorer "{D674391B-52D9-4E07-834E-67C98610F39D}"</summary>
        public static readonly System.Guid FOLDERTYPEID_SoftwareExplorer = new System.Guid("{d674391b-52d9-4e07-834e-67c98610f39d}");
        /// <summary>FOLDERTYPEID_CompressedFolder "{80213E82-BCFD-4C4F-8817-BB27601267A9}"</summary>
        public static readonly System.Guid FOLDERTYPEID_CompressedFolder = new System.Guid("{80213e82-bcfd-4c4f-8817-bb27601267a9}");
        /// <summary>FOLDERTYPEID_NetworkExplorer "{25CC242B-9A7C-4F51-80E0-7A2928FEBE42}"</summary>
        public static readonly System.Guid FOLDERTYPEID_NetworkExplorer = new System.Guid("{25CC242B-9A7C-4f51-80E0-7A2928FEBE42}");
        /// <summary>FOLDERTYPEID_Searches "{0B0BA2E3-405F-415E-A6EE-CAD625207853}"</summary>
        public static readonly System.Guid FOLDERTYPEID_Searches = new System.Guid("{0b0ba2e3-405f-415e-a6ee-cad625207853}");
        /// <summary>FOLDERTYPEID_SearchHome "{834D8A44-0974-4ED6-866E-F203D80B3810}"</summary>
        public static readonly System.Guid FOLDERTYPEID_SearchHome = new System.Guid("{834d8a44-0974-4ed6-866e-f203d80b3810}");
        /// <summary>FOLDERTYPEID_StorageProviderGeneric "{4F01EBC5-2385-41F2-A28E-2C5C91FB56E0}"</summary>
        public static readonly System.Guid FOLDERTYPEID_StorageProviderGeneric = new System.Guid("{4F01EBC5-2385-41f2-A28E-2C5C91FB56E0}");
        /// <summary>FOLDERTYPEID_StorageProviderDocuments "{DD61BD66-70E8-48DD-9655-65C5E1AAC2D1}"</summary>
        public static readonly System.Guid FOLDERTYPEID_StorageProviderDocuments = new System.Guid("{DD61BD66-70E8-48dd-9655-65C5E1AAC2D1}");
        /// <summary>FOLDERTYPEID_StorageProviderPictures "{71D642A9-F2B1-42CD-AD92-EB9300C7CC0A}"</summary>
        public static readonly System.Guid FOLDERTYPEID_StorageProviderPictures = new System.Guid("{71D642A9-F2B1-42cd-AD92-EB9300C7CC0A}");
        /// <summary>FOLDERTYPEID_StorageProviderMusic "{672ECD7E-AF04-4399-875C-0290845B6247}"</summary>
        public static readonly System.Guid FOLDERTYPEID_StorageProviderMusic = new System.Guid("{672ECD7E-AF04-4399-875C-0290845B6247}");
        /// <summary>FOLDERTYPEID_StorageProviderVideos "{51294DA1-D7B1-485B-9E9A-17CFFE33E187}"</summary>
        public static readonly System.Guid FOLDERTYPEID_StorageProviderVideos = new System.Guid("{51294DA1-D7B1-485b-9E9A-17CFFE33E187}");
        /// <summary>FOLDERTYPEID_Home "{24CCB8A6-C45A-477D-B940-3382B9225668}"</summary>
        public static readonly System.Guid FOLDERTYPEID_Home = new System.Guid("{24ccb8a6-c45a-477d-b940-3382b9225668}");
    }
}
