/*
 * Supplies keys, each made of a fixed GUID and an integer id, as read-only static properties, and
 * builds a fresh PropertyKey on every read. Top-level members sit directly on the System class.
 * Nested static classes such as Activity, AppUserModel, Audio and Calendar give further keys a
 * longer C# path without changing the keys themselves. Nothing is cached or shared, so reads need
 * no order and each one parses its GUID string again. Many keys share a GUID and differ only by
 * id, so the pair, never either half alone, tells keys apart. The global:: qualifier ties this
 * directive to the root System namespace, which keeps Guid reachable even though the class below
 * is also named System.
 */
using global::System;

namespace callback.ShellBoost.Core.WindowsPropertySystem
{
    public static partial class System
    {
        /// <summary>
        /// Every getter in this file works the same way. new Guid parses the hyphenated text at
        /// call time, and a mistyped character would throw FormatException only when the property
        /// is read. PropertyKey then pairs that Guid with the id, here 20. Because parsing repeats
        /// on each read, a caller that needs one key many times in a loop can keep the returned
        /// value in a local.
        /// </summary>
        public static PropertyKey ResultType
        {
            get { return new PropertyKey(new Guid("1e3ee840-bc2b-476c-8237-2acd1a839b22"), 20); }
        }
        
        /// <summary>
        /// Shares its GUID with Size below. Only the ids tell the two apart: -2147483646 here
        /// against 12 there. Moving or copying either entry therefore needs both halves kept
        /// exactly. This is the only negative id literal among the keys here, and it goes into the
        /// constructor as written.
        /// </summary>
        public static PropertyKey SDID
        {
            get { return new PropertyKey(new Guid("b725f130-47ef-101a-a5f1-02608c9eebac"), -2147483646); }
        }
        
        /// <summary>
        /// One of four keys on this GUID. The others are WhichFolder (3), TotalFileSize (14) and
        /// StorageSystemType (36), and this one takes 25. A new key on this GUID must avoid all
        /// four ids.
        /// </summary>
        public static PropertyKey SFGAOFlags
        {
            get { return new PropertyKey(new Guid("28636aa6-953d-11d2-b5d6-00c04fd918d0"), 25); }
        }
        
        /// <summary>
        /// Id 100 recurs across many keys that each carry their own GUID, such as Sensitivity,
        /// SimpleRating, SourceItem and StartDate. For these, the GUID alone separates the keys. A
        /// copied getter that keeps the old GUID would quietly produce the same key as another
        /// member instead of raising an error.
        /// </summary>
        public static PropertyKey SearchScope
        {
            get { return new PropertyKey(new Guid("cf5751fd-f4b3-443d-b31c-9a34740759ec"), 100); }
        }
        
        /// <summary>
        /// Sensitivity and SensitivityText use different GUIDs, both with id 100. Similar names do
        /// not imply a shared GUID here, so each GUID has to be checked on its own.
        /// </summary>
        public static PropertyKey Sensitivity
        {
            get { return new PropertyKey(new Guid("f8d3f6ac-4874-42cb-be59-ab454b30716a"), 100); }
        }
        
        public static PropertyKey SensitivityText
        {
            get { return new PropertyKey(new Guid("d0c7f054-3f72-4725-8527-129a577cb269"), 100); }
        }
        
        /// <summary>
        /// ShareScope (400), SharedWith (200) and SharingStatus (300) share one GUID with ids
        /// spaced by 100. Members run in name order, not id order, so ShareUserRating falls between
        /// them on an unrelated GUID. A new key on this GUID should be checked against all three
        /// ids.
        /// </summary>
        public static PropertyKey ShareScope
        {
            get { return new PropertyKey(new Guid("ef884c5b-2bfe-41bb-aae5-76eedf4f9902"), 400); }
        }
        
        /// <summary>
        /// This GUID differs from the one used throughout the nested Audio class by a single hex
        /// digit in its first group. Since both are well-formed, a slip between them yields a
        /// different valid key rather than a parse failure, so the digits must be compared by eye
        /// when editing.
        /// </summary>
        public static PropertyKey ShareUserRating
        {
            get { return new PropertyKey(new Guid("64440492-4c8b-11d1-8b70-080036b11a03"), 12); }
        }
        
        public static PropertyKey SharedWith
        {
            get { return new PropertyKey(new Guid("ef884c5b-2bfe-41bb-aae5-76eedf4f9902"), 200); }
        }
        
        public static PropertyKey SharingStatus
        {
            get { return new PropertyKey(new Guid("ef884c5b-2bfe-41bb-aae5-76eedf4f9902"), 300); }
        }
        
        /// <summary>
        /// Uses its own GUID with id 100, like most single-key GUIDs in this file. Its identity
        /// therefore rests entirely on the GUID text.
        /// </summary>
        public static PropertyKey SimpleRating
        {
            get { return new PropertyKey(new Guid("a09f084e-ad41-489f-8076-aa5be3082bca"), 100); }
        }
        
        /// <summary>
        /// Pairs with SDID on the same GUID. Here the id is 12, and two reads of this property
        /// construct two separate PropertyKey values from identical inputs.
        /// </summary>
        public static PropertyKey Size
        {
            get { return new PropertyKey(new Guid("b725f130-47ef-101a-a5f1-02608c9eebac"), 12); }
        }
        
        /// <summary>
        /// Id 305 is the only id used with this GUID here. Ids like this are not derived from
        /// anything in the code, so the literal has to be kept exactly as written.
        /// </summary>
        public static PropertyKey SoftwareUsed
        {
            get { return new PropertyKey(new Guid("14b81da1-0135-4d31-96d9-6cbfc9671a99"), 305); }
        }
        
        /// <summary>
        /// Distinct from the nested AppUserModel keys even though related names appear there. This
        /// key carries its own GUID with id 100 and shares nothing with that class.
        /// </summary>
        public static PropertyKey SourceItem
        {
            get { return new PropertyKey(new Guid("668cdfa5-7a1b-4323-ae4b-e527393a1d81"), 100); }
        }
        
        /// <summary>
        /// Not the same key as AppUserModel.PackageFamilyName, which uses a different GUID and id
        /// 17. Similar member names in different classes do not imply a shared key.
        /// </summary>
        public static PropertyKey SourcePackageFamilyName
        {
            get { return new PropertyKey(new Guid("ffae9db7-1c8d-43ff-818c-84403aa3732d"), 100); }
        }
        
        public static PropertyKey StackThumbnailCacheIds
        {
            get { return new PropertyKey(new Guid("4596208c-32fa-41d2-9695-af0cb9e8dcfe"), 100); }
        }
        
        public static PropertyKey StartDate
        {
            get { return new PropertyKey(new Guid("48fd6ec8-8a12-4cdf-a03e-4ec5a511edde"), 100); }
        }
        
        /// <summary>
        /// A single key on its GUID, with id 9. No other member in the file reuses this GUID, so
        /// changing the id affects only this property.
        /// </summary>
        public static PropertyKey Status
        {
            get { return new PropertyKey(new Guid("000214a1-0000-0000-c000-000000000046"), 9); }
        }
        
        /// <summary>
        /// Four StatusBar keys share this GUID: ViewItemCount is 2, SelectedItemCount 3,
        /// ItemAvailability 5 and StorageProviderError 6. No member here uses 4 on this GUID, and
        /// name order again differs from id order.
        /// </summary>
        public static PropertyKey StatusBarItemAvailability
        {
            get { return new PropertyKey(new Guid("26dc287c-6e3d-4bd3-b2b0-6a26ba2e346d"), 5); }
        }
        
        public static PropertyKey StatusBarSelectedItemCount
        {
            get { return new PropertyKey(new Guid("26dc287c-6e3d-4bd3-b2b0-6a26ba2e346d"), 3); }
        }
        
        public static PropertyKey StatusBarStorageProviderError
        {
            get { return new PropertyKey(new Guid("26dc287c-6e3d-4bd3-b2b0-6a26ba2e346d"), 6); }
        }
        
        public static PropertyKey StatusBarViewItemCount
        {
            get { return new PropertyKey(new Guid("26dc287c-6e3d-4bd3-b2b0-6a26ba2e346d"), 2); }
        }
        
        /// <summary>
        /// Stands alone on its GUID with id 100. The StatusBar prefix of its neighbours does not
        /// extend to this key's GUID.
        /// </summary>
        public static PropertyKey StatusIcons
        {
            get { return new PropertyKey(new Guid("7a55582b-bd8c-4475-b94c-b87a388a7899"), 100); }
        }
        
        /// <summary>
        /// Twenty top-level keys share this GUID, with ids from 103 to 130: 103–106, 108–112,
        /// 116–120, 124–127, 129 and 130. Among them are SyncAvailabilityFlags, SyncTransferStatus,
        /// SyncTransferStatusFlags, TransferOrder, TransferPosition and TransferSize, so a name
        /// prefix does not tell which GUID a key uses.
        /// </summary>
        public static PropertyKey StorageProviderAggregatedCustomStates
        {
            get { return new PropertyKey(new Guid("fceff153-e839-4cf3-a9e7-ea22832094b8"), 124); }
        }
        
        /// <summary>
        /// This GUID carries six StorageProvider keys with contiguous ids 3 to 8. FileIdentifier is
        /// 3, FileVersion 4, FileChecksum 5, FileVersionWaterline 6, this key 7 and FileFlags 8.
        /// StorageProvider names are spread over three GUIDs in this file, so the prefix cannot
        /// pick the GUID.
        /// </summary>
        public static PropertyKey StorageProviderCallerVersionInformation
        {
            get { return new PropertyKey(new Guid("b2f9b9d6-fec4-4dd5-94d7-8957488c807b"), 7); }
        }
        
        public static PropertyKey StorageProviderCustomStates
        {
            get { return new PropertyKey(new Guid("fceff153-e839-4cf3-a9e7-ea22832094b8"), 120); }
        }
        
        public static PropertyKey StorageProviderDescendantSharingStatus
        {
            get { return new PropertyKey(new Guid("fceff153-e839-4cf3-a9e7-ea22832094b8"), 118); }
        }
        
        /// <summary>
        /// Id 109 on the large shared GUID. It is a different key from
        /// StatusBarStorageProviderError, which uses the StatusBar GUID with id 6.
        /// </summary>
        public static PropertyKey StorageProviderError
        {
            get { return new PropertyKey(new Guid("fceff153-e839-4cf3-a9e7-ea22832094b8"), 109); }
        }
        
        public static PropertyKey StorageProviderFileChecksum
        {
            get { return new PropertyKey(new Guid("b2f9b9d6-fec4-4dd5-94d7-8957488c807b"), 5); }
        }
        
        public static PropertyKey StorageProviderFileFlags
        {
            get { return new PropertyKey(new Guid("b2f9b9d6-fec4-4dd5-94d7-8957488c807b"), 8); }
        }
        
        public static PropertyKey StorageProviderFileIdentifier
        {
            get { return new PropertyKey(new Guid("b2f9b9d6-fec4-4dd5-94d7-8957488c807b"), 3); }
        }
        
        public static PropertyKey StorageProviderFileRemoteUri
        {
            get { return new PropertyKey(new Guid("fceff153-e839-4cf3-a9e7-ea22832094b8"), 112); }
        }
        
        public static PropertyKey StorageProviderFileVersion
        {
            get { return new PropertyKey(new Guid("b2f9b9d6-fec4-4dd5-94d7-8957488c807b"), 4); }
        }
        
        public static PropertyKey StorageProviderFileVersionWaterline
        {
            get { return new PropertyKey(new Guid("b2f9b9d6-fec4-4dd5-94d7-8957488c807b"), 6); }
        }
        
        public static PropertyKey StorageProviderFullyQualifiedId
        {
            get { return new PropertyKey(new Guid("fceff153-e839-4cf3-a9e7-ea22832094b8"), 119); }
        }
        
        public static PropertyKey StorageProviderId
        {
            get { return new PropertyKey(new Guid("fceff153-e839-4cf3-a9e7-ea22832094b8"), 108); }
        }
        
        public static PropertyKey StorageProviderNetworkConnected
        {
            get { return new PropertyKey(new Guid("fceff153-e839-4cf3-a9e7-ea22832094b8"), 125); }
        }
        
        public static PropertyKey StorageProviderProtectionMode
        {
            get { return new PropertyKey(new Guid("fceff153-e839-4cf3-a9e7-ea22832094b8"), 127); }
        }
        
        public static PropertyKey StorageProviderShareStatuses
        {
            get { return new PropertyKey(new Guid("fceff153-e839-4cf3-a9e7-ea22832094b8"), 111); }
        }
        
        public static PropertyKey StorageProviderSharingStatus
        {
            get { return new PropertyKey(new Guid("fceff153-e839-4cf3-a9e7-ea22832094b8"), 117); }
        }
        
        /// <summary>
        /// The third GUID used for StorageProvider names, holding UIStatus (2), State (3) and
        /// TransferProgress (4). Ids 2 to 4 here cannot clash with the same numbers on the other
        /// GUIDs, because the GUID differs.
        /// </summary>
        public static PropertyKey StorageProviderState
        {
            get { return new PropertyKey(new Guid("e77e90df-6271-4f5b-834f-2dd1f245dda4"), 3); }
        }
        
        public static PropertyKey StorageProviderStatus
        {
            get { return new PropertyKey(new Guid("fceff153-e839-4cf3-a9e7-ea22832094b8"), 110); }
        }
        
        public static PropertyKey StorageProviderThumbnailDimensions
        {
            get { return new PropertyKey(new Guid("fceff153-e839-4cf3-a9e7-ea22832094b8"), 116); }
        }
        
        public static PropertyKey StorageProviderTransferProgress
        {
            get { return new PropertyKey(new Guid("e77e90df-6271-4f5b-834f-2dd1f245dda4"), 4); }
        }
        
        public static PropertyKey StorageProviderUIStatus
        {
            get { return new PropertyKey(new Guid("e77e90df-6271-4f5b-834f-2dd1f245dda4"), 2); }
        }
        
        public static PropertyKey StorageProviderWarningErrorState
        {
            get { return new PropertyKey(new Guid("fceff153-e839-4cf3-a9e7-ea22832094b8"), 126); }
        }
        
        public static PropertyKey StorageSystemType
        {
            get { return new PropertyKey(new Guid("28636aa6-953d-11d2-b5d6-00c04fd918d0"), 36); }
        }
        
        /// <summary>
        /// Shares its GUID with Title (2), Thumbnail (17) and ThumbnailStream (27), and this key
        /// takes id 3. The small ids here are unrelated to the same numbers used under other GUIDs.
        /// </summary>
        public static PropertyKey Subject
        {
            get { return new PropertyKey(new Guid("f29f85e0-4ff9-1068-ab91-08002b27b3d9"), 3); }
        }
        
        public static PropertyKey SyncAvailabilityFlags
        {
            get { return new PropertyKey(new Guid("fceff153-e839-4cf3-a9e7-ea22832094b8"), 130); }
        }
        
        /// <summary>
        /// Belongs to the large shared GUID with id 103, the lowest id in that group, even though
        /// its name lacks the StorageProvider prefix. SyncTransferStatusFlags (129) and
        /// SyncAvailabilityFlags (130) sit at the top of the same range.
        /// </summary>
        public static PropertyKey SyncTransferStatus
        {
            get { return new PropertyKey(new Guid("fceff153-e839-4cf3-a9e7-ea22832094b8"), 103); }
        }
        
        public static PropertyKey SyncTransferStatusFlags
        {
            get { return new PropertyKey(new Guid("fceff153-e839-4cf3-a9e7-ea22832094b8"), 129); }
        }
        
        public static PropertyKey Thumbnail
        {
            get { return new PropertyKey(new Guid("f29f85e0-4ff9-1068-ab91-08002b27b3d9"), 17); }
        }
        
        /// <summary>
        /// Uses id 100, but this GUID is shared with VolumeId (104) and TooltipThumbnailStream
        /// (105). Id 100 therefore does not always mean a GUID holds a single key.
        /// </summary>
        public static PropertyKey ThumbnailCacheId
        {
            get { return new PropertyKey(new Guid("446d16b1-8dad-4870-a748-402ea43d788c"), 100); }
        }
        
        /// <summary>
        /// Shares its GUID with WordWheel (5), ResultType (20) and WebPreviewUrl (23), and takes
        /// 24. A key added to this GUID must avoid those four ids.
        /// </summary>
        public static PropertyKey ThumbnailCacheIdParts
        {
            get { return new PropertyKey(new Guid("1e3ee840-bc2b-476c-8237-2acd1a839b22"), 24); }
        }
        
        public static PropertyKey ThumbnailStream
        {
            get { return new PropertyKey(new Guid("f29f85e0-4ff9-1068-ab91-08002b27b3d9"), 27); }
        }
        
        public static PropertyKey Title
        {
            get { return new PropertyKey(new Guid("f29f85e0-4ff9-1068-ab91-08002b27b3d9"), 2); }
        }
        
        public static PropertyKey TitleSortOverride
        {
            get { return new PropertyKey(new Guid("f0f7984d-222e-4ad2-82ab-1dd8ea40e57e"), 300); }
        }
        
        public static PropertyKey TooltipThumbnailStream
        {
            get { return new PropertyKey(new Guid("446d16b1-8dad-4870-a748-402ea43d788c"), 105); }
        }
        
        public static PropertyKey TotalFileSize
        {
            // Id 14 on the GUID shared with SFGAOFlags, StorageSystemType and WhichFolder. Its
            // name has no link to that group, which only the GUID text reveals.
            get { return new PropertyKey(new Guid("28636aa6-953d-11d2-b5d6-00c04fd918d0"), 14); }
        }
        
        public static PropertyKey Trademarks
        {
            get { return new PropertyKey(new Guid("0cef7d53-fa64-11d1-a203-0000f81fedee"), 9); }
        }
        
        /// <summary>
        /// TransferPosition (104), TransferSize (105) and this key (106) sit on the large shared
        /// GUID. TransferPath, despite the same prefix, has its own GUID with id 100.
        /// </summary>
        public static PropertyKey TransferOrder
        {
            get { return new PropertyKey(new Guid("fceff153-e839-4cf3-a9e7-ea22832094b8"), 106); }
        }
        
        public static PropertyKey TransferPath
        {
            get { return new PropertyKey(new Guid("cebf9b37-26ae-466b-9fe9-c7550c4b0ce8"), 100); }
        }
        
        public static PropertyKey TransferPosition
        {
            get { return new PropertyKey(new Guid("fceff153-e839-4cf3-a9e7-ea22832094b8"), 104); }
        }
        
        public static PropertyKey TransferSize
        {
            get { return new PropertyKey(new Guid("fceff153-e839-4cf3-a9e7-ea22832094b8"), 105); }
        }
        
        /// <summary>
        /// UrlScheme (3) and UrlHostName (4) share this GUID. Swapping the two ids would exchange
        /// the keys the properties return without any error.
        /// </summary>
        public static PropertyKey UrlHostName
        {
            get { return new PropertyKey(new Guid("5cbf2787-48cf-4208-b90e-ee5e5d420294"), 4); }
        }
        
        public static PropertyKey UrlScheme
        {
            get { return new PropertyKey(new Guid("5cbf2787-48cf-4208-b90e-ee5e5d420294"), 3); }
        }
        
        /// <summary>
        /// UserName (2), UserDisplayName (3) and UserProfilePath (5) share this GUID, and no member
        /// here uses 4 on it.
        /// </summary>
        public static PropertyKey UserDisplayName
        {
            get { return new PropertyKey(new Guid("54b3a473-59aa-445b-aecd-77541ba8b7c9"), 3); }
        }
        
        public static PropertyKey UserName
        {
            get { return new PropertyKey(new Guid("54b3a473-59aa-445b-aecd-77541ba8b7c9"), 2); }
        }
        
        public static PropertyKey UserProfilePath
        {
            get { return new PropertyKey(new Guid("54b3a473-59aa-445b-aecd-77541ba8b7c9"), 5); }
        }
        
        /// <summary>
        /// Has its own GUID but uses id 2 rather than the 100 common to other single-key GUIDs.
        /// This shows that id values follow no fixed pattern here.
        /// </summary>
        public static PropertyKey VelocityFeatureId
        {
            get { return new PropertyKey(new Guid("5567bf77-2be2-4222-befa-d0c9c9cc4b6e"), 2); }
        }
        
        public static PropertyKey VerbRestrictions
        {
            get { return new PropertyKey(new Guid("705ccb0f-5a0d-41ea-b2ca-2c9b5cc7db41"), 100); }
        }
        
        public static PropertyKey VolumeId
        {
            get { return new PropertyKey(new Guid("446d16b1-8dad-4870-a748-402ea43d788c"), 104); }
        }
        
        public static PropertyKey WebDavPath
        {
            get { return new PropertyKey(new Guid("1804d1fb-9fa4-441d-a536-76468ac43307"), 100); }
        }
        
        public static PropertyKey WebPreviewUrl
        {
            get { return new PropertyKey(new Guid("1e3ee840-bc2b-476c-8237-2acd1a839b22"), 23); }
        }
        
        public static PropertyKey WhichFolder
        {
            get { return new PropertyKey(new Guid("28636aa6-953d-11d2-b5d6-00c04fd918d0"), 3); }
        }
        
        public static PropertyKey WordWheel
        {
            get { return new PropertyKey(new Guid("1e3ee840-bc2b-476c-8237-2acd1a839b22"), 5); }
        }
        
        /// <summary>
        /// The last top-level key. The nested classes that follow reach their keys through longer
        /// paths such as System.Audio.SampleRate, while the keys themselves are built the same way.
        /// </summary>
        public static PropertyKey ZoneIdentifier
        {
            get { return new PropertyKey(new Guid("502cfeab-47eb-459c-b960-e6d8728f7701"), 100); }
        }
        
        /// <summary>
        /// Two keys on one GUID, with ids 2 and 3. Its ActivationContext is a different key from
        /// AppUserModel.ActivationContext (other GUID, id 20). Callers must qualify the class,
        /// because the same member name yields different keys.
        /// </summary>
        public static class Actions
        {
            public static PropertyKey ActionName
            {
                get { return new PropertyKey(new Guid("720eb626-dbe4-4113-835c-9315e1e2ff77"), 2); }
            }

            public static PropertyKey ActivationContext
            {
                get { return new PropertyKey(new Guid("720eb626-dbe4-4113-835c-9315e1e2ff77"), 3); }
            }
        }
        
        /// <summary>
        /// Shares its GUID with ActivityHistory, and the two classes split ids 600 to 641 between
        /// them with no id used twice. Activity holds 18 of them, ActivityHistory 20, and 607, 610,
        /// 615 and 636 are unused. A new id for either class has to be checked against both.
        /// </summary>
        public static class Activity
        {
            public static PropertyKey AccountId
            {
                get { return new PropertyKey(new Guid("c5043536-932e-219e-5fb9-1c2807d7b03e"), 626); }
            }
            
            public static PropertyKey ActivationUri
            {
                get { return new PropertyKey(new Guid("c5043536-932e-219e-5fb9-1c2807d7b03e"), 640); }
            }
            
            /// <summary>
            /// Id 620 sits between AppIdKind (619) and ActivityHistory.LocalStartTime (621). This
            /// shows how the two classes interleave on the shared GUID.
            /// </summary>
            public static PropertyKey ActivityId
            {
                get { return new PropertyKey(new Guid("c5043536-932e-219e-5fb9-1c2807d7b03e"), 620); }
            }
            
            /// <summary>
            /// Id 600 is the lowest on the shared GUID, and Activity holds the run 600 to 606
            /// without a gap.
            /// </summary>
            public static PropertyKey AppDisplayName
            {
                get { return new PropertyKey(new Guid("c5043536-932e-219e-5fb9-1c2807d7b03e"), 600); }
            }
            
            public static PropertyKey AppIdKind
            {
                get { return new PropertyKey(new Guid("c5043536-932e-219e-5fb9-1c2807d7b03e"), 619); }
            }
            
            public static PropertyKey AppIdList
            {
                get { return new PropertyKey(new Guid("c5043536-932e-219e-5fb9-1c2807d7b03e"), 635); }
            }
            
            public static PropertyKey AppImageUri
            {
                get { return new PropertyKey(new Guid("c5043536-932e-219e-5fb9-1c2807d7b03e"), 601); }
            }
            
            public static PropertyKey AttributionName
            {
                get { return new PropertyKey(new Guid("c5043536-932e-219e-5fb9-1c2807d7b03e"), 623); }
            }
            
            public static PropertyKey BackgroundColor
            {
                get { return new PropertyKey(new Guid("c5043536-932e-219e-5fb9-1c2807d7b03e"), 602); }
            }
            
            public static PropertyKey ContentImageUri
            {
                get { return new PropertyKey(new Guid("c5043536-932e-219e-5fb9-1c2807d7b03e"), 603); }
            }
            
            public static PropertyKey ContentUri
            {
                get { return new PropertyKey(new Guid("c5043536-932e-219e-5fb9-1c2807d7b03e"), 604); }
            }
            
            public static PropertyKey ContentVisualPropertiesHash
            {
                get { return new PropertyKey(new Guid("c5043536-932e-219e-5fb9-1c2807d7b03e"), 624); }
            }
            
            public static PropertyKey Description
            {
                get { return new PropertyKey(new Guid("c5043536-932e-219e-5fb9-1c2807d7b03e"), 605); }
            }
            
            public static PropertyKey DisplayText
            {
                get { return new PropertyKey(new Guid("c5043536-932e-219e-5fb9-1c2807d7b03e"), 606); }
            }
            
            /// <summary>
            /// Id 641 is the highest on the shared GUID, next to ActivationUri at 640.
            /// </summary>
            public static PropertyKey FallbackUri
            {
                get { return new PropertyKey(new Guid("c5043536-932e-219e-5fb9-1c2807d7b03e"), 641); }
            }
            
            public static PropertyKey HasAdaptiveContent
            {
                get { return new PropertyKey(new Guid("c5043536-932e-219e-5fb9-1c2807d7b03e"), 625); }
            }
            
            public static PropertyKey SetCategory
            {
                get { return new PropertyKey(new Guid("c5043536-932e-219e-5fb9-1c2807d7b03e"), 639); }
            }
            
            public static PropertyKey SetId
            {
                get { return new PropertyKey(new Guid("c5043536-932e-219e-5fb9-1c2807d7b03e"), 634); }
            }
        }
        
        /// <summary>
        /// The second class on the shared GUID. Its ids are 608, 609, 611 to 614, 616 to 618, 621,
        /// 622, 627 to 633, 637 and 638, which fill the spaces between Activity's ids.
        /// </summary>
        public static class ActivityHistory
        {
            public static PropertyKey ActiveDays
            {
                get { return new PropertyKey(new Guid("c5043536-932e-219e-5fb9-1c2807d7b03e"), 608); }
            }
            
            public static PropertyKey ActiveDuration
            {
                get { return new PropertyKey(new Guid("c5043536-932e-219e-5fb9-1c2807d7b03e"), 609); }
            }
            
            /// <summary>
            /// Id 611 lies next to the unused 610. AppActivityId, ActivityHistory.Id (617) and
            /// Activity.ActivityId (620) are three different keys despite their similar names.
            /// </summary>
            public static PropertyKey AppActivityId
            {
                get { return new PropertyKey(new Guid("c5043536-932e-219e-5fb9-1c2807d7b03e"), 611); }
            }
            
            public static PropertyKey AppId
            {
                get { return new PropertyKey(new Guid("c5043536-932e-219e-5fb9-1c2807d7b03e"), 612); }
            }
            
            /// <summary>
            /// DaysActive (627) and ActiveDays (608) are separate keys on the same GUID. Their
            /// similar names must not lead to one being used for the other.
            /// </summary>
            public static PropertyKey DaysActive
            {
                get { return new PropertyKey(new Guid("c5043536-932e-219e-5fb9-1c2807d7b03e"), 627); }
            }
            
            public static PropertyKey DeviceId
            {
                get { return new PropertyKey(new Guid("c5043536-932e-219e-5fb9-1c2807d7b03e"), 614); }
            }
            
            public static PropertyKey DeviceMake
            {
                get { return new PropertyKey(new Guid("c5043536-932e-219e-5fb9-1c2807d7b03e"), 632); }
            }
            
            public static PropertyKey DeviceModel
            {
                get { return new PropertyKey(new Guid("c5043536-932e-219e-5fb9-1c2807d7b03e"), 633); }
            }
            
            public static PropertyKey DeviceName
            {
                get { return new PropertyKey(new Guid("c5043536-932e-219e-5fb9-1c2807d7b03e"), 613); }
            }
            
            public static PropertyKey DeviceType
            {
                get { return new PropertyKey(new Guid("c5043536-932e-219e-5fb9-1c2807d7b03e"), 631); }
            }
            
            public static PropertyKey EndTime
            {
                get { return new PropertyKey(new Guid("c5043536-932e-219e-5fb9-1c2807d7b03e"), 616); }
            }
            
            public static PropertyKey HoursActive
            {
                get { return new PropertyKey(new Guid("c5043536-932e-219e-5fb9-1c2807d7b03e"), 628); }
            }
            
            public static PropertyKey Id
            {
                get { return new PropertyKey(new Guid("c5043536-932e-219e-5fb9-1c2807d7b03e"), 617); }
            }
            
            public static PropertyKey Importance
            {
                get { return new PropertyKey(new Guid("c5043536-932e-219e-5fb9-1c2807d7b03e"), 637); }
            }
            
            public static PropertyKey IsHistoryAttributedToSetAnchor
            {
                get { return new PropertyKey(new Guid("c5043536-932e-219e-5fb9-1c2807d7b03e"), 638); }
            }
            
            public static PropertyKey IsLocal
            {
                get { return new PropertyKey(new Guid("c5043536-932e-219e-5fb9-1c2807d7b03e"), 630); }
            }
            
            public static PropertyKey LocalEndTime
            {
                get { return new PropertyKey(new Guid("c5043536-932e-219e-5fb9-1c2807d7b03e"), 622); }
            }
            
            public static PropertyKey LocalStartTime
            {
                get { return new PropertyKey(new Guid("c5043536-932e-219e-5fb9-1c2807d7b03e"), 621); }
            }
            
            public static PropertyKey LocationActivityId
            {
                get { return new PropertyKey(new Guid("c5043536-932e-219e-5fb9-1c2807d7b03e"), 629); }
            }
            
            public static PropertyKey StartTime
            {
                get { return new PropertyKey(new Guid("c5043536-932e-219e-5fb9-1c2807d7b03e"), 618); }
            }
        }

        /// <summary>
        /// All five keys share one GUID with contiguous ids 100 to 104, and here name order and id
        /// order happen to match.
        /// </summary>
        public static class Address
        {
            public static PropertyKey Country
            {
                get { return new PropertyKey(new Guid("c07b4199-e1df-4493-b1e1-de5946fb58f8"), 100); }
            }
            
            public static PropertyKey CountryCode
            {
                get { return new PropertyKey(new Guid("c07b4199-e1df-4493-b1e1-de5946fb58f8"), 101); }
            }
            
            public static PropertyKey Region
            {
                get { return new PropertyKey(new Guid("c07b4199-e1df-4493-b1e1-de5946fb58f8"), 102); }
            }
            
            public static PropertyKey RegionCode
            {
                get { return new PropertyKey(new Guid("c07b4199-e1df-4493-b1e1-de5946fb58f8"), 103); }
            }
            
            public static PropertyKey Town
            {
                get { return new PropertyKey(new Guid("c07b4199-e1df-4493-b1e1-de5946fb58f8"), 104); }
            }
        }
        
        /// <summary>
        /// Six keys on one GUID with ids 2 to 7: Pinned 2, Hidden 3, PinnedOrder 4, Relevance 5,
        /// Category 6 and SupportedFileTypes 7. This Relevance is not AppUserModel.Relevance, which
        /// uses another GUID and id 13.
        /// </summary>
        public static class AppContract
        {
            public static PropertyKey Category
            {
                get { return new PropertyKey(new Guid("f3c9b698-be85-47ce-888f-83874d9abcb4"), 6); }
            }
            
            public static PropertyKey Hidden
            {
                get { return new PropertyKey(new Guid("f3c9b698-be85-47ce-888f-83874d9abcb4"), 3); }
            }
            
            public static PropertyKey Pinned
            {
                get { return new PropertyKey(new Guid("f3c9b698-be85-47ce-888f-83874d9abcb4"), 2); }
            }
            
            public static PropertyKey PinnedOrder
            {
                get { return new PropertyKey(new Guid("f3c9b698-be85-47ce-888f-83874d9abcb4"), 4); }
            }
            
            public static PropertyKey Relevance
            {
                get { return new PropertyKey(new Guid("f3c9b698-be85-47ce-888f-83874d9abcb4"), 5); }
            }
            
            public static PropertyKey SupportedFileTypes
            {
                get { return new PropertyKey(new Guid("f3c9b698-be85-47ce-888f-83874d9abcb4"), 7); }
            }
        }
        
        /// <summary>
        /// One GUID serves all 31 members here plus the two in PinMigration. Together they use
        /// every id from 2 to 35 except 24, so an addition must pick an id outside 2–35 apart from
        /// 24, or else 24 itself.
        /// </summary>
        public static class AppUserModel
        {
            public static PropertyKey ActivationContext
            {
                get { return new PropertyKey(new Guid("9f4c2855-9f79-4b39-a8d0-e1d42de1d5f3"), 20); }
            }
            
            public static PropertyKey BestShortcut
            {
                get { return new PropertyKey(new Guid("9f4c2855-9f79-4b39-a8d0-e1d42de1d5f3"), 10); }
            }
            
            public static PropertyKey DestListLogoUri
            {
                get { return new PropertyKey(new Guid("9f4c2855-9f79-4b39-a8d0-e1d42de1d5f3"), 29); }
            }
            
            public static PropertyKey DestListProvidedDescription
            {
                get { return new PropertyKey(new Guid("9f4c2855-9f79-4b39-a8d0-e1d42de1d5f3"), 28); }
            }
            
            public static PropertyKey DestListProvidedGroupName
            {
                get { return new PropertyKey(new Guid("9f4c2855-9f79-4b39-a8d0-e1d42de1d5f3"), 30); }
            }
            
            public static PropertyKey DestListProvidedTitle
            {
                get { return new PropertyKey(new Guid("9f4c2855-9f79-4b39-a8d0-e1d42de1d5f3"), 27); }
            }
            
            public static PropertyKey ExcludeFromShowInNewInstall
            {
                get { return new PropertyKey(new Guid("9f4c2855-9f79-4b39-a8d0-e1d42de1d5f3"), 8); }
            }
            
            public static PropertyKey ExcludedFromLauncher
            {
                get { return new PropertyKey(new Guid("9f4c2855-9f79-4b39-a8d0-e1d42de1d5f3"), 23); }
            }
            
            public static PropertyKey FeatureOnDemand
            {
                get { return new PropertyKey(new Guid("9f4c2855-9f79-4b39-a8d0-e1d42de1d5f3"), 35); }
            }
            
            public static PropertyKey HostEnvironment
            {
                get { return new PropertyKey(new Guid("9f4c2855-9f79-4b39-a8d0-e1d42de1d5f3"), 14); }
            }
            
            /// <summary>
            /// Id 5 on the shared GUID. Its name differs from PackageRelativeApplicationID (22) and
            /// ParentID (19), each of which is a separate key.
            /// </summary>
            public static PropertyKey ID
            {
                get { return new PropertyKey(new Guid("9f4c2855-9f79-4b39-a8d0-e1d42de1d5f3"), 5); }
            }
            
            public static PropertyKey InstalledBy
            {
                get { return new PropertyKey(new Guid("9f4c2855-9f79-4b39-a8d0-e1d42de1d5f3"), 18); }
            }
            
            public static PropertyKey IsDestListLink
            {
                get { return new PropertyKey(new Guid("9f4c2855-9f79-4b39-a8d0-e1d42de1d5f3"), 7); }
            }
            
            public static PropertyKey IsDestListSeparator
            {
                get { return new PropertyKey(new Guid("9f4c2855-9f79-4b39-a8d0-e1d42de1d5f3"), 6); }
            }
            
            public static PropertyKey IsDualMode
            {
                get { return new PropertyKey(new Guid("9f4c2855-9f79-4b39-a8d0-e1d42de1d5f3"), 11); }
            }
            
            public static PropertyKey PackageFamilyName
            {
                get { return new PropertyKey(new Guid("9f4c2855-9f79-4b39-a8d0-e1d42de1d5f3"), 17); }
            }
            
            public static PropertyKey PackageFullName
            {
                get { return new PropertyKey(new Guid("9f4c2855-9f79-4b39-a8d0-e1d42de1d5f3"), 21); }
            }
            
            public static PropertyKey PackageInstallPath
            {
                get { return new PropertyKey(new Guid("9f4c2855-9f79-4b39-a8d0-e1d42de1d5f3"), 15); }
            }
            
            public static PropertyKey PackageRelativeApplicationID
            {
                get { return new PropertyKey(new Guid("9f4c2855-9f79-4b39-a8d0-e1d42de1d5f3"), 22); }
            }
            
            public static PropertyKey ParentID
            {
                get { return new PropertyKey(new Guid("9f4c2855-9f79-4b39-a8d0-e1d42de1d5f3"), 19); }
            }
            
            public static PropertyKey PreventPinning
            {
                get { return new PropertyKey(new Guid("9f4c2855-9f79-4b39-a8d0-e1d42de1d5f3"), 9); }
            }
            
            public static PropertyKey RecordState
            {
                get { return new PropertyKey(new Guid("9f4c2855-9f79-4b39-a8d0-e1d42de1d5f3"), 16); }
            }
            
            public static PropertyKey RelaunchCommand
            {
                get { return new PropertyKey(new Guid("9f4c2855-9f79-4b39-a8d0-e1d42de1d5f3"), 2); }
            }
            
            public static PropertyKey RelaunchDisplayNameResource
            {
                get { return new PropertyKey(new Guid("9f4c2855-9f79-4b39-a8d0-e1d42de1d5f3"), 4); }
            }
            
            public static PropertyKey RelaunchIconResource
            {
                get { return new PropertyKey(new Guid("9f4c2855-9f79-4b39-a8d0-e1d42de1d5f3"), 3); }
            }
            
            /// <summary>
            /// Id 13. Members named Relevance also appear in AppContract with a different GUID, so
            /// only the qualified class path selects this key.
            /// </summary>
            public static PropertyKey Relevance
            {
                get { return new PropertyKey(new Guid("9f4c2855-9f79-4b39-a8d0-e1d42de1d5f3"), 13); }
            }
            
            public static PropertyKey RunFlags
            {
                get { return new PropertyKey(new Guid("9f4c2855-9f79-4b39-a8d0-e1d42de1d5f3"), 25); }
            }
            
            public static PropertyKey StartPinOption
            {
                get { return new PropertyKey(new Guid("9f4c2855-9f79-4b39-a8d0-e1d42de1d5f3"), 12); }
            }
            
            public static PropertyKey TileUniqueId
            {
                get { return new PropertyKey(new Guid("9f4c2855-9f79-4b39-a8d0-e1d42de1d5f3"), 32); }
            }
            
            public static PropertyKey ToastActivatorCLSID
            {
                get { return new PropertyKey(new Guid("9f4c2855-9f79-4b39-a8d0-e1d42de1d5f3"), 26); }
            }
            
            public static PropertyKey VisualElementsManifestHintPath
            {
                get { return new PropertyKey(new Guid("9f4c2855-9f79-4b39-a8d0-e1d42de1d5f3"), 31); }
            }
            
            /// <summary>
            /// A class nested two levels deep, reached as System.AppUserModel.PinMigration. Its
            /// keys use the parent's GUID with ids 33 and 34, continuing that class's sequence, so
            /// both classes share one id space.
            /// </summary>
            public static class PinMigration
            {
                public static PropertyKey Executable
                {
                    get { return new PropertyKey(new Guid("9f4c2855-9f79-4b39-a8d0-e1d42de1d5f3"), 33); }
                }

                public static PropertyKey PackagedAppId
                {
                    get { return new PropertyKey(new Guid("9f4c2855-9f79-4b39-a8d0-e1d42de1d5f3"), 34); }
                }
            }
        }
        
        /// <summary>
        /// Eight keys share one GUID with ids 2 and 4 to 10, and 3 is unused. IsVariableBitRate and
        /// PeakValue sit in the same class but each use their own GUID with id 100.
        /// </summary>
        public static class Audio
        {
            public static PropertyKey ChannelCount
            {
                get { return new PropertyKey(new Guid("64440490-4c8b-11d1-8b70-080036b11a03"), 7); }
            }
            
            public static PropertyKey Compression
            {
                get { return new PropertyKey(new Guid("64440490-4c8b-11d1-8b70-080036b11a03"), 10); }
            }
            
            public static PropertyKey EncodingBitrate
            {
                get { return new PropertyKey(new Guid("64440490-4c8b-11d1-8b70-080036b11a03"), 4); }
            }
            
            public static PropertyKey Format
            {
                get { return new PropertyKey(new Guid("64440490-4c8b-11d1-8b70-080036b11a03"), 2); }
            }
            
            /// <summary>
            /// Carries a GUID of its own rather than the class's shared one. Grouping in a class
            /// says nothing about which GUID a key uses.
            /// </summary>
            public static PropertyKey IsVariableBitRate
            {
                get { return new PropertyKey(new Guid("e6822fee-8c17-4d62-823c-8e9cfcbd1d5c"), 100); }
            }
            
            public static PropertyKey PeakValue
            {
                get { return new PropertyKey(new Guid("2579e5d0-1116-4084-bd9a-9b4f7cb4df5e"), 100); }
            }
            
            public static PropertyKey SampleRate
            {
                get { return new PropertyKey(new Guid("64440490-4c8b-11d1-8b70-080036b11a03"), 5); }
            }
            
            public static PropertyKey SampleSize
            {
                get { return new PropertyKey(new Guid("64440490-4c8b-11d1-8b70-080036b11a03"), 6); }
            }
            
            public static PropertyKey StreamName
            {
                get { return new PropertyKey(new Guid("64440490-4c8b-11d1-8b70-080036b11a03"), 9); }
            }
            
            public static PropertyKey StreamNumber
            {
                get { return new PropertyKey(new Guid("64440490-4c8b-11d1-8b70-080036b11a03"), 8); }
            }
        }
        
        public static partial class Calendar
        {
            /// <summary>
            /// All seven Calendar keys use id 100, and each has its own GUID. Unlike Audio, no two
            /// keys here share a GUID, so each key's identity depends only on its GUID text.
            /// </summary>
            public static PropertyKey Duration
            {
                get { return new PropertyKey(new Guid("293ca35a-09aa-4dd2-b180-1fe245728a52"), 100); }
            }
            
            public static PropertyKey IsOnline
            {
                get { return new PropertyKey(new Guid("bfee9149-e3e2-49a7-a862-c05988145cec"), 100); }
            }
            
            public static PropertyKey IsRecurring
            {
                get { return new PropertyKey(new Guid("315b9c8d-80a9-4ef9-ae16-8e746da51d70"), 100); }
            }
            
            public static PropertyKey Location
            {
                get { return new PropertyKey(new Guid("f6272d18-cecc-40b1-b26a-3911717aa7bd"), 100); }
            }
            
            /// <summary>
            /// OptionalAttendeeAddresses and OptionalAttendeeNames differ in GUID only, both with
            /// id 100. Exchanging their GUID strings would silently exchange the keys they return.
            /// </summary>
            public static PropertyKey OptionalAttendeeAddresses
            {
                get { return new PropertyKey(new Guid("d55bae5a-3892-417a-a649-c6ac5aaaeab3"), 100); }
            }
            
            public static PropertyKey OptionalAttendeeNames
            {
                get { return new PropertyKey(new Guid("09429607-582d-437f-84c3-de93a2b24c3c"), 100); }
            }
            
            /// <summary>
            /// The last key in the file, again a GUID of its own with id 100. Reading it, like
            /// every other property, builds a new PropertyKey each time.
            /// </summary>
            public static PropertyKey OrganizerAddress
            {
                get { return new PropertyKey(new Guid("744c8242-4df5-456c-ab9e-014efb9021e3"), 100); }
            }
        }
    }
}
