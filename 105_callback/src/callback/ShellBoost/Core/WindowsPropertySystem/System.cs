/*
 * Gives callers named, read-only property keys, each built from a fixed GUID string and an integer
 * identifier passed to the PropertyKey constructor. Nothing is cached or shared between reads:
 * every getter parses its GUID text and constructs a fresh key each time it is called, so calls
 * have no required order and no state. Many keys share one GUID and differ only in the integer, so
 * both parts are needed to tell two keys apart. The class is partial, so other parts may add more
 * keys to the same static type.
 */
using System;

// ReSharper disable InconsistentNaming

namespace callback.ShellBoost.Core.WindowsPropertySystem
{
    /// <summary>
    /// Property keys of the Windows shell "System" property namespace.
    /// </summary>
    public static partial class System
    {
        /// <summary>
        /// Each getter runs new Guid(string) and new PropertyKey(...) on every read, so a malformed
        /// GUID literal would throw a FormatException only when that one property is read, not when
        /// the class loads. Inside this namespace the simple name System resolves to this class
        /// before the framework namespace, so a qualified System.Guid written here would fail to
        /// bind; keep Guid unqualified and rely on the using directive above.
        /// </summary>
        public static PropertyKey AcquisitionID { get { return new PropertyKey(new Guid("65a98875-3c80-40ab-abbc-efdaf77dbee2"), 100); } }
        /// <summary>
        /// This GUID is shared by two members: AppZoneIdentifier uses 102 and
        /// LastWriterPackageFamilyName uses 101. Only the integer tells them apart, so copying a
        /// line and forgetting to change the number yields a second name for the same key.
        /// </summary>
        public static PropertyKey AppZoneIdentifier { get { return new PropertyKey(new Guid("502cfeab-47eb-459c-b960-e6d8728f7701"), 102); } }
        /// <summary>
        /// Members follow ordinal, case-sensitive order, not dictionary order. Upper-case 'Z' sorts
        /// before lower-case 'l', so AppZoneIdentifier comes before ApplicationDefinedProperties.
        /// Keep that rule when inserting a new key so the list stays searchable by eye.
        /// </summary>
        public static PropertyKey ApplicationDefinedProperties { get { return new PropertyKey(new Guid("cdbfc167-337e-41d8-af7c-8c09205429c7"), 100); } }
        /// <summary>
        /// This GUID serves seven keys in this part: Author 4, Keywords 5, Comment 6,
        /// ApplicationName 18, HighKeywords 24, LowKeywords 25 and MediumKeywords 26. Any new key
        /// on this GUID needs an integer none of these already uses.
        /// </summary>
        public static PropertyKey ApplicationName { get { return new PropertyKey(new Guid("f29f85e0-4ff9-1068-ab91-08002b27b3d9"), 18); } }
        public static PropertyKey Author { get { return new PropertyKey(new Guid("f29f85e0-4ff9-1068-ab91-08002b27b3d9"), 4); } }
        /// <summary>
        /// Both CachedFileUpdater keys share a GUID with FileOfflineAvailabilityStatus 100,
        /// FolderKind 101, LastSyncError 107, RemoteConflictingFile 115, LastSyncWarning 128,
        /// ContentUri 131 and ContentId 132. This pair takes 114 here and 113 on the next line; the
        /// numbers are not in sequence with the names.
        /// </summary>
        public static PropertyKey CachedFileUpdaterContentIdForConflictResolution { get { return new PropertyKey(new Guid("fceff153-e839-4cf3-a9e7-ea22832094b8"), 114); } }
        public static PropertyKey CachedFileUpdaterContentIdForStream { get { return new PropertyKey(new Guid("fceff153-e839-4cf3-a9e7-ea22832094b8"), 113); } }
        public static PropertyKey CameraRollDeduplicationId { get { return new PropertyKey(new Guid("75ee72ae-7d5f-482f-9487-f1c46ca819c1"), 100); } }
        /// <summary>
        /// Capacity 3, FreeSpace 2 and PercentFull 5 use a GUID starting 9b174b35. FileOwner,
        /// NewMenuAllowedTypes and NewMenuPreferredTypes use one starting 9b174b34. The two GUIDs
        /// differ only in that digit, so when copying a line, check which of the two is needed.
        /// </summary>
        public static PropertyKey Capacity { get { return new PropertyKey(new Guid("9b174b35-40ff-11d2-a27e-00c04fc30871"), 3); } }
        /// <summary>
        /// This GUID serves Category 2, Company 15, ContentType 26, ContentStatus 27 and Language
        /// 28. Entries appear in name order, so keys on one GUID are scattered through the list and
        /// their numbers do not rise line by line.
        /// </summary>
        public static PropertyKey Category { get { return new PropertyKey(new Guid("d5cdd502-2e9c-101b-9397-08002b2cf9ae"), 2); } }
        /// <summary>
        /// This GUID has the most keys in the list after the 28636aa6 one: FilterInfo 2, Kind 3,
        /// FullText 6, ItemsInStack 7, ItemId 8, DelegationFlags 9, ItemSourceCLSID 10,
        /// DelegateSourceId 11, ResultSourceId 17, ChapterId 19 and ItemContext 25. Check all of
        /// them before choosing a number for a new key here.
        /// </summary>
        public static PropertyKey ChapterId { get { return new PropertyKey(new Guid("1e3ee840-bc2b-476c-8237-2acd1a839b22"), 19); } }
        public static PropertyKey CheckState { get { return new PropertyKey(new Guid("3f5d9b45-5e9f-4d5c-8a5e-403181bf177b"), 8); } }
        public static PropertyKey Comment { get { return new PropertyKey(new Guid("f29f85e0-4ff9-1068-ab91-08002b27b3d9"), 6); } }
        public static PropertyKey Company { get { return new PropertyKey(new Guid("d5cdd502-2e9c-101b-9397-08002b2cf9ae"), 15); } }
        /// <summary>
        /// The 28636aa6 GUID has the most keys here, with integers ranging from 0 for FindData up
        /// to 37 for ItemSubType. ComputerName takes 5, next to NetworkLocation 4 and
        /// NamespaceCLSID 6, even though the names are far apart in the list.
        /// </summary>
        public static PropertyKey ComputerName { get { return new PropertyKey(new Guid("28636aa6-953d-11d2-b5d6-00c04fd918d0"), 5); } }
        public static PropertyKey Condition { get { return new PropertyKey(new Guid("f8245476-2ec6-44be-b2f7-82ec2537fa2e"), 100); } }
        public static PropertyKey ConditionKey { get { return new PropertyKey(new Guid("f8245476-2ec6-44be-b2f7-82ec2537fa2e"), 101); } }
        public static PropertyKey ContainedItems { get { return new PropertyKey(new Guid("28636aa6-953d-11d2-b5d6-00c04fd918d0"), 29); } }
        public static PropertyKey ContentId { get { return new PropertyKey(new Guid("fceff153-e839-4cf3-a9e7-ea22832094b8"), 132); } }
        public static PropertyKey ContentStatus { get { return new PropertyKey(new Guid("d5cdd502-2e9c-101b-9397-08002b2cf9ae"), 27); } }
        public static PropertyKey ContentType { get { return new PropertyKey(new Guid("d5cdd502-2e9c-101b-9397-08002b2cf9ae"), 26); } }
        public static PropertyKey ContentUri { get { return new PropertyKey(new Guid("fceff153-e839-4cf3-a9e7-ea22832094b8"), 131); } }
        /// <summary>
        /// ContentUrl takes 10 and ItemUrl takes 9 on this same GUID, so they are one integer apart
        /// despite sitting far apart alphabetically.
        /// </summary>
        public static PropertyKey ContentUrl { get { return new PropertyKey(new Guid("49691c90-7e17-101a-a91c-08002b2ecda9"), 10); } }
        public static PropertyKey Copyright { get { return new PropertyKey(new Guid("64440492-4c8b-11d1-8b70-080036b11a03"), 11); } }
        public static PropertyKey CreatorAppId { get { return new PropertyKey(new Guid("c2ea046e-033c-4e91-bd5b-d4942f6bbe49"), 2); } }
        public static PropertyKey CreatorOpenWithUIOptions { get { return new PropertyKey(new Guid("c2ea046e-033c-4e91-bd5b-d4942f6bbe49"), 3); } }
        public static PropertyKey DataObjectFormat { get { return new PropertyKey(new Guid("1e81a3f8-a30f-4247-b9ee-1d0368a9425c"), 2); } }
        public static PropertyKey DateAccessed { get { return new PropertyKey(new Guid("b725f130-47ef-101a-a5f1-02608c9eebac"), 16); } }
        public static PropertyKey DateAcquired { get { return new PropertyKey(new Guid("2cbaa8f5-d81f-47ca-b17a-f8d822300131"), 100); } }
        public static PropertyKey DateArchived { get { return new PropertyKey(new Guid("43f8d7b7-a444-4f87-9383-52271c9b915c"), 100); } }
        public static PropertyKey DateCompleted { get { return new PropertyKey(new Guid("72fab781-acda-43e5-b155-b2434f85e678"), 100); } }
        /// <summary>
        /// DateModified, DateCreated and DateAccessed share one GUID and use 14, 15 and 16. So
        /// DateModified is the pair (b725f130-..., 14) and DateCreated is (b725f130-..., 15). Code
        /// that tells keys apart must compare the integer as well as the GUID.
        /// </summary>
        public static PropertyKey DateCreated { get { return new PropertyKey(new Guid("b725f130-47ef-101a-a5f1-02608c9eebac"), 15); } }
        /// <summary>
        /// The integer goes to the constructor unchanged. This code checks no range, so a large
        /// value such as 18258 is handled like the small ones used elsewhere.
        /// </summary>
        public static PropertyKey DateImported { get { return new PropertyKey(new Guid("14b81da1-0135-4d31-96d9-6cbfc9671a99"), 18258); } }
        public static PropertyKey DateModified { get { return new PropertyKey(new Guid("b725f130-47ef-101a-a5f1-02608c9eebac"), 14); } }
        public static PropertyKey DefaultGroupOrder { get { return new PropertyKey(new Guid("83914d1a-c270-48bf-b00d-1c4e451b0150"), 100); } }
        /// <summary>
        /// This GUID is shared by IsPinnedToNameSpaceTree 2, IsDefaultSaveLocation 3,
        /// IsSearchOnlyItem 4, IsDefaultNonOwnerSaveLocation 5, OwnerSID 6,
        /// IsDefaultSaveLocationForDisplay 7, IsLocationSupported 8, LibraryLocationSupportStatus 9
        /// and the display and icon-container keys at 10 and 11. Every integer from 2 to 11 on this
        /// GUID is therefore taken.
        /// </summary>
        public static PropertyKey DefaultSaveLocationDisplay { get { return new PropertyKey(new Guid("5d76b67f-9b3d-44bb-b6ae-25da4f638a67"), 10); } }
        public static PropertyKey DefaultSaveLocationIconContainer { get { return new PropertyKey(new Guid("5d76b67f-9b3d-44bb-b6ae-25da4f638a67"), 11); } }
        public static PropertyKey DelegateIDList { get { return new PropertyKey(new Guid("28636aa6-953d-11d2-b5d6-00c04fd918d0"), 32); } }
        public static PropertyKey DelegateSourceId { get { return new PropertyKey(new Guid("1e3ee840-bc2b-476c-8237-2acd1a839b22"), 11); } }
        public static PropertyKey DelegationFlags { get { return new PropertyKey(new Guid("1e3ee840-bc2b-476c-8237-2acd1a839b22"), 9); } }
        public static PropertyKey DescriptionID { get { return new PropertyKey(new Guid("28636aa6-953d-11d2-b5d6-00c04fd918d0"), 2); } }
        public static PropertyKey DueDate { get { return new PropertyKey(new Guid("3f8472b5-e0af-4db2-8071-c53fe76ae7ce"), 100); } }
        public static PropertyKey DuiControlResource { get { return new PropertyKey(new Guid("ea810849-87ff-4b54-abd6-5b71adf466f8"), 1); } }
        public static PropertyKey EndDate { get { return new PropertyKey(new Guid("c75faa05-96fd-49e7-9cb4-9f601082d553"), 100); } }
        public static PropertyKey ExpandoProperties { get { return new PropertyKey(new Guid("6fa20de6-d11c-4d9d-a154-64317628c12d"), 100); } }
        /// <summary>
        /// FileAllocationSize uses 18 on the GUID that also serves ItemFolderNameDisplay 2,
        /// ItemTypeText 4, FileIndex 8, ItemNameDisplay 10, FileAttributes 13, the three dates at
        /// 14 to 16, FileFRN 21, ItemNameSortOverride 23, ItemNameDisplayWithoutExtension 24 and
        /// FolderNameDisplay 25.
        /// </summary>
        public static PropertyKey FileAllocationSize { get { return new PropertyKey(new Guid("b725f130-47ef-101a-a5f1-02608c9eebac"), 18); } }
        public static PropertyKey FileAttributes { get { return new PropertyKey(new Guid("b725f130-47ef-101a-a5f1-02608c9eebac"), 13); } }
        public static PropertyKey FileAttributesDisplay { get { return new PropertyKey(new Guid("8d72aca1-0716-419a-9ac1-acb07b18dc32"), 2); } }
        public static PropertyKey FileCount { get { return new PropertyKey(new Guid("28636aa6-953d-11d2-b5d6-00c04fd918d0"), 12); } }
        /// <summary>
        /// FileDescription 3, FileVersion 4, InternalName 5, OriginalFileName 6 and Platform 11
        /// share this GUID. They are the only keys on it in this part of the class.
        /// </summary>
        public static PropertyKey FileDescription { get { return new PropertyKey(new Guid("0cef7d53-fa64-11d1-a203-0000f81fedee"), 3); } }
        public static PropertyKey FileExtension { get { return new PropertyKey(new Guid("e4f10a3c-49e6-405d-8288-a23bd4eeaa6c"), 100); } }
        public static PropertyKey FileFRN { get { return new PropertyKey(new Guid("b725f130-47ef-101a-a5f1-02608c9eebac"), 21); } }
        public static PropertyKey FileIndex { get { return new PropertyKey(new Guid("b725f130-47ef-101a-a5f1-02608c9eebac"), 8); } }
        public static PropertyKey FileName { get { return new PropertyKey(new Guid("41cf5ae0-f75a-4806-bd87-59c7d9248eb9"), 100); } }
        public static PropertyKey FileOfflineAvailabilityStatus { get { return new PropertyKey(new Guid("fceff153-e839-4cf3-a9e7-ea22832094b8"), 100); } }
        public static PropertyKey FileOwner { get { return new PropertyKey(new Guid("9b174b34-40ff-11d2-a27e-00c04fc30871"), 4); } }
        public static PropertyKey FilePlaceholderStatus { get { return new PropertyKey(new Guid("b2f9b9d6-fec4-4dd5-94d7-8957488c807b"), 2); } }
        public static PropertyKey FileReparsePointTag { get { return new PropertyKey(new Guid("3d75e4f5-a391-4952-81f7-c7072fe53025"), 100); } }
        public static PropertyKey FileVersion { get { return new PropertyKey(new Guid("0cef7d53-fa64-11d1-a203-0000f81fedee"), 4); } }
        public static PropertyKey FilterInfo { get { return new PropertyKey(new Guid("1e3ee840-bc2b-476c-8237-2acd1a839b22"), 2); } }
        /// <summary>
        /// Zero goes to the constructor like any other integer. Nothing here treats it as a special
        /// or default case.
        /// </summary>
        public static PropertyKey FindData { get { return new PropertyKey(new Guid("28636aa6-953d-11d2-b5d6-00c04fd918d0"), 0); } }
        public static PropertyKey FlagColor { get { return new PropertyKey(new Guid("67df94de-0ca7-4d6f-b792-053a3e4f03cf"), 100); } }
        public static PropertyKey FlagColorText { get { return new PropertyKey(new Guid("45eae747-8e2a-40ae-8cbf-ca52aba6152a"), 100); } }
        /// <summary>
        /// FlagStatus 12 shares its GUID with ItemFolderPathDisplay 6, ItemPathDisplay 7, IsRead 10
        /// and Importance 11. FlagStatusText, FlagColor and FlagColorText each have a GUID of their
        /// own with 100.
        /// </summary>
        public static PropertyKey FlagStatus { get { return new PropertyKey(new Guid("e3e0584c-b788-4a5a-bb20-7f5a44c9acdd"), 12); } }
        public static PropertyKey FlagStatusText { get { return new PropertyKey(new Guid("dc54fd2e-189d-4871-aa01-08c2f57a4abc"), 100); } }
        public static PropertyKey FolderKind { get { return new PropertyKey(new Guid("fceff153-e839-4cf3-a9e7-ea22832094b8"), 101); } }
        public static PropertyKey FolderNameDisplay { get { return new PropertyKey(new Guid("b725f130-47ef-101a-a5f1-02608c9eebac"), 25); } }
        public static PropertyKey ForceFullText { get { return new PropertyKey(new Guid("1173f62a-2a55-4f62-aed6-8c7112e0f7a3"), 5); } }
        public static PropertyKey FreeSpace { get { return new PropertyKey(new Guid("9b174b35-40ff-11d2-a27e-00c04fc30871"), 2); } }
        public static PropertyKey FullText { get { return new PropertyKey(new Guid("1e3ee840-bc2b-476c-8237-2acd1a839b22"), 6); } }
        public static PropertyKey HasLeafContainers { get { return new PropertyKey(new Guid("a11c005a-ff95-4785-8617-beaf92399c3c"), 100); } }
        public static PropertyKey HasNoAdditionalProperties { get { return new PropertyKey(new Guid("27b381e0-61dd-449c-b739-815e0f031299"), 100); } }
        public static PropertyKey HideInGrepSearch { get { return new PropertyKey(new Guid("c6f039e7-f6a4-4185-ae48-07938262c274"), 100); } }
        public static PropertyKey HideOnDesktop { get { return new PropertyKey(new Guid("28636aa6-953d-11d2-b5d6-00c04fd918d0"), 34); } }
        public static PropertyKey HighKeywords { get { return new PropertyKey(new Guid("f29f85e0-4ff9-1068-ab91-08002b27b3d9"), 24); } }
        public static PropertyKey HomeGroupSharingStatus { get { return new PropertyKey(new Guid("4ac903f8-e780-4e4b-b7b8-4d00a99804fc"), 100); } }
        /// <summary>
        /// IconIndex 26, IconPath 25 and IconSecondaryStreamName 43 share this GUID. The numbers
        /// are not consecutive, so the next free value cannot be worked out from the neighbours.
        /// </summary>
        public static PropertyKey IconIndex { get { return new PropertyKey(new Guid("5cbf2787-48cf-4208-b90e-ee5e5d420294"), 26); } }
        public static PropertyKey IconPath { get { return new PropertyKey(new Guid("5cbf2787-48cf-4208-b90e-ee5e5d420294"), 25); } }
        public static PropertyKey IconSecondaryStreamName { get { return new PropertyKey(new Guid("5cbf2787-48cf-4208-b90e-ee5e5d420294"), 43); } }
        public static PropertyKey IdentityProperty { get { return new PropertyKey(new Guid("a26f4afc-7346-4299-be47-eb1ae613139f"), 100); } }
        public static PropertyKey ImageParsingName { get { return new PropertyKey(new Guid("d7750ee0-c6a4-48ec-b53e-b87b52e6d073"), 100); } }
        public static PropertyKey Importance { get { return new PropertyKey(new Guid("e3e0584c-b788-4a5a-bb20-7f5a44c9acdd"), 11); } }
        public static PropertyKey ImportanceText { get { return new PropertyKey(new Guid("a3b29791-7713-4e1d-bb40-17db85f01831"), 100); } }
        public static PropertyKey InfoTipText { get { return new PropertyKey(new Guid("c9944a21-a406-48fe-8225-aec7e24c211b"), 17); } }
        public static PropertyKey InternalName { get { return new PropertyKey(new Guid("0cef7d53-fa64-11d1-a203-0000f81fedee"), 5); } }
        public static PropertyKey InvalidPathValue { get { return new PropertyKey(new Guid("e5473742-4611-4aaf-9c49-a3417748cbc8"), 100); } }
        public static PropertyKey IsAttachment { get { return new PropertyKey(new Guid("f23f425c-71a1-4fa8-922f-678ea4a60408"), 100); } }
        public static PropertyKey IsBarricadePage { get { return new PropertyKey(new Guid("98f920d1-51e2-4722-9069-3c4b5cff5165"), 100); } }
        public static PropertyKey IsDefaultNonOwnerSaveLocation { get { return new PropertyKey(new Guid("5d76b67f-9b3d-44bb-b6ae-25da4f638a67"), 5); } }
        public static PropertyKey IsDefaultSaveLocation { get { return new PropertyKey(new Guid("5d76b67f-9b3d-44bb-b6ae-25da4f638a67"), 3); } }
        public static PropertyKey IsDefaultSaveLocationForDisplay { get { return new PropertyKey(new Guid("5d76b67f-9b3d-44bb-b6ae-25da4f638a67"), 7); } }
        public static PropertyKey IsDeleted { get { return new PropertyKey(new Guid("5cda5fc8-33ee-4ff3-9094-ae7bd8868c4d"), 100); } }
        public static PropertyKey IsEncrypted { get { return new PropertyKey(new Guid("90e5e14e-648b-4826-b2aa-acaf790e3513"), 10); } }
        public static PropertyKey IsFlagged { get { return new PropertyKey(new Guid("5da84765-e3ff-4278-86b0-a27967fbdd03"), 100); } }
        public static PropertyKey IsFlaggedComplete { get { return new PropertyKey(new Guid("a6f360d2-55f9-48de-b909-620e090a647c"), 100); } }
        public static PropertyKey IsFolder { get { return new PropertyKey(new Guid("09329b74-40a3-4c68-bf07-af9a572f607c"), 100); } }
        public static PropertyKey IsGroup { get { return new PropertyKey(new Guid("c64a866e-41ae-4c8c-b3d5-dd6dbf70c9c1"), 100); } }
        public static PropertyKey IsIncomplete { get { return new PropertyKey(new Guid("346c8bd1-2e6a-4c45-89a4-61b78e8e700f"), 100); } }
        public static PropertyKey IsLocationSupported { get { return new PropertyKey(new Guid("5d76b67f-9b3d-44bb-b6ae-25da4f638a67"), 8); } }
        public static PropertyKey IsPinnedToNameSpaceTree { get { return new PropertyKey(new Guid("5d76b67f-9b3d-44bb-b6ae-25da4f638a67"), 2); } }
        public static PropertyKey IsRead { get { return new PropertyKey(new Guid("e3e0584c-b788-4a5a-bb20-7f5a44c9acdd"), 10); } }
        public static PropertyKey IsSearchOnlyItem { get { return new PropertyKey(new Guid("5d76b67f-9b3d-44bb-b6ae-25da4f638a67"), 4); } }
        public static PropertyKey IsSendToTarget { get { return new PropertyKey(new Guid("28636aa6-953d-11d2-b5d6-00c04fd918d0"), 33); } }
        public static PropertyKey IsShared { get { return new PropertyKey(new Guid("ef884c5b-2bfe-41bb-aae5-76eedf4f9902"), 100); } }
        public static PropertyKey IsSimpleItem { get { return new PropertyKey(new Guid("32bcb03c-7f34-4e3f-bbb2-ebe63629f5e4"), 100); } }
        public static PropertyKey ItemAfter { get { return new PropertyKey(new Guid("b9b4b3fc-2b51-4a42-b5d8-324146afcf25"), 6); } }
        public static PropertyKey ItemAuthors { get { return new PropertyKey(new Guid("d0a04f0a-462a-48a4-bb2f-3706e88dbd7d"), 100); } }
        public static PropertyKey ItemClassType { get { return new PropertyKey(new Guid("048658ad-2db8-41a4-bbb6-ac1ef1207eb1"), 100); } }
        public static PropertyKey ItemContext { get { return new PropertyKey(new Guid("1e3ee840-bc2b-476c-8237-2acd1a839b22"), 25); } }
        public static PropertyKey ItemDate { get { return new PropertyKey(new Guid("f7db74b4-4287-4103-afba-f1b13dcd75cf"), 100); } }
        public static PropertyKey ItemFolderNameDisplay { get { return new PropertyKey(new Guid("b725f130-47ef-101a-a5f1-02608c9eebac"), 2); } }
        /// <summary>
        /// ItemFolderPathDisplay and ItemFolderPathDisplayNarrow, on the line after, use unrelated
        /// GUIDs, 6 on e3e0584c and 100 on dabd30ed. A similar name says nothing about which key a
        /// property maps to.
        /// </summary>
        public static PropertyKey ItemFolderPathDisplay { get { return new PropertyKey(new Guid("e3e0584c-b788-4a5a-bb20-7f5a44c9acdd"), 6); } }
        public static PropertyKey ItemFolderPathDisplayNarrow { get { return new PropertyKey(new Guid("dabd30ed-0043-4789-a7f8-d013a4736622"), 100); } }
        public static PropertyKey ItemId { get { return new PropertyKey(new Guid("1e3ee840-bc2b-476c-8237-2acd1a839b22"), 8); } }
        public static PropertyKey ItemName { get { return new PropertyKey(new Guid("6b8da074-3b5c-43bc-886f-0a2cdce00b6f"), 100); } }
        public static PropertyKey ItemNameDisplay { get { return new PropertyKey(new Guid("b725f130-47ef-101a-a5f1-02608c9eebac"), 10); } }
        public static PropertyKey ItemNameDisplayWithoutExtension { get { return new PropertyKey(new Guid("b725f130-47ef-101a-a5f1-02608c9eebac"), 24); } }
        public static PropertyKey ItemNamePrefix { get { return new PropertyKey(new Guid("d7313ff1-a77a-401c-8c99-3dbdd68add36"), 100); } }
        public static PropertyKey ItemNameSortOverride { get { return new PropertyKey(new Guid("b725f130-47ef-101a-a5f1-02608c9eebac"), 23); } }
        public static PropertyKey ItemParticipants { get { return new PropertyKey(new Guid("d4d0aa16-9948-41a4-aa85-d97ff9646993"), 100); } }
        public static PropertyKey ItemPathDisplay { get { return new PropertyKey(new Guid("e3e0584c-b788-4a5a-bb20-7f5a44c9acdd"), 7); } }
        /// <summary>
        /// ItemPathDisplayNarrow uses 8 on the 28636aa6 GUID, while ItemPathDisplay uses 7 on
        /// e3e0584c. Neither part of the pair matches, so swapping the two getters would silently
        /// change which key callers receive.
        /// </summary>
        public static PropertyKey ItemPathDisplayNarrow { get { return new PropertyKey(new Guid("28636aa6-953d-11d2-b5d6-00c04fd918d0"), 8); } }
        public static PropertyKey ItemQueryCondition { get { return new PropertyKey(new Guid("f50d2f5d-dda0-48d4-8d2b-e83729fb69a4"), 100); } }
        public static PropertyKey ItemSearchLocation { get { return new PropertyKey(new Guid("23620678-ccd4-47c0-9963-95a8405678a3"), 100); } }
        public static PropertyKey ItemSearchLocationHeaderType { get { return new PropertyKey(new Guid("23620678-ccd4-47c0-9963-95a8405678a3"), 101); } }
        public static PropertyKey ItemSourceCLSID { get { return new PropertyKey(new Guid("1e3ee840-bc2b-476c-8237-2acd1a839b22"), 10); } }
        public static PropertyKey ItemSubType { get { return new PropertyKey(new Guid("28636aa6-953d-11d2-b5d6-00c04fd918d0"), 37); } }
        public static PropertyKey ItemType { get { return new PropertyKey(new Guid("28636aa6-953d-11d2-b5d6-00c04fd918d0"), 11); } }
        public static PropertyKey ItemTypeText { get { return new PropertyKey(new Guid("b725f130-47ef-101a-a5f1-02608c9eebac"), 4); } }
        public static PropertyKey ItemUrl { get { return new PropertyKey(new Guid("49691c90-7e17-101a-a91c-08002b2ecda9"), 9); } }
        public static PropertyKey ItemsInStack { get { return new PropertyKey(new Guid("1e3ee840-bc2b-476c-8237-2acd1a839b22"), 7); } }
        public static PropertyKey Keywords { get { return new PropertyKey(new Guid("f29f85e0-4ff9-1068-ab91-08002b27b3d9"), 5); } }
        public static PropertyKey Kind { get { return new PropertyKey(new Guid("1e3ee840-bc2b-476c-8237-2acd1a839b22"), 3); } }
        public static PropertyKey KindText { get { return new PropertyKey(new Guid("f04bef95-c585-4197-a2b7-df46fdc9ee6d"), 100); } }
        public static PropertyKey Language { get { return new PropertyKey(new Guid("d5cdd502-2e9c-101b-9397-08002b2cf9ae"), 28); } }
        public static PropertyKey LastSyncError { get { return new PropertyKey(new Guid("fceff153-e839-4cf3-a9e7-ea22832094b8"), 107); } }
        public static PropertyKey LastSyncWarning { get { return new PropertyKey(new Guid("fceff153-e839-4cf3-a9e7-ea22832094b8"), 128); } }
        public static PropertyKey LastWriterPackageFamilyName { get { return new PropertyKey(new Guid("502cfeab-47eb-459c-b960-e6d8728f7701"), 101); } }
        public static PropertyKey LibraryLocationSupportStatus { get { return new PropertyKey(new Guid("5d76b67f-9b3d-44bb-b6ae-25da4f638a67"), 9); } }
        /// <summary>
        /// LibraryLocationsCount takes 2 and LibraryLocationsList takes 4 on this GUID. No member
        /// in this part uses 3 on it.
        /// </summary>
        public static PropertyKey LibraryLocationsCount { get { return new PropertyKey(new Guid("908696c7-8f87-44f2-80ed-a8c1c6894575"), 2); } }
        public static PropertyKey LibraryLocationsList { get { return new PropertyKey(new Guid("908696c7-8f87-44f2-80ed-a8c1c6894575"), 4); } }
        public static PropertyKey ListDescription { get { return new PropertyKey(new Guid("28636aa6-953d-11d2-b5d6-00c04fd918d0"), 23); } }
        public static PropertyKey LocationEmptyString { get { return new PropertyKey(new Guid("62d2d9ab-8b64-498d-b865-402d4796f865"), 3); } }
        public static PropertyKey LowKeywords { get { return new PropertyKey(new Guid("f29f85e0-4ff9-1068-ab91-08002b27b3d9"), 25); } }
        /// <summary>
        /// MIMEType comes before MaxStackCount because ordinal comparison ranks upper-case 'I'
        /// below lower-case 'a'. The same rule places ItemsInStack after ItemUrl.
        /// </summary>
        public static PropertyKey MIMEType { get { return new PropertyKey(new Guid("0b63e350-9ccc-11d0-bcdb-00805fccce04"), 5); } }
        public static PropertyKey MaxStackCount { get { return new PropertyKey(new Guid("28636aa6-953d-11d2-b5d6-00c04fd918d0"), 22); } }
        public static PropertyKey MediumKeywords { get { return new PropertyKey(new Guid("f29f85e0-4ff9-1068-ab91-08002b27b3d9"), 26); } }
        public static PropertyKey MileageInformation { get { return new PropertyKey(new Guid("fdf84370-031a-4add-9e91-0d775f1c6605"), 100); } }
        public static PropertyKey MusicStackThumbnailCacheIds { get { return new PropertyKey(new Guid("733cb147-8b1f-4c48-9966-192fde353c75"), 100); } }
        public static PropertyKey NamespaceCLSID { get { return new PropertyKey(new Guid("28636aa6-953d-11d2-b5d6-00c04fd918d0"), 6); } }
        public static PropertyKey NetworkLocation { get { return new PropertyKey(new Guid("28636aa6-953d-11d2-b5d6-00c04fd918d0"), 4); } }
        public static PropertyKey NetworkPlacesDefaultName { get { return new PropertyKey(new Guid("28636aa6-953d-11d2-b5d6-00c04fd918d0"), 35); } }
        public static PropertyKey NetworkProvider { get { return new PropertyKey(new Guid("28636aa6-953d-11d2-b5d6-00c04fd918d0"), 31); } }
        public static PropertyKey NetworkResource { get { return new PropertyKey(new Guid("28636aa6-953d-11d2-b5d6-00c04fd918d0"), 1); } }
        public static PropertyKey NewMenuAllowedTypes { get { return new PropertyKey(new Guid("9b174b34-40ff-11d2-a27e-00c04fc30871"), 10); } }
        public static PropertyKey NewMenuPreferredTypes { get { return new PropertyKey(new Guid("9b174b34-40ff-11d2-a27e-00c04fc30871"), 8); } }
        public static PropertyKey NotUserContent { get { return new PropertyKey(new Guid("fcfb52aa-c1e5-4cd8-88bc-f80fd7390f20"), 100); } }
        public static PropertyKey OfflineAvailability { get { return new PropertyKey(new Guid("a94688b6-7d9f-4570-a648-e3dfc0ab2b3f"), 100); } }
        public static PropertyKey OfflineStatus { get { return new PropertyKey(new Guid("6d24888f-4718-4bda-afed-ea0fb4386cd8"), 100); } }
        /// <summary>
        /// OfflineSyncTime uses 2 on a GUID of its own, while OfflineAvailability and OfflineStatus
        /// each use 100 on different GUIDs. So 100 repeats across many GUIDs and does not identify
        /// a key by itself.
        /// </summary>
        public static PropertyKey OfflineSyncTime { get { return new PropertyKey(new Guid("4e9cfc01-5d36-406a-83cd-4e7423923604"), 2); } }
        public static PropertyKey Order { get { return new PropertyKey(new Guid("28636aa6-953d-11d2-b5d6-00c04fd918d0"), 26); } }
        public static PropertyKey OriginalFileName { get { return new PropertyKey(new Guid("0cef7d53-fa64-11d1-a203-0000f81fedee"), 6); } }
        public static PropertyKey OwnerSID { get { return new PropertyKey(new Guid("5d76b67f-9b3d-44bb-b6ae-25da4f638a67"), 6); } }
        public static PropertyKey ParentalRating { get { return new PropertyKey(new Guid("64440492-4c8b-11d1-8b70-080036b11a03"), 21); } }
        public static PropertyKey ParentalRatingReason { get { return new PropertyKey(new Guid("10984e0a-f9f2-4321-b7ef-baf195af4319"), 100); } }
        public static PropertyKey ParentalRatingsOrganization { get { return new PropertyKey(new Guid("a7fe0840-1344-46f0-8d37-52ed712a4bf9"), 100); } }
        public static PropertyKey ParsingBindContext { get { return new PropertyKey(new Guid("dfb9a04d-362f-4ca3-b30b-0254b17b5b84"), 100); } }
        public static PropertyKey ParsingName { get { return new PropertyKey(new Guid("28636aa6-953d-11d2-b5d6-00c04fd918d0"), 24); } }
        public static PropertyKey ParsingPath { get { return new PropertyKey(new Guid("28636aa6-953d-11d2-b5d6-00c04fd918d0"), 30); } }
        public static PropertyKey PerceivedType { get { return new PropertyKey(new Guid("28636aa6-953d-11d2-b5d6-00c04fd918d0"), 9); } }
        public static PropertyKey PercentFull { get { return new PropertyKey(new Guid("9b174b35-40ff-11d2-a27e-00c04fc30871"), 5); } }
        public static PropertyKey Platform { get { return new PropertyKey(new Guid("0cef7d53-fa64-11d1-a203-0000f81fedee"), 11); } }
        /// <summary>
        /// Priority takes 5 on one GUID and PriorityText takes 100 on another. A name and its Text
        /// companion need not share a GUID; the same holds for Importance and ImportanceText, and
        /// for Rating and RatingText.
        /// </summary>
        public static PropertyKey Priority { get { return new PropertyKey(new Guid("9c1fcf74-2d97-41ba-b4ae-cb2e3661a6e4"), 5); } }
        public static PropertyKey PriorityText { get { return new PropertyKey(new Guid("d98be98b-b86b-4095-bf52-9d23b2e0a752"), 100); } }
        public static PropertyKey Project { get { return new PropertyKey(new Guid("39a7f922-477c-48de-8bc8-b28441e342e3"), 100); } }
        public static PropertyKey ProviderItemID { get { return new PropertyKey(new Guid("f21d9941-81f0-471a-adee-4e74b49217ed"), 100); } }
        public static PropertyKey Rating { get { return new PropertyKey(new Guid("64440492-4c8b-11d1-8b70-080036b11a03"), 9); } }
        public static PropertyKey RatingText { get { return new PropertyKey(new Guid("90197ca7-fd8f-4e8c-9da3-b57e1e609295"), 100); } }
        public static PropertyKey RemoteConflictingFile { get { return new PropertyKey(new Guid("fceff153-e839-4cf3-a9e7-ea22832094b8"), 115); } }
        /// <summary>
        /// ResultSourceId is the last key in this part. A new member must keep the ordinal order,
        /// must use a name no other part of this partial class declares (a repeat is a compile-time
        /// error), and should not repeat a GUID-and-integer pair already listed.
        /// </summary>
        public static PropertyKey ResultSourceId { get { return new PropertyKey(new Guid("1e3ee840-bc2b-476c-8237-2acd1a839b22"), 17); } }
    }
}
