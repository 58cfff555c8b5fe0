/*
 * Publishes Windows property keys as named, read-only static properties, grouped by area in nested
 * static classes under the class System. Each getter builds a new PropertyKey from a literal GUID
 * string and an integer. Nothing is cached or shared between getters, so every read parses its
 * GUID string again, and reads can happen in any order. A group often uses one GUID for several
 * keys that differ only by the number. One GUID can also serve more than one class, so a key is
 * unique only as the whole GUID-and-number pair.
 */
namespace callback.ShellBoost.Core.WindowsPropertySystem {
    using global::System;

    public static partial class System {
        public static partial class Search {
            /// <summary>
            /// Inside this namespace the simple name System binds to the enclosing class, not the
            /// framework namespace. That is why the using directive above names global::System, and
            /// why Guid here resolves to the framework type. Scope and ShortName share one GUID and
            /// are told apart only by 22 and 20.
            /// </summary>
            public static PropertyKey Scope => new PropertyKey(new Guid("b725f130-47ef-101a-a5f1-02608c9eebac"), 22);
            public static PropertyKey ShortName => new PropertyKey(new Guid("b725f130-47ef-101a-a5f1-02608c9eebac"), 20);
            /// <summary>
            /// Store is the only key here under its GUID, so the value 100 clashes with nothing in
            /// this group.
            /// </summary>
            public static PropertyKey Store => new PropertyKey(new Guid("a06992b3-8caf-4ed7-a547-b259e32ac9fc"), 100);
            /// <summary>
            /// UrlToIndex and UrlToIndexWithModificationTime share a GUID different from Scope's,
            /// with numbers 2 and 12. A new key on either GUID must take a number not already used
            /// with that same GUID.
            /// </summary>
            public static PropertyKey UrlToIndex => new PropertyKey(new Guid("0b63e343-9ccc-11d0-bcdb-00805fccce04"), 2);
            public static PropertyKey UrlToIndexWithModificationTime => new PropertyKey(new Guid("0b63e343-9ccc-11d0-bcdb-00805fccce04"), 12);
        }
        /// <summary>
        /// Holds a single key, so its number 2 only has to differ from other keys that use the same
        /// GUID.
        /// </summary>
        public static class SecondaryTile {
            /// <summary>
            /// An expression-bodied getter runs its body on every read. Each access therefore calls
            /// new Guid(string) and returns a freshly built key. A caller that needs the key many
            /// times, for example in a loop, can read it once into a local.
            /// </summary>
            public static PropertyKey IsUninstalled => new PropertyKey(new Guid("09736039-456b-4219-ba3e-ec573b58cf97"), 2);
        }
        /// <summary>
        /// Each of the three keys has its own GUID, so their numbers 32, 34 and 25 never need to
        /// differ from one another to stay distinct.
        /// </summary>
        public static class Security {
            public static PropertyKey AllowedEnterpriseDataProtectionIdentities => new PropertyKey(new Guid("38d43380-d418-4830-84d5-46935a81c5c6"), 32);
            public static PropertyKey EncryptionOwners => new PropertyKey(new Guid("5f5aff6a-37e5-4780-97ea-80c7565cf535"), 34);
            public static PropertyKey EncryptionOwnersDisplay => new PropertyKey(new Guid("de621b8f-e125-43a3-a32d-5665446d632a"), 25);
        }
        /// <summary>
        /// All eight keys share one GUID and use the numbers 2 through 9, each exactly once. For
        /// example, HostID is 2 and FontFamily is 9. A new Setting key on this GUID needs a number
        /// outside that range.
        /// </summary>
        public static class Setting {
            /// <summary>
            /// The Guid string constructor throws FormatException on a malformed string. Because
            /// parsing happens inside the getter, a bad literal in any line like this would only
            /// surface when that property is first read, not when the class is loaded.
            /// </summary>
            public static PropertyKey Condition => new PropertyKey(new Guid("5ab5c75f-15e1-4d65-924a-04754567243c"), 6);
            public static PropertyKey FontFamily => new PropertyKey(new Guid("5ab5c75f-15e1-4d65-924a-04754567243c"), 9);
            public static PropertyKey Glyph => new PropertyKey(new Guid("5ab5c75f-15e1-4d65-924a-04754567243c"), 7);
            public static PropertyKey GlyphRtl => new PropertyKey(new Guid("5ab5c75f-15e1-4d65-924a-04754567243c"), 8);
            public static PropertyKey GroupID => new PropertyKey(new Guid("5ab5c75f-15e1-4d65-924a-04754567243c"), 5);
            public static PropertyKey HostID => new PropertyKey(new Guid("5ab5c75f-15e1-4d65-924a-04754567243c"), 2);
            public static PropertyKey PageID => new PropertyKey(new Guid("5ab5c75f-15e1-4d65-924a-04754567243c"), 4);
            public static PropertyKey SettingID => new PropertyKey(new Guid("5ab5c75f-15e1-4d65-924a-04754567243c"), 3);
        }
        /// <summary>
        /// Only one key, under its own GUID with number 2.
        /// </summary>
        public static class ShareTarget {
            public static PropertyKey Description => new PropertyKey(new Guid("86407db8-9df7-48cd-b986-f999adc19731"), 2);
        }
        /// <summary>
        /// The GUID used by Exclusion is also used by ItemOfflineStatus, with numbers 1 and 3.
        /// NavPaneRootData and NavPaneRootFilter share another GUID with 1 and 2. Exclusion and
        /// NavPaneRootData both use number 1, yet they are different keys because their GUIDs
        /// differ.
        /// </summary>
        public static class Shell {
            public static PropertyKey Exclusion => new PropertyKey(new Guid("49eb6558-c09c-46dc-8668-1f848c290d0b"), 1);
            /// <summary>
            /// IsDavResource, OmitFromView and SFGAOFlagsStrings each use number 2, each under a
            /// GUID of its own. They therefore never collide with each other or with
            /// NavPaneRootFilter.
            /// </summary>
            public static PropertyKey IsDavResource => new PropertyKey(new Guid("0be3fd71-3f87-40e0-aead-0294cf674635"), 2);
            public static PropertyKey ItemOfflineStatus => new PropertyKey(new Guid("49eb6558-c09c-46dc-8668-1f848c290d0b"), 3);
            public static PropertyKey NavPaneRootData => new PropertyKey(new Guid("23cdfd25-f531-4c84-a129-488d1506820f"), 1);
            public static PropertyKey NavPaneRootFilter => new PropertyKey(new Guid("23cdfd25-f531-4c84-a129-488d1506820f"), 2);
            public static PropertyKey OmitFromView => new PropertyKey(new Guid("de35258c-c695-4cbc-b982-38b0ad24ced0"), 2);
            public static PropertyKey SFGAOFlagsStrings => new PropertyKey(new Guid("d6942081-d53b-443d-ad47-5e059d9cd27a"), 2);
        }
        /// <summary>
        /// Every key here except ProductName and ProductVersion uses one GUID, covering the numbers
        /// 2 through 20 exactly once.
        /// </summary>
        public static class Software {
            public static PropertyKey AppId => new PropertyKey(new Guid("841e4f90-ff59-4d16-8947-e81bbffab36d"), 5);
            public static PropertyKey Comments => new PropertyKey(new Guid("841e4f90-ff59-4d16-8947-e81bbffab36d"), 20);
            public static PropertyKey DateInstalled => new PropertyKey(new Guid("841e4f90-ff59-4d16-8947-e81bbffab36d"), 11);
            public static PropertyKey DateLastUsed => new PropertyKey(new Guid("841e4f90-ff59-4d16-8947-e81bbffab36d"), 16);
            public static PropertyKey HelpLink => new PropertyKey(new Guid("841e4f90-ff59-4d16-8947-e81bbffab36d"), 8);
            public static PropertyKey InstallLocation => new PropertyKey(new Guid("841e4f90-ff59-4d16-8947-e81bbffab36d"), 9);
            public static PropertyKey InstallSource => new PropertyKey(new Guid("841e4f90-ff59-4d16-8947-e81bbffab36d"), 10);
            public static PropertyKey ParentName => new PropertyKey(new Guid("841e4f90-ff59-4d16-8947-e81bbffab36d"), 18);
            public static PropertyKey ProductID => new PropertyKey(new Guid("841e4f90-ff59-4d16-8947-e81bbffab36d"), 19);
            /// <summary>
            /// ProductName and ProductVersion use a second GUID with 7 and 8. On the main Software
            /// GUID those same numbers belong to SupportTelephone and HelpLink. The pairs differ
            /// only by GUID, so copying a line and changing just the number can silently produce a
            /// different key.
            /// </summary>
            public static PropertyKey ProductName => new PropertyKey(new Guid("0cef7d53-fa64-11d1-a203-0000f81fedee"), 7);
            public static PropertyKey ProductVersion => new PropertyKey(new Guid("0cef7d53-fa64-11d1-a203-0000f81fedee"), 8);
            public static PropertyKey Publisher => new PropertyKey(new Guid("841e4f90-ff59-4d16-8947-e81bbffab36d"), 2);
            public static PropertyKey ReadMeUrl => new PropertyKey(new Guid("841e4f90-ff59-4d16-8947-e81bbffab36d"), 13);
            public static PropertyKey RegisteredCompany => new PropertyKey(new Guid("841e4f90-ff59-4d16-8947-e81bbffab36d"), 4);
            public static PropertyKey RegisteredOwner => new PropertyKey(new Guid("841e4f90-ff59-4d16-8947-e81bbffab36d"), 3);
            public static PropertyKey SupportContactName => new PropertyKey(new Guid("841e4f90-ff59-4d16-8947-e81bbffab36d"), 12);
            public static PropertyKey SupportTelephone => new PropertyKey(new Guid("841e4f90-ff59-4d16-8947-e81bbffab36d"), 7);
            public static PropertyKey SupportUrl => new PropertyKey(new Guid("841e4f90-ff59-4d16-8947-e81bbffab36d"), 6);
            public static PropertyKey TasksFileUrl => new PropertyKey(new Guid("841e4f90-ff59-4d16-8947-e81bbffab36d"), 17);
            public static PropertyKey TimesUsed => new PropertyKey(new Guid("841e4f90-ff59-4d16-8947-e81bbffab36d"), 15);
            public static PropertyKey UpdateInfoUrl => new PropertyKey(new Guid("841e4f90-ff59-4d16-8947-e81bbffab36d"), 14);

            /// <summary>
            /// Reuses the main Software GUID with the numbers 997, 998 and 999. A new key added to
            /// Software on that GUID must avoid these values as well as 2 through 20.
            /// </summary>
            public static class NullPreview {
                /// <summary>
                /// Subtitle is 998, between TotalSize at 997 and Title at 999. The three numbers
                /// are consecutive, but declaration order does not follow them.
                /// </summary>
                public static PropertyKey Subtitle => new PropertyKey(new Guid("841e4f90-ff59-4d16-8947-e81bbffab36d"), 998);
                public static PropertyKey Title => new PropertyKey(new Guid("841e4f90-ff59-4d16-8947-e81bbffab36d"), 999);
                public static PropertyKey TotalSize => new PropertyKey(new Guid("841e4f90-ff59-4d16-8947-e81bbffab36d"), 997);
            }
        }
        /// <summary>
        /// All six keys share one GUID and use the numbers 100 through 105, each once. Group is 100
        /// and ResultSourceId is 105.
        /// </summary>
        public static class StartMenu {
            public static PropertyKey Group => new PropertyKey(new Guid("4bd13b3d-e68b-44ec-89ee-7611789d4070"), 100);
            public static PropertyKey GroupItem => new PropertyKey(new Guid("4bd13b3d-e68b-44ec-89ee-7611789d4070"), 103);
            public static PropertyKey IncludeInScope => new PropertyKey(new Guid("4bd13b3d-e68b-44ec-89ee-7611789d4070"), 104);
            public static PropertyKey Query => new PropertyKey(new Guid("4bd13b3d-e68b-44ec-89ee-7611789d4070"), 102);
            public static PropertyKey ResultSourceId => new PropertyKey(new Guid("4bd13b3d-e68b-44ec-89ee-7611789d4070"), 105);
            public static PropertyKey RunCommand => new PropertyKey(new Guid("4bd13b3d-e68b-44ec-89ee-7611789d4070"), 101);
        }
        /// <summary>
        /// Three keys on one GUID with the numbers 2, 3 and 4.
        /// </summary>
        public static class Storage {
            public static PropertyKey Portable => new PropertyKey(new Guid("4d1ebee8-0803-4774-9842-b77db50265e9"), 2);
            public static PropertyKey RemovableMedia => new PropertyKey(new Guid("4d1ebee8-0803-4774-9842-b77db50265e9"), 3);
            public static PropertyKey SystemCritical => new PropertyKey(new Guid("4d1ebee8-0803-4774-9842-b77db50265e9"), 4);
        }
        /// <summary>
        /// This class and its nested CustomProperty share one GUID. Together they use every number
        /// from 102 to 112 exactly once: this class has 102–104 and 110–112, CustomProperty fills
        /// 105–109. A new key on this GUID in either class has to avoid the whole range.
        /// </summary>
        public static class StructuredQuery {
            public static PropertyKey After => new PropertyKey(new Guid("7036dcfc-69ab-4316-b5ac-50de702447b0"), 103);
            public static PropertyKey Before => new PropertyKey(new Guid("7036dcfc-69ab-4316-b5ac-50de702447b0"), 102);
            public static PropertyKey File => new PropertyKey(new Guid("7036dcfc-69ab-4316-b5ac-50de702447b0"), 104);
            public static PropertyKey Has => new PropertyKey(new Guid("7036dcfc-69ab-4316-b5ac-50de702447b0"), 110);
            public static PropertyKey Is => new PropertyKey(new Guid("7036dcfc-69ab-4316-b5ac-50de702447b0"), 111);
            /// <summary>
            /// A property named Null is allowed because null is a keyword but Null, with a capital
            /// letter, is an ordinary identifier.
            /// </summary>
            public static PropertyKey Null => new PropertyKey(new Guid("7036dcfc-69ab-4316-b5ac-50de702447b0"), 112);

            /// <summary>
            /// Members named Boolean, DateTime and String shadow the framework type names within
            /// this class. A simple name such as String used in code placed here binds to the
            /// property. The framework type would need a qualified name such as
            /// global::System.String.
            /// </summary>
            public static class CustomProperty {
                public static PropertyKey Boolean => new PropertyKey(new Guid("7036dcfc-69ab-4316-b5ac-50de702447b0"), 105);
                /// <summary>
                /// DateTime is 109 and the largest number in this class. Integer 106, FloatingPoint
                /// 107 and String 108 fill the values between Boolean 105 and this one.
                /// </summary>
                public static PropertyKey DateTime => new PropertyKey(new Guid("7036dcfc-69ab-4316-b5ac-50de702447b0"), 109);
                public static PropertyKey FloatingPoint => new PropertyKey(new Guid("7036dcfc-69ab-4316-b5ac-50de702447b0"), 107);
                public static PropertyKey Integer => new PropertyKey(new Guid("7036dcfc-69ab-4316-b5ac-50de702447b0"), 106);
                public static PropertyKey String => new PropertyKey(new Guid("7036dcfc-69ab-4316-b5ac-50de702447b0"), 108);
            }
            /// <summary>
            /// Uses a GUID separate from StructuredQuery's, with the numbers 102 through 118 each
            /// once across its seventeen keys. Bcc is 102 here and Before is 102 in the parent
            /// class, but the two keys stay distinct because their GUIDs differ.
            /// </summary>
            public static class Virtual {
                public static PropertyKey About => new PropertyKey(new Guid("e9edd392-0b4c-4cf2-82c0-b0d139666245"), 113);
                public static PropertyKey Artist => new PropertyKey(new Guid("e9edd392-0b4c-4cf2-82c0-b0d139666245"), 118);
                public static PropertyKey Bcc => new PropertyKey(new Guid("e9edd392-0b4c-4cf2-82c0-b0d139666245"), 102);
                public static PropertyKey Cc => new PropertyKey(new Guid("e9edd392-0b4c-4cf2-82c0-b0d139666245"), 103);
                public static PropertyKey DateCreated => new PropertyKey(new Guid("e9edd392-0b4c-4cf2-82c0-b0d139666245"), 110);
                public static PropertyKey From => new PropertyKey(new Guid("e9edd392-0b4c-4cf2-82c0-b0d139666245"), 104);
                public static PropertyKey IsEncrypted => new PropertyKey(new Guid("e9edd392-0b4c-4cf2-82c0-b0d139666245"), 116);
                public static PropertyKey IsRead => new PropertyKey(new Guid("e9edd392-0b4c-4cf2-82c0-b0d139666245"), 114);
                public static PropertyKey JournalDuration => new PropertyKey(new Guid("e9edd392-0b4c-4cf2-82c0-b0d139666245"), 115);
                public static PropertyKey MessageSize => new PropertyKey(new Guid("e9edd392-0b4c-4cf2-82c0-b0d139666245"), 112);
                public static PropertyKey OptionalAttendees => new PropertyKey(new Guid("e9edd392-0b4c-4cf2-82c0-b0d139666245"), 108);
                public static PropertyKey Organizer => new PropertyKey(new Guid("e9edd392-0b4c-4cf2-82c0-b0d139666245"), 106);
                public static PropertyKey Phone => new PropertyKey(new Guid("e9edd392-0b4c-4cf2-82c0-b0d139666245"), 111);
                public static PropertyKey RequiredAttendees => new PropertyKey(new Guid("e9edd392-0b4c-4cf2-82c0-b0d139666245"), 107);
                public static PropertyKey Resources => new PropertyKey(new Guid("e9edd392-0b4c-4cf2-82c0-b0d139666245"), 109);
                public static PropertyKey To => new PropertyKey(new Guid("e9edd392-0b4c-4cf2-82c0-b0d139666245"), 105);
                /// <summary>
                /// Inside Virtual the simple name Type binds to this property rather than to the
                /// framework's System.Type. Code placed in this class that needs the type must
                /// qualify it.
                /// </summary>
                public static PropertyKey Type => new PropertyKey(new Guid("e9edd392-0b4c-4cf2-82c0-b0d139666245"), 117);
            }
        }
        /// <summary>
        /// Six keys on one GUID, numbered 2 through 7 with each value used once. AlbumID is 2 and
        /// Person is 7.
        /// </summary>
        public static class Supplemental {
            public static PropertyKey Album => new PropertyKey(new Guid("0c73b141-39d6-4653-a683-cab291eaf95b"), 6);
            public static PropertyKey AlbumID => new PropertyKey(new Guid("0c73b141-39d6-4653-a683-cab291eaf95b"), 2);
            public static PropertyKey Location => new PropertyKey(new Guid("0c73b141-39d6-4653-a683-cab291eaf95b"), 5);
            public static PropertyKey Person => new PropertyKey(new Guid("0c73b141-39d6-4653-a683-cab291eaf95b"), 7);
            public static PropertyKey ResourceId => new PropertyKey(new Guid("0c73b141-39d6-4653-a683-cab291eaf95b"), 3);
            public static PropertyKey Tag => new PropertyKey(new Guid("0c73b141-39d6-4653-a683-cab291eaf95b"), 4);
        }
        /// <summary>
        /// Spreads its keys over four GUIDs. Most keys, from HandlerCollectionID at 2 to
        /// LastSyncedMessage at 30, use the first one seen on Comments. Keys with equal numbers on
        /// different GUIDs, such as HandlerCollectionID and HandlerName, both 2, are separate keys.
        /// </summary>
        public static class Sync {
            public static PropertyKey Comments => new PropertyKey(new Guid("7bd5533e-af15-44db-b8c8-bd6624e1d032"), 13);
            public static PropertyKey ConflictCount => new PropertyKey(new Guid("7bd5533e-af15-44db-b8c8-bd6624e1d032"), 11);
            /// <summary>
            /// This GUID groups HandlerName 2, ItemName 3, ConflictDescription 4,
            /// ConflictFirstLocation 6, ConflictSecondLocation 7 and ConflictUnresolvable 10,
            /// spread through the class alphabetically.
            /// </summary>
            public static PropertyKey ConflictDescription => new PropertyKey(new Guid("ce50c159-2fb8-41fd-be68-d3e042e274bc"), 4);
            public static PropertyKey ConflictFirstLocation => new PropertyKey(new Guid("ce50c159-2fb8-41fd-be68-d3e042e274bc"), 6);
            /// <summary>
            /// ConflictItemFullLocation and ConflictItemShortLocation use a third GUID with 3 and
            /// 2. CopyIn alone uses a fourth GUID with 2.
            /// </summary>
            public static PropertyKey ConflictItemFullLocation => new PropertyKey(new Guid("b180ad60-ed3f-4d16-bd43-f5b4fcf325a9"), 3);
            public static PropertyKey ConflictItemShortLocation => new PropertyKey(new Guid("b180ad60-ed3f-4d16-bd43-f5b4fcf325a9"), 2);
            public static PropertyKey ConflictSecondLocation => new PropertyKey(new Guid("ce50c159-2fb8-41fd-be68-d3e042e274bc"), 7);
            public static PropertyKey ConflictUnresolvable => new PropertyKey(new Guid("ce50c159-2fb8-41fd-be68-d3e042e274bc"), 10);
            public static PropertyKey Connected => new PropertyKey(new Guid("7bd5533e-af15-44db-b8c8-bd6624e1d032"), 16);
            public static PropertyKey Context => new PropertyKey(new Guid("7bd5533e-af15-44db-b8c8-bd6624e1d032"), 19);
            public static PropertyKey CopyIn => new PropertyKey(new Guid("328d8b21-7729-4bfc-954c-902b329d56b0"), 2);
            public static PropertyKey DateSynchronized => new PropertyKey(new Guid("7bd5533e-af15-44db-b8c8-bd6624e1d032"), 7);
            public static PropertyKey Enabled => new PropertyKey(new Guid("7bd5533e-af15-44db-b8c8-bd6624e1d032"), 14);
            public static PropertyKey ErrorCount => new PropertyKey(new Guid("7bd5533e-af15-44db-b8c8-bd6624e1d032"), 12);
            public static PropertyKey EventDescription => new PropertyKey(new Guid("7bd5533e-af15-44db-b8c8-bd6624e1d032"), 4);
            public static PropertyKey EventFlags => new PropertyKey(new Guid("7bd5533e-af15-44db-b8c8-bd6624e1d032"), 21);
            public static PropertyKey EventLevel => new PropertyKey(new Guid("7bd5533e-af15-44db-b8c8-bd6624e1d032"), 20);
            public static PropertyKey GlobalActivityMessage => new PropertyKey(new Guid("7bd5533e-af15-44db-b8c8-bd6624e1d032"), 29);
            public static PropertyKey HandlerCollectionID => new PropertyKey(new Guid("7bd5533e-af15-44db-b8c8-bd6624e1d032"), 2);
            public static PropertyKey HandlerID => new PropertyKey(new Guid("7bd5533e-af15-44db-b8c8-bd6624e1d032"), 3);
            public static PropertyKey HandlerName => new PropertyKey(new Guid("ce50c159-2fb8-41fd-be68-d3e042e274bc"), 2);
            public static PropertyKey HandlerType => new PropertyKey(new Guid("7bd5533e-af15-44db-b8c8-bd6624e1d032"), 8);
            public static PropertyKey HandlerTypeLabel => new PropertyKey(new Guid("7bd5533e-af15-44db-b8c8-bd6624e1d032"), 9);
            public static PropertyKey Hidden => new PropertyKey(new Guid("7bd5533e-af15-44db-b8c8-bd6624e1d032"), 15);
            public static PropertyKey ItemID => new PropertyKey(new Guid("7bd5533e-af15-44db-b8c8-bd6624e1d032"), 6);
            public static PropertyKey ItemName => new PropertyKey(new Guid("ce50c159-2fb8-41fd-be68-d3e042e274bc"), 3);
            public static PropertyKey ItemState => new PropertyKey(new Guid("7bd5533e-af15-44db-b8c8-bd6624e1d032"), 25);
            public static PropertyKey ItemStatusAction => new PropertyKey(new Guid("7bd5533e-af15-44db-b8c8-bd6624e1d032"), 28);
            public static PropertyKey ItemStatusDescription => new PropertyKey(new Guid("7bd5533e-af15-44db-b8c8-bd6624e1d032"), 27);
            public static PropertyKey ItemStatusText => new PropertyKey(new Guid("7bd5533e-af15-44db-b8c8-bd6624e1d032"), 26);
            public static PropertyKey LastSyncedMessage => new PropertyKey(new Guid("7bd5533e-af15-44db-b8c8-bd6624e1d032"), 30);
            public static PropertyKey Link => new PropertyKey(new Guid("7bd5533e-af15-44db-b8c8-bd6624e1d032"), 17);
            public static PropertyKey Progress => new PropertyKey(new Guid("7bd5533e-af15-44db-b8c8-bd6624e1d032"), 5);
            public static PropertyKey ProgressPercentage => new PropertyKey(new Guid("7bd5533e-af15-44db-b8c8-bd6624e1d032"), 23);
            public static PropertyKey State => new PropertyKey(new Guid("7bd5533e-af15-44db-b8c8-bd6624e1d032"), 24);
            public static PropertyKey Status => new PropertyKey(new Guid("7bd5533e-af15-44db-b8c8-bd6624e1d032"), 10);
            public static PropertyKey SyncResults => new PropertyKey(new Guid("7bd5533e-af15-44db-b8c8-bd6624e1d032"), 22);
        }
        /// <summary>
        /// All three keys use the number 100, each with a different GUID, so the number alone
        /// identifies none of them. Within the class System, the simple name Task binds to this
        /// nested class rather than to any framework type named Task.
        /// </summary>
        public static class Task {
            public static PropertyKey BillingInformation => new PropertyKey(new Guid("d37d52c6-261c-4303-82b3-08b926ac6f12"), 100);
            public static PropertyKey CompletionStatus => new PropertyKey(new Guid("084d8a0a-e6d5-40de-bf1f-c8820e7c877c"), 100);
            public static PropertyKey Owner => new PropertyKey(new Guid("08c7cc5f-60f2-4494-ad75-55e3e0b5add0"), 100);
        }
        /// <summary>
        /// Five keys on one GUID using 2 through 6 once each. TabActive is 2 and PinnedWebsiteURL
        /// is 6.
        /// </summary>
        public static class Taskbar {
            public static PropertyKey PinnedWebsite => new PropertyKey(new Guid("57086c23-86c6-478f-afb2-236188c8f47f"), 4);
            public static PropertyKey PinnedWebsiteIconUri => new PropertyKey(new Guid("57086c23-86c6-478f-afb2-236188c8f47f"), 5);
            public static PropertyKey PinnedWebsiteURL => new PropertyKey(new Guid("57086c23-86c6-478f-afb2-236188c8f47f"), 6);
            public static PropertyKey TabActive => new PropertyKey(new Guid("57086c23-86c6-478f-afb2-236188c8f47f"), 2);
            public static PropertyKey TabList => new PropertyKey(new Guid("57086c23-86c6-478f-afb2-236188c8f47f"), 3);
        }
        /// <summary>
        /// Eighteen keys share one GUID, using 2, 4, 5 and every number from 11 to 25 once. Member
        /// order is alphabetical, so the next free number cannot be read off the last line.
        /// </summary>
        public static class Tile {
            public static PropertyKey Background => new PropertyKey(new Guid("86d40b4d-9069-443c-819a-2a54090dccec"), 4);
            public static PropertyKey BadgeLogoPath => new PropertyKey(new Guid("86d40b4d-9069-443c-819a-2a54090dccec"), 15);
            public static PropertyKey DisplayNameLanguage => new PropertyKey(new Guid("86d40b4d-9069-443c-819a-2a54090dccec"), 18);
            public static PropertyKey EncodedTargetPath => new PropertyKey(new Guid("86d40b4d-9069-443c-819a-2a54090dccec"), 23);
            public static PropertyKey FencePost => new PropertyKey(new Guid("86d40b4d-9069-443c-819a-2a54090dccec"), 21);
            public static PropertyKey Flags => new PropertyKey(new Guid("86d40b4d-9069-443c-819a-2a54090dccec"), 14);
            public static PropertyKey Foreground => new PropertyKey(new Guid("86d40b4d-9069-443c-819a-2a54090dccec"), 5);
            public static PropertyKey HoloBoundingBox => new PropertyKey(new Guid("86d40b4d-9069-443c-819a-2a54090dccec"), 25);
            public static PropertyKey HoloContent => new PropertyKey(new Guid("86d40b4d-9069-443c-819a-2a54090dccec"), 24);
            public static PropertyKey InstallProgress => new PropertyKey(new Guid("86d40b4d-9069-443c-819a-2a54090dccec"), 22);
            public static PropertyKey LongDisplayName => new PropertyKey(new Guid("86d40b4d-9069-443c-819a-2a54090dccec"), 11);
            public static PropertyKey SmallLogoPath => new PropertyKey(new Guid("86d40b4d-9069-443c-819a-2a54090dccec"), 2);
            public static PropertyKey Square150x150LogoPath => new PropertyKey(new Guid("86d40b4d-9069-443c-819a-2a54090dccec"), 12);
            public static PropertyKey Square310x310LogoPath => new PropertyKey(new Guid("86d40b4d-9069-443c-819a-2a54090dccec"), 19);
            public static PropertyKey Square70x70LogoPath => new PropertyKey(new Guid("86d40b4d-9069-443c-819a-2a54090dccec"), 20);
            public static PropertyKey SuiteDisplayName => new PropertyKey(new Guid("86d40b4d-9069-443c-819a-2a54090dccec"), 16);
            public static PropertyKey SuiteSortName => new PropertyKey(new Guid("86d40b4d-9069-443c-819a-2a54090dccec"), 17);
            public static PropertyKey Wide310x150LogoPath => new PropertyKey(new Guid("86d40b4d-9069-443c-819a-2a54090dccec"), 13);
        }
        /// <summary>
        /// All keys except Director use one GUID, with numbers ranging from 2 up to 100.
        /// </summary>
        public static class Video {
            public static PropertyKey Compression => new PropertyKey(new Guid("64440491-4c8b-11d1-8b70-080036b11a03"), 10);
            /// <summary>
            /// Director uses a different GUID from the rest of the class. Its number 20 is
            /// therefore checked for uniqueness against that GUID only, not against the numbers
            /// used by the other Video keys.
            /// </summary>
            public static PropertyKey Director => new PropertyKey(new Guid("64440492-4c8b-11d1-8b70-080036b11a03"), 20);
            public static PropertyKey EncodingBitrate => new PropertyKey(new Guid("64440491-4c8b-11d1-8b70-080036b11a03"), 8);
            public static PropertyKey FourCC => new PropertyKey(new Guid("64440491-4c8b-11d1-8b70-080036b11a03"), 44);
            public static PropertyKey FrameHeight => new PropertyKey(new Guid("64440491-4c8b-11d1-8b70-080036b11a03"), 4);
            public static PropertyKey FrameRate => new PropertyKey(new Guid("64440491-4c8b-11d1-8b70-080036b11a03"), 6);
            public static PropertyKey FrameWidth => new PropertyKey(new Guid("64440491-4c8b-11d1-8b70-080036b11a03"), 3);
            public static PropertyKey HorizontalAspectRatio => new PropertyKey(new Guid("64440491-4c8b-11d1-8b70-080036b11a03"), 42);
            /// <summary>
            /// IsStereo 98, Orientation 99 and IsSpherical 100 use the highest numbers on this
            /// class's main GUID. The numbers 42 to 46 cover the aspect ratios, bitrate, FourCC and
            /// TranscodedForSync.
            /// </summary>
            public static PropertyKey IsSpherical => new PropertyKey(new Guid("64440491-4c8b-11d1-8b70-080036b11a03"), 100);
            public static PropertyKey IsStereo => new PropertyKey(new Guid("64440491-4c8b-11d1-8b70-080036b11a03"), 98);
            public static PropertyKey Orientation => new PropertyKey(new Guid("64440491-4c8b-11d1-8b70-080036b11a03"), 99);
            public static PropertyKey SampleSize => new PropertyKey(new Guid("64440491-4c8b-11d1-8b70-080036b11a03"), 9);
            public static PropertyKey StreamName => new PropertyKey(new Guid("64440491-4c8b-11d1-8b70-080036b11a03"), 2);
            public static PropertyKey StreamNumber => new PropertyKey(new Guid("64440491-4c8b-11d1-8b70-080036b11a03"), 11);
            public static PropertyKey TotalBitrate => new PropertyKey(new Guid("64440491-4c8b-11d1-8b70-080036b11a03"), 43);
            public static PropertyKey TranscodedForSync => new PropertyKey(new Guid("64440491-4c8b-11d1-8b70-080036b11a03"), 46);
            public static PropertyKey VerticalAspectRatio => new PropertyKey(new Guid("64440491-4c8b-11d1-8b70-080036b11a03"), 45);
        }
        /// <summary>
        /// Each of the four BitLocker keys has its own GUID, with numbers 1717 through 1720.
        /// FileSystem and IsRoot share one GUID with 4 and 10. IsMappedDrive uses yet another GUID
        /// with 2.
        /// </summary>
        public static class Volume {
            public static PropertyKey BitLockerCanChangePassphraseByProxy => new PropertyKey(new Guid("a63b464f-2ace-4d83-87ae-abaf011cc6ac"), 1720);
            public static PropertyKey BitLockerCanChangePin => new PropertyKey(new Guid("c53e42a9-db3c-4bc7-b0f3-83a524adf0ec"), 1719);
            public static PropertyKey BitLockerProtection => new PropertyKey(new Guid("2d15a9a1-a556-4189-91ad-027458f11a07"), 1717);
            public static PropertyKey BitLockerRequiresAdmin => new PropertyKey(new Guid("ee31306c-fb9b-4d62-8621-3575d972a9f9"), 1718);
            public static PropertyKey FileSystem => new PropertyKey(new Guid("9b174b35-40ff-11d2-a27e-00c04fc30871"), 4);
            public static PropertyKey IsMappedDrive => new PropertyKey(new Guid("149c0b69-2c2d-48fc-808f-d318d78c4636"), 2);
            public static PropertyKey IsRoot => new PropertyKey(new Guid("9b174b35-40ff-11d2-a27e-00c04fc30871"), 10);
        }
        /// <summary>
        /// Only Hash is declared here, under its own GUID with number 2.
        /// </summary>
        public static class Winx {
            public static PropertyKey Hash => new PropertyKey(new Guid("fb8d2d7b-90d1-4e34-bf60-6eac09922bbf"), 2);
        }
        public static partial class Wireless {
            /// <summary>
            /// The three keys share one GUID and use 9, 2 and 5. A new Wireless key on this GUID
            /// would need a number other than those three.
            /// </summary>
            public static PropertyKey ConnectionMode => new PropertyKey(new Guid("9b34bbb9-949c-488d-9a6d-eeb47c847a2f"), 9);
            public static PropertyKey ProfileName => new PropertyKey(new Guid("9b34bbb9-949c-488d-9a6d-eeb47c847a2f"), 2);
            public static PropertyKey RadioType => new PropertyKey(new Guid("9b34bbb9-949c-488d-9a6d-eeb47c847a2f"), 5);
        }
    }
}
