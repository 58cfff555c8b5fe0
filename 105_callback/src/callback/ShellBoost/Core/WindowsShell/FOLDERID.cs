namespace callback.ShellBoost.Core.WindowsShell
{
    /// <summary>Contains values that identify all IDs in the system.</summary>
    public static class FOLDERID
    {
        /// <summary>SavedGames service constant "{4C5C32FF-BB9D-43B0-B5B4-2D72E54EAAA4}"</summary>
        public static readonly System.Guid FOLDERID_SavedGames = new System.Guid("4c5c32ff-bb9d-43b0-b5b4-2d72e54eaaa4");
        /// <summary>ProgramFilesCommon service constant "{F7F1ED05-9F6D-47A2-AAAE-29D317C6F066}"</summary>
        public static readonly System.Guid FOLDERID_ProgramFilesCommon = new System.Guid("f7f1ed05-9f6d-47a2-aaae-29d317c6f066");
        /// <summary>UserProgramFilesCommon service constant "{BCBD3057-CA5C-4622-B42D-BC56DB0AE516}"</summary>
        public static readonly System.Guid FOLDERID_UserProgramFilesCommon = new System.Guid("bcbd3057-ca5c-4622-b42d-bc56db0ae516");
        /// <summary>Templates service constant "{A63293E8-664E-48DB-A079-DF759E0509F7}"</summary>
        public static readonly System.Guid FOLDERID_Templates = new System.Guid("a63293e8-664e-48db-a079-df759e0509f7");
        /// <summary>UsersLibraries service constant "{A302545D-DEFF-464B-ABE8-61C8648D939B}"</summary>
        public static readonly System.Guid FOLDERID_UsersLibraries = new System.Guid("a302545d-deff-464b-abe8-61c8648d939b");
        /// <summary>Screenshots service constant "{B7BEDE81-DF94-4682-A7D8-57A52620B86F}"</summary>
        public static readonly System.Guid FOLDERID_Screenshots = new System.Guid("b7bede81-df94-4682-a7d8-57a52620b86f");
        /// <summary>Desktop service constant "{B4BFCC3A-DB2C-424C-B029-7FE99A87C641}"</summary>
        public static readonly System.Guid FOLDERID_Desktop = new System.Guid("b4bfcc3a-db2c-424c-b029-7fe99a87c641");
        /// <summary>AppDataDocuments service constant "{7BE16610-1F7F-44AC-BFF0-83E15F2FFCA1}"</summary>
        public static readonly System.Guid FOLDERID_AppDataDocuments = new System.Guid("7be16610-1f7f-44ac-bff0-83e15f2ffca1");
        /// <summary>SkyDrive service constant "{A52BBA46-E9E1-435F-B3D9-28DAA648C0F6}"</summary>
        public static readonly System.Guid FOLDERID_SkyDrive = new System.Guid("a52bba46-e9e1-435f-b3d9-28daa648c0f6");
        /// <summary>UserProfiles service constant "{0762D272-C50A-4BB0-A382-697DCD729B80}"</summary>
        public static readonly System.Guid FOLDERID_UserProfiles = new System.Guid("0762d272-c50a-4bb0-a382-697dcd729b80");
        /// <summary>AccountPictures service constant "{008CA0B1-55B4-4C56-B8A8-4DE4B299D3BE}"</summary>
        public static readonly System.Guid FOLDERID_AccountPictures = new System.Guid("008ca0b1-55b4-4c56-b8a8-4de4b299d3be");
        /// <summary>ImplicitAppShortcuts service constant "{BCB5256F-79F6-4CEE-B725-DC34E402FD46}"</summary>
        public static readonly System.Guid FOLDERID_ImplicitAppShortcuts = new System.Guid("bcb5256f-79f6-4cee-b725-dc34e402fd46");
        /// <summary>Links service constant "{BFB9D5E0-C6A9-404C-B2B2-AE6DB6AF4968}"</summary>
        public static readonly System.Guid FOLDERID_Links = new System.Guid("bfb9d5e0-c6a9-404c-b2b2-ae6db6af4968");
        /// <summary>SearchMAPI service constant "{98EC0E18-2098-4D44-8644-66979315A281}"</summary>
        public static readonly System.Guid FOLDERID_SEARCH_MAPI = new System.Guid("98ec0e18-2098-4d44-8644-66979315a281");
        /// <summary>MusicLibrary service constant "{2112AB0A-C86A-4FFE-A368-0DE96E47012E}"</summary>
        public static readonly System.Guid FOLDERID_MusicLibrary = new System.Guid("2112ab0a-c86a-4ffe-a368-0de96e47012e");
        /// <summary>GameTasks service constant "{054FAE61-4DD8-4787-80B6-090220C4B700}"</summary>
        public static readonly System.Guid FOLDERID_GameTasks = new System.Guid("054fae61-4dd8-4787-80b6-090220c4b700");
        /// <summary>Music service constant "{4BD8D571-6D19-48D3-BE97-422220080E43}"</summary>
        public static readonly System.Guid FOLDERID_Music = new System.Guid("4bd8d571-6d19-48d3-be97-422220080e43");
        /// <summary>PublicMusic service constant "{3214FAB5-9757-4298-BB61-92A9DEAA44FF}"</summary>
        public static readonly System.Guid FOLDERID_PublicMusic = new System.Guid("3214fab5-9757-4298-bb61-92a9deaa44ff");
        /// <summary>HomeGroup service constant "{52528A6B-B9E3-4ADD-B60D-588C2DBA842D}"</summary>
        public static readonly System.Guid FOLDERID_HomeGroup = new System.Guid("52528a6b-b9e3-4add-b60d-588c2dba842d");
        /// <summary>RoamingTiles service constant "{00BCFC5A-ED94-4E48-96A1-3F6217F21990}"</summary>
        public static readonly System.Guid FOLDERID_RoamingTiles = new System.Guid("00bcfc5a-ed94-4e48-96a1-3f6217f21990");
        /// <summary>UserPinned service constant "{9E3995AB-1F9C-4F13-B827-48B24B6C7174}"</summary>
        public static readonly System.Guid FOLDERID_UserPinned = new System.Guid("9e3995ab-1f9c-4f13-b827-48b24b6c7174");
        /// <summary>NetworkFolder service constant "{D20BEEC4-5CA8-4905-AE3B-BF251EA09B53}"</summary>
        public static readonly System.Guid FOLDERID_NetworkFolder = new System.Guid("d20beec4-5ca8-4905-ae3b-bf251ea09b53");
        /// <summary>PublicLibraries service constant "{48DAF80B-E6CF-4F4E-B800-0E69D84EE384}"</summary>
        public static readonly System.Guid FOLDERID_PublicLibraries = new System.Guid("48daf80b-e6cf-4f4e-b800-0e69d84ee384");
        /// <summary>PrintHood service constant "{9274BD8D-CFD1-41C3-B35E-B13F55A758F4}"</summary>
        public static readonly System.Guid FOLDERID_PrintHood = new System.Guid("9274bd8d-cfd1-41c3-b35e-b13f55a758f4");
        /// <summary>CurrentAppMods service constant "{3DB40B20-2A30-4DBE-917E-771DD21DD099}"</summary>
        public static readonly System.Guid FOLDERID_CurrentAppMods = new System.Guid("3db40b20-2a30-4dbe-917e-771dd21dd099");
        /// <summary>SendTo service constant "{8983036C-27C0-404B-8F08-102D10DCFD74}"</summary>
        public static readonly System.Guid FOLDERID_SendTo = new System.Guid("8983036c-27c0-404b-8f08-102d10dcfd74");
        /// <summary>Fonts service constant "{FD228CB7-AE11-4AE3-864C-16F3910AB8FE}"</summary>
        public static readonly System.Guid FOLDERID_Fonts = new System.Guid("fd228cb7-ae11-4ae3-864c-16f3910ab8fe");
        /// <summary>ProgramFilesX86 service constant "{7C5A40EF-A0FB-4BFC-874A-C0F2E0B9FA8E}"</summary>
        public static readonly System.Guid FOLDERID_ProgramFilesX86 = new System.Guid("7c5a40ef-a0fb-4bfc-874a-c0f2e0b9fa8e");
        /// <summary>AppsFolder service constant "{1E87508D-89C2-42F0-8A7E-645A0F50CA58}"</summary>
        public static readonly System.Guid FOLDERID_AppsFolder = new System.Guid("1e87508d-89c2-42f0-8a7e-645a0f50ca58");
        /// <summary>Documents service constant "{FDD39AD0-238F-46AF-ADB4-6C85480369C7}"</summary>
        public static readonly System.Guid FOLDERID_Documents = new System.Guid("fdd39ad0-238f-46af-adb4-6c85480369c7");
        /// <summary>ProgramFilesCommonX86 service constant "{DE974D24-D9C6-4D3E-BF91-F4455120B917}"</summary>
        public static readonly System.Guid FOLDERID_ProgramFilesCommonX86 = new System.Guid("de974d24-d9c6-4d3e-bf91-f4455120b917");
        /// <summary>CommonStartMenu service constant "{A4115719-D62E-491D-AA7C-E74B8BE3B067}"</summary>
        public static readonly System.Guid FOLDERID_CommonStartMenu = new System.Guid("a4115719-d62e-491d-aa7c-e74b8be3b067");
        /// <summary>Pictures service constant "{33E28130-4E1E-4676-835A-98395C3BC3BB}"</summary>
        public static readonly System.Guid FOLDERID_Pictures = new System.Guid("33e28130-4e1e-4676-835a-98395c3bc3bb");
        /// <summary>InternetFolder service constant "{4D9F7874-4E0C-4904-967B-40B0D20C3E4B}"</summary>
        public static readonly System.Guid FOLDERID_InternetFolder = new System.Guid("4d9f7874-4e0c-4904-967b-40b0d20c3e4b");
        /// <summary>OriginalImages service constant "{2C36C0AA-5812-4B87-BFD0-4CD0DFB19B39}"</summary>
        public static readonly System.Guid FOLDERID_OriginalImages = new System.Guid("2c36c0aa-5812-4b87-bfd0-4cd0dfb19b39");
        /// <summary>SyncResultsFolder service constant "{289A9A43-BE44-4057-A41B-587A76D7E7F9}"</summary>
        public static readonly System.Guid FOLDERID_SyncResultsFolder = new System.Guid("289a9a43-be44-4057-a41b-587a76d7e7f9");
        /// <summary>Startup service constant "{B97D20BB-F46A-4C97-BA10-5E3608430854}"</summary>
        public static readonly System.Guid FOLDERID_Startup = new System.Guid("b97d20bb-f46a-4c97-ba10-5e3608430854");
        /// <summary>StartMenu service constant "{625B53C3-AB48-4EC1-BA1F-A1EF4146FC19}"</summary>
        public static readonly System.Guid FOLDERID_StartMenu = new System.Guid("625b53c3-ab48-4ec1-ba1f-a1ef4146fc19");
        /// <summary>CDBurning service constant "{9E52AB10-F80D-49DF-ACB8-4330F5687855}"</summary>
        public static readonly System.Guid FOLDERID_CDBurning = new System.Guid("9e52ab10-f80d-49df-acb8-4330f5687855");
        /// <summary>SavedPicturesLibrary service constant "{E25B5812-BE88-4BD9-94B0-29233477B6C3}"</summary>
        public static readonly System.Guid FOLDERID_SavedPicturesLibrary = new System.Guid("e25b5812-be88-4bd9-94b0-29233477b6c3");
        /// <summary>SystemX86 service constant "{D65231B0-B2F1-4857-A4CE-A8E7C6EA7D27}"</summary>
        public static readonly System.Guid FOLDERID_SystemX86 = new System.Guid("d65231b0-b2f1-4857-a4ce-a8e7c6ea7d27");
        /// <summary>QuickLaunch service constant "{52A4F021-7B75-48A9-9F6B-4B87A210BC8F}"</summary>
        public static readonly System.Guid FOLDERID_QuickLaunch = new System.Guid("52a4f021-7b75-48a9-9f6b-4b87a210bc8f");
        /// <summary>UserProgramFiles service constant "{5CD7AEE2-2219-4A67-B85D-6C9CE15660CB}"</summary>
        public static readonly System.Guid FOLDERID_UserProgramFiles = new System.Guid("5cd7aee2-2219-4a67-b85d-6c9ce15660cb");
        /// <summary>ResourceDir service constant "{8AD10C31-2ADB-4296-A8F7-E4701232C972}"</summary>
        public static readonly System.Guid FOLDERID_ResourceDir = new System.Guid("8ad10c31-2adb-4296-a8f7-e4701232c972");
        /// <summary>DevelopmentFiles service constant "{DBE8E08E-3053-4BBC-B183-2A7B2B191E59}"</summary>
        public static readonly System.Guid FOLDERID_DevelopmentFiles = new System.Guid("dbe8e08e-3053-4bbc-b183-2a7b2b191e59");
        /// <summary>CommonStartup service constant "{82A5EA35-D9CD-47C5-9629-E15D2F714E6E}"</summary>
        public static readonly System.Guid FOLDERID_CommonStartup = new System.Guid("82a5ea35-d9cd-47c5-9629-e15d2f714e6e");
        /// <summary>AllAppMods service constant "{7AD67899-66AF-43BA-9156-6AAD42E6C596}"</summary>
        public static readonly System.Guid FOLDERID_AllAppMods = new System.Guid("7ad67899-66af-43ba-9156-6aad42e6c596");
        /// <summary>Videos service constant "{18989B1D-99B5-455B-841C-AB7C74E4DDFC}"</summary>
        public static readonly System.Guid FOLDERID_Videos = new System.Guid("18989b1d-99b5-455b-841c-ab7c74e4ddfc");
        /// <summary>PublicRingtones service constant "{E555AB60-153B-4D17-9F04-A5FE99FC15EC}"</summary>
        public static readonly System.Guid FOLDERID_PublicRingtones = new System.Guid("e555ab60-153b-4d17-9f04-a5fe99fc15ec");
        /// <summary>AppCaptures service constant "{EDC0FE71-98D8-4F4A-B920-C8DC133CB165}"</summary>
        public static readonly System.Guid FOLDERID_AppCaptures = new System.Guid("edc0fe71-98d8-4f4a-b920-c8dc133cb165");
        /// <summary>Programs service constant "{A77F5D77-2E2B-44C3-A6A2-ABA601054A51}"</summary>
        public static readonly System.Guid FOLDERID_Programs = new System.Guid("a77f5d77-2e2b-44c3-a6a2-aba601054a51");
        /// <summary>RecordedCalls service constant "{2F8B40C2-83ED-48EE-B383-A1F157EC6F9A}"</summary>
        public static readonly System.Guid FOLDERID_RecordedCalls = new System.Guid("2f8b40c2-83ed-48ee-b383-a1f157ec6f9a");
        /// <summary>CommonStartMenuPlaces service constant "{A440879F-87A0-4F7D-B700-0207B966194A}"</summary>
        public static readonly System.Guid FOLDERID_CommonStartMenuPlaces = new System.Guid("a440879f-87a0-4f7d-b700-0207b966194a");
        /// <summary>SavedSearches service constant "{7D1D3A04-DEBB-4115-95CF-2F29DA2920DA}"</summary>
        public static readonly System.Guid FOLDERID_SavedSearches = new System.Guid("7d1d3a04-debb-4115-95cf-2f29da2920da");
        /// <summary>AddNewPrograms service constant "{DE61D971-5EBC-4F02-A3A9-6C82895E5C04}"</summary>
        public static readonly System.Guid FOLDERID_AddNewPrograms = new System.Guid("de61d971-5ebc-4f02-a3a9-6c82895e5c04");
        /// <summary>LocalAppDataLow service constant "{A520A1A4-1780-4FF6-BD18-167343C5AF16}"</summary>
        public static readonly System.Guid FOLDERID_LocalAppDataLow = new System.Guid("a520a1a4-1780-4ff6-bd18-167343c5af16");
        /// <summary>OneDrive service constant "{A52BBA46-E9E1-435F-B3D9-28DAA648C0F6}"</summary>
        public static readonly System.Guid FOLDERID_OneDrive = new System.Guid("a52bba46-e9e1-435f-b3d9-28daa648c0f6");
        /// <summary>VideosLibrary service constant "{491E922F-5643-4AF4-A7EB-4E7A138D8174}"</summary>
        public static readonly System.Guid FOLDERID_VideosLibrary = new System.Guid("491e922f-5643-4af4-a7eb-4e7a138d8174");
        /// <summary>NetHood service constant "{C5ABBF53-E17F-4121-8900-86626FC2C973}"</summary>
        public static readonly System.Guid FOLDERID_NetHood = new System.Guid("c5abbf53-e17f-4121-8900-86626fc2c973");
        /// <summary>History service constant "{D9DC8A3B-B784-432E-A781-5A1130A75963}"</summary>
        public static readonly System.Guid FOLDERID_History = new System.Guid("d9dc8a3b-b784-432e-a781-5a1130a75963");
        /// <summary>SearchCSC service constant "{EE32E446-31CA-4ABA-814F-A5EBD2FD6D5E}"</summary>
        public static readonly System.Guid FOLDERID_SEARCH_CSC = new System.Guid("ee32e446-31ca-4aba-814f-a5ebd2fd6d5e");
        /// <summary>Windows service constant "{F38BF404-1D43-42F2-9305-67DE0B28FC23}"</summary>
        public static readonly System.Guid FOLDERID_Windows = new System.Guid("f38bf404-1d43-42f2-9305-67de0b28fc23");
        /// <summary>CommonTemplates service constant "{B94237E7-57AC-4347-9151-B08C6C32D1F7}"</summary>
        public static readonly System.Guid FOLDERID_CommonTemplates = new System.Guid("b94237e7-57ac-4347-9151-b08c6c32d1f7");
        /// <summary>HomeGroupCurrentUser service constant "{9B74B6A3-0DFD-4F11-9E78-5F7800F2E772}"</summary>
        public static readonly System.Guid FOLDERID_HomeGroupCurrentUser = new System.Guid("9b74b6a3-0dfd-4f11-9e78-5f7800f2e772");
        /// <summary>LocalPictures service constant "{0DDD015D-B06C-45D5-8C4C-F59713854639}"</summary>
        public static readonly System.Guid FOLDERID_LocalPictures = new System.Guid("0ddd015d-b06c-45d5-8c4c-f59713854639");
        /// <summary>SyncManagerFolder service constant "{43668BF8-C14E-49B2-97C9-747784D784B7}"</summary>
        public static readonly System.Guid FOLDERID_SyncManagerFolder = new System.Guid("43668bf8-c14e-49b2-97c9-747784d784b7");
        /// <summary>SyncSetupFolder service constant "{0F214138-B1D3-4A90-BBA9-27CBC0C5389A}"</summary>
        public static readonly System.Guid FOLDERID_SyncSetupFolder = new System.Guid("0f214138-b1d3-4a90-bba9-27cbc0c5389a");
        /// <summary>PicturesLibrary service constant "{A990AE9F-A03B-4E80-94BC-9912D7504104}"</summary>
        public static readonly System.Guid FOLDERID_PicturesLibrary = new System.Guid("a990ae9f-a03b-4e80-94bc-9912d7504104");
        /// <summary>Downloads service constant "{374DE290-123F-4565-9164-39C4925E467B}"</summary>
        public static readonly System.Guid FOLDERID_Downloads = new System.Guid("374de290-123f-4565-9164-39c4925e467b");
        /// <summary>ControlPanelFolder service constant "{82A74AEB-AEB4-465C-A014-D097EE346D63}"</summary>
        public static readonly System.Guid FOLDERID_ControlPanelFolder = new System.Guid("82a74aeb-aeb4-465c-a014-d097ee346d63");
        /// <summary>ProgramFilesCommonX64 service constant "{6365D5A7-0F0D-45E5-87F6-0DA56B6A4F7D}"</summary>
        public static readonly System.Guid FOLDERID_ProgramFilesCommonX64 = new System.Guid("6365d5a7-0f0d-45e5-87f6-0da56b6a4f7d");
        /// <summary>PublicDownloads service constant "{3D644C9B-1FB8-4F30-9B45-F670235F79C0}"</summary>
        public static readonly System.Guid FOLDERID_PublicDownloads = new System.Guid("3d644c9b-1fb8-4f30-9b45-f670235f79c0");
        /// <summary>Playlists service constant "{DE92C1C7-837F-4F69-A3BB-86E631204A23}"</summary>
        public static readonly System.Guid FOLDERID_Playlists = new System.Guid("de92c1c7-837f-4f69-a3bb-86e631204a23");
        /// <summary>SkyDriveCameraRoll service constant "{767E6811-49CB-4273-87C2-20F355E1085B}"</summary>
        public static readonly System.Guid FOLDERID_SkyDriveCameraRoll = new System.Guid("767e6811-49cb-4273-87c2-20f355e1085b");
        /// <summary>LocalDocuments service constant "{F42EE2D3-909F-4907-8871-4C22FC0BF756}"</summary>
        public static readonly System.Guid FOLDERID_LocalDocuments = new System.Guid("f42ee2d3-909f-4907-8871-4c22fc0bf756");
        /// <summary>SamplePictures service constant "{C4900540-2379-4C75-844B-64E6FAF8716B}"</summary>
        public static readonly System.Guid FOLDERID_SamplePictures = new System.Guid("c4900540-2379-4c75-844b-64e6faf8716b");
        /// <summary>PublicGameTasks service constant "{DEBF2536-E1A8-4C59-B6A2-414586476AEA}"</summary>
        public static readonly System.Guid FOLDERID_PublicGameTasks = new System.Guid("debf2536-e1a8-4c59-b6a2-414586476aea");
        /// <summary>PublicUserTiles service constant "{0482AF6C-08F1-4C34-8C90-E17EC98B1E17}"</summary>
        public static readonly System.Guid FOLDERID_PublicUserTiles = new System.Guid("0482af6c-08f1-4c34-8c90-e17ec98b1e17");
        /// <summary>Objects3D service constant "{31C0DD25-9439-4f12-BF41-7FF4EDA38722}"</summary>
        public static readonly System.Guid FOLDERID_Objects3D = new System.Guid("31c0dd25-9439-4f12-bf41-7ff4eda38722");
        /// <summary>SearchHistory service constant "{0D4C3DB6-03A3-462F-A0E6-08924C41B5D4}"</summary>
        public static readonly System.Guid FOLDERID_SearchHistory = new System.Guid("0d4c3db6-03a3-462f-a0e6-08924c41b5d4");
        /// <summary>Contacts service constant "{56784854-C6CB-462B-8169-88E350ACB882}"</summary>
        public static readonly System.Guid FOLDERID_Contacts = new System.Guid("56784854-c6cb-462b-8169-88e350acb882");
        /// <summary>ChangeRemovePrograms service constant "{DF7266AC-9274-4867-8D55-3BD661DE872D}"</summary>
        public static readonly System.Guid FOLDERID_ChangeRemovePrograms = new System.Guid("df7266ac-9274-4867-8d55-3bd661de872d");
        /// <summary>Profile service constant "{5E6C858F-0E22-4760-9AFE-EA3317B67173}"</summary>
        public static readonly System.Guid FOLDERID_Profile = new System.Guid("5e6c858f-0e22-4760-9afe-ea3317b67173");
        /// <summary>CommonPrograms service constant "{0139D44E-6AFE-49F2-8690-3DAFCAE6FFB8}"</summary>
        public static readonly System.Guid FOLDERID_CommonPrograms = new System.Guid("0139d44e-6afe-49f2-8690-3dafcae6ffb8");
        /// <summary>AppDataDesktop service constant "{B2C5E279-7ADD-439F-B28C-C41FE1BBF672}"</summary>
        public static readonly System.Guid FOLDERID_AppDataDesktop = new System.Guid("b2c5e279-7add-439f-b28c-c41fe1bbf672");
        /// <summary>AppDataFavorites service constant "{7CFBEFBC-DE1F-45AA-B843-A542AC536CC9}"</summary>
        public static readonly System.Guid FOLDERID_AppDataFavorites = new System.Guid("7cfbefbc-de1f-45aa-b843-a542ac536cc9");
        /// <summary>LocalDownloads service constant "{7D83EE9B-2244-4E70-B1F5-5393042AF1E4}"</summary>
        public static readonly System.Guid FOLDERID_LocalDownloads = new System.Guid("7d83ee9b-2244-4e70-b1f5-5393042af1e4");
        /// <summary>UsersFiles service constant "{F3CE0F7C-4901-4ACC-8648-D5D44B04EF8F}"</summary>
        public static readonly System.Guid FOLDERID_UsersFiles = new System.Guid("f3ce0f7c-4901-4acc-8648-d5d44b04ef8f");
        /// <summary>RecycleBinFolder service constant "{B7534046-3ECB-4C18-BE4E-64CD4CB7D6AC}"</summary>
        public static readonly System.Guid FOLDERID_RecycleBinFolder = new System.Guid("b7534046-3ecb-4c18-be4e-64cd4cb7d6ac");
        /// <summary>LocalVideos service constant "{35286A68-3C57-41A1-BBB1-0EAE73D76C95}"</summary>
        public static readonly System.Guid FOLDERID_LocalVideos = new System.Guid("35286a68-3c57-41a1-bbb1-0eae73d76c95");
        /// <summary>CommonAdminTools service constant "{D0384E7D-BAC3-4797-8F14-CBA229B392B5}"</summary>
        public static readonly System.Guid FOLDERID_CommonAdminTools = new System.Guid("d0384e7d-bac3-4797-8f14-cba229b392b5");
        /// <summary>PhotoAlbums service constant "{69D2CF90-FC33-4FB7-9A0C-EBB0F0FCB43C}"</summary>
        public static readonly System.Guid FOLDERID_PhotoAlbums = new System.Guid("69d2cf90-fc33-4fb7-9a0c-ebb0f0fcb43c");
        /// <summary>AdminTools service constant "{724EF170-A42D-4FEF-9F26-B60E846FBA4F}"</summary>
        public static readonly System.Guid FOLDERID_AdminTools = new System.Guid("724ef170-a42d-4fef-9f26-b60e846fba4f");
        /// <summary>AppDataProgramData service constant "{559D40A3-A036-40FA-AF61-84CB430A4D34}"</summary>
        public static readonly System.Guid FOLDERID_AppDataProgramData = new System.Guid("559d40a3-a036-40fa-af61-84cb430a4d34");
        /// <summary>CameraRollLibrary service constant "{2B20DF75-1EDA-4039-8097-38798227D5B7}"</summary>
        public static readonly System.Guid FOLDERID_CameraRollLibrary = new System.Guid("2b20df75-1eda-4039-8097-38798227d5b7");
        /// <summary>Cookies service constant "{2B0F765D-C0E9-4171-908E-08A611B84FF6}"</summary>
        public static readonly System.Guid FOLDERID_Cookies = new System.Guid("2b0f765d-c0e9-4171-908e-08a611b84ff6");
        /// <summary>PublicDesktop service constant "{C4AA340D-F20F-4863-AFEF-F87EF2E6BA25}"</summary>
        public static readonly System.Guid FOLDERID_PublicDesktop = new System.Guid("c4aa340d-f20f-4863-afef-f87ef2e6ba25");
        /// <summary>RoamedTileImages service constant "{AAA8D5A5-F1D6-4259-BAA8-78E7EF60835E}"</summary>
        public static readonly System.Guid FOLDERID_RoamedTileImages = new System.Guid("aaa8d5a5-f1d6-4259-baa8-78e7ef60835e");
        /// <summary>LocalMusic service constant "{A0C69A99-21C8-4671-8703-7934162FCF1D}"</summary>
        public static readonly System.Guid FOLDERID_LocalMusic = new System.Guid("a0c69a99-21c8-4671-8703-7934162fcf1d");
        /// <summary>ProgramData service constant "{62AB5D82-FDC1-4DC3-A9DD-070D1D495D97}"</summary>
        public static readonly System.Guid FOLDERID_ProgramData = new System.Guid("62ab5d82-fdc1-4dc3-a9dd-070d1d495d97");
        /// <summary>DeviceMetadataStore service constant "{5CE4A5E9-E4EB-479D-B89F-130C02886155}"</summary>
        public static readonly System.Guid FOLDERID_DeviceMetadataStore = new System.Guid("5ce4a5e9-e4eb-479d-b89f-130c02886155");
        /// <summary>CameraRoll service constant "{AB5FB87B-7CE2-4F83-915D-550846C9537B}"</summary>
        public static readonly System.Guid FOLDERID_CameraRoll = new System.Guid("ab5fb87b-7ce2-4f83-915d-550846c9537b");
        /// <summary>ApplicationShortcuts service constant "{A3918781-E5F2-4890-B3D9-A7E54332328C}"</summary>
        public static readonly System.Guid FOLDERID_ApplicationShortcuts = new System.Guid("a3918781-e5f2-4890-b3d9-a7e54332328c");
        /// <summary>PrintersFolder service constant "{76FC4E2D-D6AD-4519-A663-37BD56068185}"</summary>
        public static readonly System.Guid FOLDERID_PrintersFolder = new System.Guid("76fc4e2d-d6ad-4519-a663-37bd56068185");
        /// <summary>Public service constant "{DFDF76A2-C82A-4D63-906A-5644AC457385}"</summary>
        public static readonly System.Guid FOLDERID_Public = new System.Guid("dfdf76a2-c82a-4d63-906a-5644ac457385");
        /// <summary>SkyDriveMusic service constant "{C3F2459E-80D6-45DC-BFEF-1F769F2BE730}"</summary>
        public static readonly System.Guid FOLDERID_SkyDriveMusic = new System.Guid("c3f2459e-80d6-45dc-bfef-1f769f2be730");
        /// <summary>SamplePlaylists service constant "{15CA69B3-30EE-49C1-ACE1-6B5EC372AFB5}"</summary>
        public static readonly System.Guid FOLDERID_SamplePlaylists = new System.Guid("15ca69b3-30ee-49c1-ace1-6b5ec372afb5");
        /// <summary>SidebarDefaultParts service constant "{7B396E54-9EC5-4300-BE0A-2482EBAE1A26}"</summary>
        public static readonly System.Guid FOLDERID_SidebarDefaultParts = new System.Guid("7b396e54-9ec5-4300-be0a-2482ebae1a26");
        /// <summary>SidebarParts service constant "{A75D362E-50FC-4FB7-AC2C-A8BEAA314493}"</summary>
        public static readonly System.Guid FOLDERID_SidebarParts = new System.Guid("a75d362e-50fc-4fb7-ac2c-a8beaa314493");
        /// <summary>Games service constant "{CAC52C1A-B53D-4EDC-92D7-6B2E8AC19434}"</summary>
        public static readonly System.Guid FOLDERID_Games = new System.Guid("cac52c1a-b53d-4edc-92d7-6b2e8ac19434");
        /// <summary>SearchHome service constant "{190337D1-B8CA-4121-A639-6D472D16972A}"</summary>
        public static readonly System.Guid FOLDERID_SearchHome = new System.Guid("190337d1-b8ca-4121-a639-6d472d16972a");
        /// <summary>AppUpdates service constant "{A305CE99-F527-492B-8B1A-7E76FA98D6E4}"</summary>
        public static readonly System.Guid FOLDERID_AppUpdates = new System.Guid("a305ce99-f527-492b-8b1a-7e76fa98d6e4");
        /// <summary>LocalizedResourcesDir service constant "{2A00375E-224C-49DE-B8D1-440DF7EF3DDC}"</summary>
        public static readonly System.Guid FOLDERID_LocalizedResourcesDir = new System.Guid("2a00375e-224c-49de-b8d1-440df7ef3ddc");
        /// <summary>Libraries service constant "{1B3EA5DC-B587-4786-B4EF-BD1DC332AEAE}"</summary>
        public static readonly System.Guid FOLDERID_Libraries = new System.Guid("1b3ea5dc-b587-4786-b4ef-bd1dc332aeae");
        /// <summary>PublicDocuments service constant "{ED4824AF-DCE4-45A8-81E2-FC7965083634}"</summary>
        public static readonly System.Guid FOLDERID_PublicDocuments = new System.Guid("ed4824af-dce4-45a8-81e2-fc7965083634");
        /// <summary>Device service constant "{1C2AC1DC-4358-4B6C-9733-AF21156576F0}"</summary>
        public static readonly System.Guid FOLDERID_Device = new System.Guid("1c2ac1dc-4358-4b6c-9733-af21156576f0");
        /// <summary>DocumentsLibrary service constant "{7B0DB17D-9CD2-4A93-9733-46CC89022E7C}"</summary>
        public static readonly System.Guid FOLDERID_DocumentsLibrary = new System.Guid("7b0db17d-9cd2-4a93-9733-46cc89022e7c");
        /// <summary>Ringtones service constant "{C870044B-F49E-4126-A9C3-B52A1FF411E8}"</summary>
        public static readonly System.Guid FOLDERID_Ringtones = new System.Guid("c870044b-f49e-4126-a9c3-b52a1ff411e8");
        /// <summary>PublicPictures service constant "{B6EBFB86-6907-413C-9AF7-4FC2ABF07CC5}"</summary>
        public static readonly System.Guid FOLDERID_PublicPictures = new System.Guid("b6ebfb86-6907-413c-9af7-4fc2abf07cc5");
        /// <summary>RoamingAppData service constant "{3EB685DB-65F9-4CF6-A03A-E3EF65729F3D}"</summary>
        public static readonly System.Guid FOLDERID_RoamingAppData = new System.Guid("3eb685db-65f9-4cf6-a03a-e3ef65729f3d");
        /// <summary>Favorites service constant "{1777F761-68AD-4D8A-87BD-30B759FA33DD}"</summary>
        public static readonly System.Guid FOLDERID_Favorites = new System.Guid("1777f761-68ad-4d8a-87bd-30b759fa33dd");
        /// <summary>ConflictFolder service constant "{4BFEFB45-347D-4006-A5BE-AC0CB0567192}"</summary>
        public static readonly System.Guid FOLDERID_ConflictFolder = new System.Guid("4bfefb45-347d-4006-a5be-ac0cb0567192");
        /// <summary>ComputerFolder service constant "{0AC0837C-BBF8-452A-850D-79D08E667CA7}"</summary>
        public static readonly System.Guid FOLDERID_ComputerFolder = new System.Guid("0ac0837c-bbf8-452a-850d-79d08e667ca7");
        /// <summary>InternetCache service constant "{352481E8-33BE-4251-BA85-6007CAEDCF9D}"</summary>
        public static readonly System.Guid FOLDERID_InternetCache = new System.Guid("352481e8-33be-4251-ba85-6007caedcf9d");
        /// <summary>RetailDemo service constant "{12D4C69E-24AD-4923-BE19-31321C43A767}"</summary>
        public static readonly System.Guid FOLDERID_RetailDemo = new System.Guid("12d4c69e-24ad-4923-be19-31321c43a767");
        /// <summary>Recent service constant "{AE50C081-EBD2-438A-8655-8A092E34987A}"</summary>
        public static readonly System.Guid FOLDERID_Recent = new System.Guid("ae50c081-ebd2-438a-8655-8a092e34987a");
        /// <summary>SavedPictures service constant "{3B193882-D3AD-4EAB-965A-69829D1FB59F}"</summary>
        public static readonly System.Guid FOLDERID_SavedPictures = new System.Guid("3b193882-d3ad-4eab-965a-69829d1fb59f");
        /// <summary>RecordedTVLibrary service constant "{1A6FDBA2-F42D-4358-A798-B74D745926C5}"</summary>
        public static readonly System.Guid FOLDERID_RecordedTVLibrary = new System.Guid("1a6fdba2-f42d-4358-a798-b74d745926c5");
        /// <summary>SkyDrivePictures service constant "{339719B5-8C47-4894-94C2-D8F77ADD44A6}"</summary>
        public static readonly System.Guid FOLDERID_SkyDrivePictures = new System.Guid("339719b5-8c47-4894-94c2-d8f77add44a6");
        /// <summary>SearchTemplates service constant "{7E636BFE-DFA9-4D5E-B456-D7B39851D8A9}"</summary>
        public static readonly System.Guid FOLDERID_SearchTemplates = new System.Guid("7e636bfe-dfa9-4d5e-b456-d7b39851d8a9");
        /// <summary>PublicVideos service constant "{2400183A-6185-49FB-A2D8-4A392A602BA3}"</summary>
        public static readonly System.Guid FOLDERID_PublicVideos = new System.Guid("2400183a-6185-49fb-a2d8-4a392a602ba3");
        /// <summary>StartMenuAllPrograms service constant "{F26305EF-6948-40B9-B255-81453D09C785}"</summary>
        public static readonly System.Guid FOLDERID_StartMenuAllPrograms = new System.Guid("f26305ef-6948-40b9-b255-81453d09c785");
        /// <summary>CommonOEMLinks service constant "{C1BAE2D0-10DF-4334-BEDD-7AA20B227A9D}"</summary>
        public static readonly System.Guid FOLDERID_CommonOEMLinks = new System.Guid("c1bae2d0-10df-4334-bedd-7aa20b227a9d");
        /// <summary>ProgramFiles service constant "{905E63B6-C1BF-494E-B29C-65B732D3D21A}"</summary>
        public static readonly System.Guid FOLDERID_ProgramFiles = new System.Guid("905e63b6-c1bf-494e-b29c-65b732d3d21a");
        /// <summary>SampleVideos service constant "{859EAD94-2E85-48AD-A71A-0969CB56A6CD}"</summary>
        public static readonly System.Guid FOLDERID_SampleVideos = new System.Guid("859ead94-2e85-48ad-a71a-0969cb56a6cd");
        /// <summary>SampleMusic service constant "{B250C668-F57D-4EE1-A63C-290EE7D1AA1F}"</summary>
        public static readonly System.Guid FOLDERID_SampleMusic = new System.Guid("b250c668-f57d-4ee1-a63c-290ee7d1aa1f");
        /// <summary>SkyDriveDocuments service constant "{24D89E24-2F19-4534-9DDE-6A6671FBB8FE}"</summary>
        public static readonly System.Guid FOLDERID_SkyDriveDocuments = new System.Guid("24d89e24-2f19-4534-9dde-6a6671fbb8fe");
        /// <summary>ProgramFilesX64 service constant "{6D809377-6AF0-444B-8957-A3773F02200E}"</summary>
        public static readonly System.Guid FOLDERID_ProgramFilesX64 = new System.Guid("6d809377-6af0-444b-8957-a3773f02200e");
        /// <summary>ConnectionsFolder service constant "{6F0CD92B-2E97-45D1-88FF-B0D186B8DEDD}"</summary>
        public static readonly System.Guid FOLDERID_ConnectionsFolder = new System.Guid("6f0cd92b-2e97-45d1-88ff-b0d186b8dedd");
        /// <summary>LocalAppData service constant "{F1B32785-6FBA-4FCF-9D55-7B8E7F157091}"</summary>
        public static readonly System.Guid FOLDERID_LocalAppData = new System.Guid("f1b32785-6fba-4fcf-9d55-7b8e7f157091");
        /// <summary>System service constant "{1AC14E77-02E7-4E5D-B744-2EB1AE5198B7}"</summary>
        public static readonly System.Guid FOLDERID_System = new System.Guid("1ac14e77-02e7-4e5d-b744-2eb1ae5198b7");
    }
}
