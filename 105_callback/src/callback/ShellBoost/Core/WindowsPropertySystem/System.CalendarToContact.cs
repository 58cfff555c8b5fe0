/*
 * Static getters that expose Windows property-system keys, grouped into nested classes for
 * calendar, communication, computer, connected-search and contact properties. Each key pairs a
 * format GUID with an integer property ID, and the Windows property system identifies a property
 * by that pair as a whole. Every getter is expression-bodied, so each read constructs a new
 * PropertyKey and parses its GUID string again; callers that use a key in a loop can hold it in a
 * local. The getters keep no state and depend on no call order. Inside this namespace the simple
 * name System binds to the enclosing class rather than the .NET namespace, so Guid is written
 * unqualified here; writing System.Guid would look for a member of that class and fail to compile.
 */
using System;
using System.Threading.Tasks;

namespace callback.ShellBoost.Core.WindowsPropertySystem
{
    public static partial class System
    {
        public static partial class Calendar
        {
            /// <summary>
            /// Each calendar key here has its own GUID and property ID 100. The GUID alone
            /// distinguishes them, so copying a line to add a key means changing the GUID, not only
            /// the number.
            /// </summary>
            public static PropertyKey OrganizerName => new PropertyKey(new Guid("aaa660f9-9865-458e-b484-01bc7fe3973e"), 100);
            public static PropertyKey ReminderTime => new PropertyKey(new Guid("72fc5ba4-24f9-4011-9f3f-add27afad818"), 100);
            public static PropertyKey RequiredAttendeeAddresses => new PropertyKey(new Guid("0ba7d6c3-568d-4159-ab91-781a91fb71e5"), 100);
            public static PropertyKey RequiredAttendeeNames => new PropertyKey(new Guid("b33af30b-f552-4584-936c-cb93e5cda29f"), 100);
            public static PropertyKey Resources => new PropertyKey(new Guid("00f58a38-c54b-4c40-8696-97235980eae1"), 100);
            public static PropertyKey ResponseStatus => new PropertyKey(new Guid("188c1f91-3c40-4132-9ec5-d8b03b72a8a2"), 100);
            /// <summary>
            /// ShowTimeAs and ShowTimeAsText sit under two unrelated GUIDs. Nothing in this class
            /// links the two, so a value stored under one cannot be read back through the other.
            /// </summary>
            public static PropertyKey ShowTimeAs => new PropertyKey(new Guid("5bf396d4-5eb2-466f-bde9-2fb3f2361d6e"), 100);
            public static PropertyKey ShowTimeAsText => new PropertyKey(new Guid("53da57cf-62c0-45c4-81de-7610bcefd7f5"), 100);
        }
        /// <summary>
        /// Communication keys mostly use property ID 100 with a distinct GUID each. AccountName and
        /// NewsgroupName are the exceptions, with IDs 9 and 7.
        /// </summary>
        public static class Communication
        {
            /// <summary>
            /// Property ID 9, not 100. A key built with this GUID and ID 100 would name a different
            /// property.
            /// </summary>
            public static PropertyKey AccountName => new PropertyKey(new Guid("e3e0584c-b788-4a5a-bb20-7f5a44c9acdd"), 9);
            public static PropertyKey DateItemExpires => new PropertyKey(new Guid("428040ac-a177-4c8a-9760-f6f761227f9a"), 100);
            public static PropertyKey Direction => new PropertyKey(new Guid("8e531030-b960-4346-ae0d-66bc9a86fb94"), 100);
            public static PropertyKey DirectoryServer => new PropertyKey(new Guid("12ea418f-d8cd-4cdf-9b23-457eaac7ff0d"), 100);
            public static PropertyKey FollowupIconIndex => new PropertyKey(new Guid("83a6347e-6fe4-4f40-ba9c-c4865240d1f4"), 100);
            public static PropertyKey HeaderItem => new PropertyKey(new Guid("c9c34f84-2241-4401-b607-bd20ed75ae7f"), 100);
            /// <summary>
            /// Property ID 7 under this GUID. As with AccountName, the ID is part of the identity
            /// and must be kept exactly.
            /// </summary>
            public static PropertyKey NewsgroupName => new PropertyKey(new Guid("9c1fcf74-2d97-41ba-b4ae-cb2e3661a6e4"), 7);
            public static PropertyKey PolicyTag => new PropertyKey(new Guid("ec0b4191-ab0b-4c66-90b6-c6637cdebbab"), 100);
            public static PropertyKey SecurityFlags => new PropertyKey(new Guid("8619a4b6-9f4d-4429-8c0f-b996ca59e335"), 100);
            public static PropertyKey Suffix => new PropertyKey(new Guid("807b653a-9e91-43ef-8f97-11ce04ee20c5"), 100);
            public static PropertyKey TaskStatus => new PropertyKey(new Guid("be1a72c6-9a1d-46b7-afe7-afaf8cef4999"), 100);
            public static PropertyKey TaskStatusText => new PropertyKey(new Guid("a6744477-c237-475b-a075-54f34498292a"), 100);
        }
        /// <summary>
        /// Computer keys come in GUID pairs that differ only by property ID. 28636aa6 carries
        /// Description (27) and SimpleName (10). 5cde9f0e carries DomainName (1) and Workgroup (2).
        /// fd9d9fc7 carries Processor (100) and Memory (101).
        /// </summary>
        public static class Computer
        {
            public static PropertyKey DecoratedFreeSpace => new PropertyKey(new Guid("9b174b35-40ff-11d2-a27e-00c04fc30871"), 7);
            /// <summary>
            /// Shares its GUID with SimpleName below. Only the ID, 27 here against 10 there, tells
            /// the two apart.
            /// </summary>
            public static PropertyKey Description => new PropertyKey(new Guid("28636aa6-953d-11d2-b5d6-00c04fd918d0"), 27);
            public static PropertyKey DomainName => new PropertyKey(new Guid("5cde9f0e-1de4-4453-96a9-56e8832efa3d"), 1);
            /// <summary>
            /// Memory is ID 101 and Processor, on the next line, is ID 100 under the same GUID.
            /// Swapping the two numbers would swap which property each getter reads.
            /// </summary>
            public static PropertyKey Memory => new PropertyKey(new Guid("fd9d9fc7-38ec-436d-8fc6-ec39bad301e6"), 101);
            public static PropertyKey Processor => new PropertyKey(new Guid("fd9d9fc7-38ec-436d-8fc6-ec39bad301e6"), 100);
            public static PropertyKey SimpleName => new PropertyKey(new Guid("28636aa6-953d-11d2-b5d6-00c04fd918d0"), 10);
            /// <summary>
            /// Workgroup is ID 2, and DomainName above is ID 1, under the same GUID.
            /// </summary>
            public static PropertyKey Workgroup => new PropertyKey(new Guid("5cde9f0e-1de4-4453-96a9-56e8832efa3d"), 2);
        }
        /// <summary>
        /// Most connected-search keys share GUID e1ad4953 and differ only by property ID. That GUID
        /// covers IDs 2 through 32 here: Type is 2, RenderingTemplate 3, and IsLocalItem 32. A few
        /// smaller families use their own GUIDs. d76e7ba8 carries ContractId, AppMinVersion and
        /// AppInstalledState as 2, 3 and 4. e2d40928 carries QsCode, JumpList and
        /// VoiceCommandExamples as 2, 3 and 4. The remaining keys each use their own GUID with ID
        /// 2.
        /// </summary>
        public static class ConnectedSearch
        {
            /// <summary>
            /// ActivationCommand is ID 18 within the shared e1ad4953 family. When a key is added to
            /// this family, its ID must not repeat one already listed, or two getters would return
            /// equal keys.
            /// </summary>
            public static PropertyKey ActivationCommand => new PropertyKey(new Guid("e1ad4953-a752-443c-93bf-80c7525566c2"), 18);
            public static PropertyKey AddOpenInBrowserCommand => new PropertyKey(new Guid("e1ad4953-a752-443c-93bf-80c7525566c2"), 29);
            /// <summary>
            /// AppInstalledState (4), AppMinVersion (3) and ContractId (2) share this GUID. The
            /// members are listed alphabetically, so their IDs do not appear in numeric order.
            /// </summary>
            public static PropertyKey AppInstalledState => new PropertyKey(new Guid("d76e7ba8-dfa6-48e7-9670-d62dfb07206b"), 4);
            public static PropertyKey AppMinVersion => new PropertyKey(new Guid("d76e7ba8-dfa6-48e7-9670-d62dfb07206b"), 3);
            public static PropertyKey ApplicationSearchScope => new PropertyKey(new Guid("e1ad4953-a752-443c-93bf-80c7525566c2"), 9);
            /// <summary>
            /// A single key under its own GUID with ID 2. Several other singletons in this class
            /// follow the same GUID-plus-2 shape.
            /// </summary>
            public static PropertyKey AutoComplete => new PropertyKey(new Guid("916d17ac-8a97-48af-85b7-867a88fad542"), 2);
            public static PropertyKey BypassViewAction => new PropertyKey(new Guid("dce33a78-aa18-4b3d-b1df-a6621ac8bdd2"), 2);
            public static PropertyKey ChildCount => new PropertyKey(new Guid("e1ad4953-a752-443c-93bf-80c7525566c2"), 11);
            public static PropertyKey ContractId => new PropertyKey(new Guid("d76e7ba8-dfa6-48e7-9670-d62dfb07206b"), 2);
            public static PropertyKey CopyText => new PropertyKey(new Guid("e1ad4953-a752-443c-93bf-80c7525566c2"), 28);
            public static PropertyKey DeferImagePrefetch => new PropertyKey(new Guid("a40294ef-d2b1-40ed-9512-dd3853b431f5"), 2);
            public static PropertyKey DisambiguationId => new PropertyKey(new Guid("f27abe3a-7111-4dda-8cb2-29222ae23566"), 2);
            public static PropertyKey DisambiguationText => new PropertyKey(new Guid("05e932b1-7ca2-491f-bd69-99b4cb266cbb"), 2);
            public static PropertyKey FallbackTemplate => new PropertyKey(new Guid("e1ad4953-a752-443c-93bf-80c7525566c2"), 4);
            public static PropertyKey HistoryDescription => new PropertyKey(new Guid("e1ad4953-a752-443c-93bf-80c7525566c2"), 22);
            public static PropertyKey HistoryGlyph => new PropertyKey(new Guid("e1ad4953-a752-443c-93bf-80c7525566c2"), 23);
            public static PropertyKey HistoryTitle => new PropertyKey(new Guid("e1ad4953-a752-443c-93bf-80c7525566c2"), 21);
            /// <summary>
            /// ImagePrefetchStage (31) and ImageUrl (30) are the highest IDs in the e1ad4953 family
            /// apart from IsLocalItem (32).
            /// </summary>
            public static PropertyKey ImagePrefetchStage => new PropertyKey(new Guid("e1ad4953-a752-443c-93bf-80c7525566c2"), 31);
            public static PropertyKey ImageUrl => new PropertyKey(new Guid("e1ad4953-a752-443c-93bf-80c7525566c2"), 30);
            public static PropertyKey ImpressionId => new PropertyKey(new Guid("e1ad4953-a752-443c-93bf-80c7525566c2"), 6);
            public static PropertyKey IsActivatable => new PropertyKey(new Guid("e1ad4953-a752-443c-93bf-80c7525566c2"), 14);
            public static PropertyKey IsAppAvailable => new PropertyKey(new Guid("e1ad4953-a752-443c-93bf-80c7525566c2"), 20);
            public static PropertyKey IsHistoryItem => new PropertyKey(new Guid("e1ad4953-a752-443c-93bf-80c7525566c2"), 19);
            public static PropertyKey IsLocalItem => new PropertyKey(new Guid("e1ad4953-a752-443c-93bf-80c7525566c2"), 32);
            public static PropertyKey IsVisibilityTracked => new PropertyKey(new Guid("e1ad4953-a752-443c-93bf-80c7525566c2"), 7);
            public static PropertyKey IsVisibleByDefault => new PropertyKey(new Guid("e1ad4953-a752-443c-93bf-80c7525566c2"), 13);
            public static PropertyKey ItemSource => new PropertyKey(new Guid("e1ad4953-a752-443c-93bf-80c7525566c2"), 17);
            /// <summary>
            /// JumpList is ID 3 in the e2d40928 family. QsCode is 2 and VoiceCommandExamples is 4.
            /// </summary>
            public static PropertyKey JumpList => new PropertyKey(new Guid("e2d40928-632c-4280-a202-e0c2ad1ea0f4"), 3);
            public static PropertyKey LinkText => new PropertyKey(new Guid("12fa14f5-c6fe-4545-bce2-1ed6cb6b8422"), 2);
            public static PropertyKey LocalWeights => new PropertyKey(new Guid("79486778-4c6f-4dde-bc53-cd594311af99"), 2);
            public static PropertyKey ParentId => new PropertyKey(new Guid("e1ad4953-a752-443c-93bf-80c7525566c2"), 10);
            public static PropertyKey QsCode => new PropertyKey(new Guid("e2d40928-632c-4280-a202-e0c2ad1ea0f4"), 2);
            public static PropertyKey ReferrerId => new PropertyKey(new Guid("a8a7a412-1927-4a34-b1d4-45f67cc672fb"), 2);
            public static PropertyKey RegionId => new PropertyKey(new Guid("e1ad4953-a752-443c-93bf-80c7525566c2"), 16);
            public static PropertyKey RenderingTemplate => new PropertyKey(new Guid("e1ad4953-a752-443c-93bf-80c7525566c2"), 3);
            public static PropertyKey RequireInstall => new PropertyKey(new Guid("cc158e89-6581-4311-9637-a8da9002f118"), 2);
            public static PropertyKey RequireTemplate => new PropertyKey(new Guid("73389854-0b42-4ea6-bc67-847d430899fd"), 2);
            public static PropertyKey RequiresConsent => new PropertyKey(new Guid("e1ad4953-a752-443c-93bf-80c7525566c2"), 27);
            public static PropertyKey SuggestionContext => new PropertyKey(new Guid("e1ad4953-a752-443c-93bf-80c7525566c2"), 15);
            public static PropertyKey SuggestionDetailText => new PropertyKey(new Guid("e9641eff-af25-4db7-947b-4128929f8ef5"), 2);
            public static PropertyKey SuppressLocalHero => new PropertyKey(new Guid("b769d0fe-bc33-421a-8ce6-45add82ec756"), 2);
            public static PropertyKey TelemetryData => new PropertyKey(new Guid("e1ad4953-a752-443c-93bf-80c7525566c2"), 8);
            public static PropertyKey TelemetryId => new PropertyKey(new Guid("e1ad4953-a752-443c-93bf-80c7525566c2"), 5);
            public static PropertyKey TopLevelId => new PropertyKey(new Guid("e1ad4953-a752-443c-93bf-80c7525566c2"), 12);
            /// <summary>
            /// Type takes ID 2, the lowest ID used under e1ad4953 here.
            /// </summary>
            public static PropertyKey Type => new PropertyKey(new Guid("e1ad4953-a752-443c-93bf-80c7525566c2"), 2);
            /// <summary>
            /// Last member of the e2d40928 family, with ID 4.
            /// </summary>
            public static PropertyKey VoiceCommandExamples => new PropertyKey(new Guid("e2d40928-632c-4280-a202-e0c2ad1ea0f4"), 4);
        }
        public static partial class Contact
        {
            /// <summary>
            /// The three account-picture keys share GUID 0b8bb018 and use IDs 2, 3 and 4 for
            /// DynamicVideo, Large and Small.
            /// </summary>
            public static PropertyKey AccountPictureDynamicVideo => new PropertyKey(new Guid("0b8bb018-2725-4b44-92ba-7933aeb2dde7"), 2);
            public static PropertyKey AccountPictureLarge => new PropertyKey(new Guid("0b8bb018-2725-4b44-92ba-7933aeb2dde7"), 3);
            public static PropertyKey AccountPictureSmall => new PropertyKey(new Guid("0b8bb018-2725-4b44-92ba-7933aeb2dde7"), 4);
            public static PropertyKey Anniversary => new PropertyKey(new Guid("9ad5badb-cea7-4470-a03d-b84e51b9949e"), 100);
            public static PropertyKey AssistantName => new PropertyKey(new Guid("cd102c9c-5540-4a88-a6f6-64e4981c8cd1"), 100);
            public static PropertyKey AssistantTelephone => new PropertyKey(new Guid("9a93244d-a7ad-4ff8-9b99-45ee4cc09af6"), 100);
            /// <summary>
            /// Birthday uses GUID 176dc63c with ID 47. The same GUID also carries HomeTelephone
            /// (20), HomeAddressCity (65) and GivenName (70), so these four keys differ only by ID.
            /// </summary>
            public static PropertyKey Birthday => new PropertyKey(new Guid("176dc63c-2688-4e89-8143-a347800f25e9"), 47);
            public static PropertyKey BusinessAddress => new PropertyKey(new Guid("730fb6dd-cf7c-426b-a03f-bd166cc9ee24"), 100);
            /// <summary>
            /// Numbered business addresses use GUID a7b6f596, which the numbered home addresses
            /// share. Each address slot takes five consecutive IDs in the order Street, Locality,
            /// Region, Country, PostalCode. Business slots start at 116. For example,
            /// BusinessAddress1Country is 116 + 3 = 119.
            /// </summary>
            public static PropertyKey BusinessAddress1Country => new PropertyKey(new Guid("a7b6f596-d678-4bc1-b05f-0203d27e8aa1"), 119);
            public static PropertyKey BusinessAddress1Locality => new PropertyKey(new Guid("a7b6f596-d678-4bc1-b05f-0203d27e8aa1"), 117);
            public static PropertyKey BusinessAddress1PostalCode => new PropertyKey(new Guid("a7b6f596-d678-4bc1-b05f-0203d27e8aa1"), 120);
            public static PropertyKey BusinessAddress1Region => new PropertyKey(new Guid("a7b6f596-d678-4bc1-b05f-0203d27e8aa1"), 118);
            /// <summary>
            /// Street is the first ID of each slot. Business slots 1, 2 and 3 begin at 116, 121 and
            /// 126.
            /// </summary>
            public static PropertyKey BusinessAddress1Street => new PropertyKey(new Guid("a7b6f596-d678-4bc1-b05f-0203d27e8aa1"), 116);
            /// <summary>
            /// Worked value: slot 2 starts at 116 + 5 = 121, and Country is the fourth field, so
            /// its ID is 121 + 3 = 124.
            /// </summary>
            public static PropertyKey BusinessAddress2Country => new PropertyKey(new Guid("a7b6f596-d678-4bc1-b05f-0203d27e8aa1"), 124);
            public static PropertyKey BusinessAddress2Locality => new PropertyKey(new Guid("a7b6f596-d678-4bc1-b05f-0203d27e8aa1"), 122);
            public static PropertyKey BusinessAddress2PostalCode => new PropertyKey(new Guid("a7b6f596-d678-4bc1-b05f-0203d27e8aa1"), 125);
            public static PropertyKey BusinessAddress2Region => new PropertyKey(new Guid("a7b6f596-d678-4bc1-b05f-0203d27e8aa1"), 123);
            public static PropertyKey BusinessAddress2Street => new PropertyKey(new Guid("a7b6f596-d678-4bc1-b05f-0203d27e8aa1"), 121);
            /// <summary>
            /// Slot 3 starts at 126, so Country is 126 + 3 = 129 and PostalCode, the fifth field,
            /// is 130, the highest ID in the business range.
            /// </summary>
            public static PropertyKey BusinessAddress3Country => new PropertyKey(new Guid("a7b6f596-d678-4bc1-b05f-0203d27e8aa1"), 129);
            public static PropertyKey BusinessAddress3Locality => new PropertyKey(new Guid("a7b6f596-d678-4bc1-b05f-0203d27e8aa1"), 127);
            public static PropertyKey BusinessAddress3PostalCode => new PropertyKey(new Guid("a7b6f596-d678-4bc1-b05f-0203d27e8aa1"), 130);
            public static PropertyKey BusinessAddress3Region => new PropertyKey(new Guid("a7b6f596-d678-4bc1-b05f-0203d27e8aa1"), 128);
            public static PropertyKey BusinessAddress3Street => new PropertyKey(new Guid("a7b6f596-d678-4bc1-b05f-0203d27e8aa1"), 126);
            /// <summary>
            /// The unnumbered business-address keys each have their own GUID with ID 100. They are
            /// separate keys from the numbered slots above, and nothing here maps one to the other.
            /// </summary>
            public static PropertyKey BusinessAddressCity => new PropertyKey(new Guid("402b5934-ec5a-48c3-93e6-85e86a2d934e"), 100);
            public static PropertyKey BusinessAddressCountry => new PropertyKey(new Guid("b0b87314-fcf6-4feb-8dff-a50da6af561c"), 100);
            public static PropertyKey BusinessAddressPostOfficeBox => new PropertyKey(new Guid("bc4e71ce-17f9-48d5-bee9-021df0ea5409"), 100);
            public static PropertyKey BusinessAddressPostalCode => new PropertyKey(new Guid("e1d4a09e-d758-4cd1-b6ec-34a8b5a73f80"), 100);
            public static PropertyKey BusinessAddressState => new PropertyKey(new Guid("446f787f-10c4-41cb-a6c4-4d0343551597"), 100);
            public static PropertyKey BusinessAddressStreet => new PropertyKey(new Guid("ddd1460f-c0bf-4553-8ce4-10433c908fb0"), 100);
            /// <summary>
            /// Business, home and general email addresses are three separate keys, each with its
            /// own GUID and ID 100.
            /// </summary>
            public static PropertyKey BusinessEmailAddresses => new PropertyKey(new Guid("f271c659-7e5e-471f-ba25-7f77b286f836"), 100);
            public static PropertyKey BusinessFaxNumber => new PropertyKey(new Guid("91eff6f3-2e27-42ca-933e-7c999fbe310b"), 100);
            public static PropertyKey BusinessHomePage => new PropertyKey(new Guid("56310920-2491-4919-99ce-eadb06fafdb2"), 100);
            public static PropertyKey BusinessTelephone => new PropertyKey(new Guid("6a15e5a0-0a1e-4cd7-bb8c-d2f1b0c929bc"), 100);
            public static PropertyKey CallbackTelephone => new PropertyKey(new Guid("bf53d1c3-49e0-4f7f-8567-5a821d8ac542"), 100);
            public static PropertyKey CarTelephone => new PropertyKey(new Guid("8fdc6dea-b929-412b-ba90-397a257465fe"), 100);
            public static PropertyKey Children => new PropertyKey(new Guid("d4729704-8ef1-43ef-9024-2bd381187fd5"), 100);
            public static PropertyKey CompanyMainTelephone => new PropertyKey(new Guid("8589e481-6040-473d-b171-7fa89c2708ed"), 100);
            public static PropertyKey ConnectedServiceDisplayName => new PropertyKey(new Guid("39b77f4f-a104-4863-b395-2db2ad8f7bc1"), 100);
            public static PropertyKey ConnectedServiceIdentities => new PropertyKey(new Guid("80f41eb8-afc4-4208-aa5f-cce21a627281"), 100);
            public static PropertyKey ConnectedServiceName => new PropertyKey(new Guid("b5c84c9e-5927-46b5-a3cc-933c21b78469"), 100);
            public static PropertyKey ConnectedServiceSupportedActions => new PropertyKey(new Guid("a19fb7a9-024b-4371-a8bf-4d29c3e4e9c9"), 100);
            public static PropertyKey DataSuppliers => new PropertyKey(new Guid("9660c283-fc3a-4a08-a096-eed3aac46da2"), 100);
            public static PropertyKey Department => new PropertyKey(new Guid("fc9f7306-ff8f-4d49-9fb6-3ffe5c0951ec"), 100);
            public static PropertyKey DisplayBusinessPhoneNumbers => new PropertyKey(new Guid("364028da-d895-41fe-a584-302b1bb70a76"), 100);
            public static PropertyKey DisplayHomePhoneNumbers => new PropertyKey(new Guid("5068bcdf-d697-4d85-8c53-1f1cdab01763"), 100);
            public static PropertyKey DisplayMobilePhoneNumbers => new PropertyKey(new Guid("9cb0c358-9d7a-46b1-b466-dcc6f1a3d93d"), 100);
            public static PropertyKey DisplayOtherPhoneNumbers => new PropertyKey(new Guid("03089873-8ee8-4191-bd60-d31f72b7900b"), 100);
            /// <summary>
            /// EmailAddress, EmailAddress2, EmailAddress3 and EmailAddresses use four different
            /// GUIDs. The trailing digit in the name does not correspond to any ID; all four use
            /// 100.
            /// </summary>
            public static PropertyKey EmailAddress => new PropertyKey(new Guid("f8fa7fa3-d12b-4785-8a4e-691a94f7a3e7"), 100);
            public static PropertyKey EmailAddress2 => new PropertyKey(new Guid("38965063-edc8-4268-8491-b7723172cf29"), 100);
            public static PropertyKey EmailAddress3 => new PropertyKey(new Guid("644d37b4-e1b3-4bad-b099-7e7c04966aca"), 100);
            public static PropertyKey EmailAddresses => new PropertyKey(new Guid("84d8f337-981d-44b3-9615-c7596dba17e3"), 100);
            public static PropertyKey EmailName => new PropertyKey(new Guid("cc6f4f24-6083-4bd4-8754-674d0de87ab8"), 100);
            public static PropertyKey FileAsName => new PropertyKey(new Guid("f1a24aa7-9ca7-40f6-89ec-97def9ffe8db"), 100);
            public static PropertyKey FirstName => new PropertyKey(new Guid("14977844-6b49-4aad-a714-a4513bf60460"), 100);
            public static PropertyKey FullName => new PropertyKey(new Guid("635e9051-50a5-4ba2-b9db-4ed056c77296"), 100);
            /// <summary>
            /// Gender (100) and GenderValue (101) share one GUID and differ only by property ID.
            /// </summary>
            public static PropertyKey Gender => new PropertyKey(new Guid("3c8cee58-d4f0-4cf9-b756-4e5d24447bcd"), 100);
            public static PropertyKey GenderValue => new PropertyKey(new Guid("3c8cee58-d4f0-4cf9-b756-4e5d24447bcd"), 101);
            /// <summary>
            /// GivenName is ID 70 in the 176dc63c family that also carries Birthday. It is a
            /// different key from FirstName, which has its own GUID with ID 100.
            /// </summary>
            public static PropertyKey GivenName => new PropertyKey(new Guid("176dc63c-2688-4e89-8143-a347800f25e9"), 70);
            public static PropertyKey Hobbies => new PropertyKey(new Guid("5dc2253f-5e11-4adf-9cfe-910dd01e3e70"), 100);
            public static PropertyKey HomeAddress => new PropertyKey(new Guid("98f98354-617a-46b8-8560-5b1b64bf1f89"), 100);
            /// <summary>
            /// Numbered home addresses use the same a7b6f596 GUID and five-field order as the
            /// business slots, starting at 101. HomeAddress1Country is 101 + 3 = 104.
            /// </summary>
            public static PropertyKey HomeAddress1Country => new PropertyKey(new Guid("a7b6f596-d678-4bc1-b05f-0203d27e8aa1"), 104);
            public static PropertyKey HomeAddress1Locality => new PropertyKey(new Guid("a7b6f596-d678-4bc1-b05f-0203d27e8aa1"), 102);
            public static PropertyKey HomeAddress1PostalCode => new PropertyKey(new Guid("a7b6f596-d678-4bc1-b05f-0203d27e8aa1"), 105);
            public static PropertyKey HomeAddress1Region => new PropertyKey(new Guid("a7b6f596-d678-4bc1-b05f-0203d27e8aa1"), 103);
            /// <summary>
            /// Home slots 1, 2 and 3 begin at 101, 106 and 111. Each begins with Street.
            /// </summary>
            public static PropertyKey HomeAddress1Street => new PropertyKey(new Guid("a7b6f596-d678-4bc1-b05f-0203d27e8aa1"), 101);
            public static PropertyKey HomeAddress2Country => new PropertyKey(new Guid("a7b6f596-d678-4bc1-b05f-0203d27e8aa1"), 109);
            public static PropertyKey HomeAddress2Locality => new PropertyKey(new Guid("a7b6f596-d678-4bc1-b05f-0203d27e8aa1"), 107);
            public static PropertyKey HomeAddress2PostalCode => new PropertyKey(new Guid("a7b6f596-d678-4bc1-b05f-0203d27e8aa1"), 110);
            public static PropertyKey HomeAddress2Region => new PropertyKey(new Guid("a7b6f596-d678-4bc1-b05f-0203d27e8aa1"), 108);
            /// <summary>
            /// Worked value: slot 2 starts at 101 + 5 = 106, and Street is the first field, so its
            /// ID is 106.
            /// </summary>
            public static PropertyKey HomeAddress2Street => new PropertyKey(new Guid("a7b6f596-d678-4bc1-b05f-0203d27e8aa1"), 106);
            public static PropertyKey HomeAddress3Country => new PropertyKey(new Guid("a7b6f596-d678-4bc1-b05f-0203d27e8aa1"), 114);
            public static PropertyKey HomeAddress3Locality => new PropertyKey(new Guid("a7b6f596-d678-4bc1-b05f-0203d27e8aa1"), 112);
            public static PropertyKey HomeAddress3PostalCode => new PropertyKey(new Guid("a7b6f596-d678-4bc1-b05f-0203d27e8aa1"), 115);
            public static PropertyKey HomeAddress3Region => new PropertyKey(new Guid("a7b6f596-d678-4bc1-b05f-0203d27e8aa1"), 113);
            /// <summary>
            /// Slot 3 Street is 111. The home range ends at 115 with HomeAddress3PostalCode, and
            /// the business range begins at 116.
            /// </summary>
            public static PropertyKey HomeAddress3Street => new PropertyKey(new Guid("a7b6f596-d678-4bc1-b05f-0203d27e8aa1"), 111);
            /// <summary>
            /// HomeAddressCity is ID 65 in the 176dc63c family, unlike most unnumbered home-address
            /// keys, which have their own GUID with ID 100.
            /// </summary>
            public static PropertyKey HomeAddressCity => new PropertyKey(new Guid("176dc63c-2688-4e89-8143-a347800f25e9"), 65);
            public static PropertyKey HomeAddressCountry => new PropertyKey(new Guid("08a65aa1-f4c9-43dd-9ddf-a33d8e7ead85"), 100);
            public static PropertyKey HomeAddressPostOfficeBox => new PropertyKey(new Guid("7b9f6399-0a3f-4b12-89bd-4adc51c918af"), 100);
            public static PropertyKey HomeAddressPostalCode => new PropertyKey(new Guid("8afcc170-8a46-4b53-9eee-90bae7151e62"), 100);
            public static PropertyKey HomeAddressState => new PropertyKey(new Guid("c89a23d0-7d6d-4eb8-87d4-776a82d493e5"), 100);
            public static PropertyKey HomeAddressStreet => new PropertyKey(new Guid("0adef160-db3f-4308-9a21-06237b16fa2a"), 100);
            public static PropertyKey HomeEmailAddresses => new PropertyKey(new Guid("56c90e9d-9d46-4963-886f-2e1cd9a694ef"), 100);
            public static PropertyKey HomeFaxNumber => new PropertyKey(new Guid("660e04d6-81ab-4977-a09f-82313113ab26"), 100);
            /// <summary>
            /// HomeTelephone is ID 20 in the same 176dc63c family as Birthday, HomeAddressCity and
            /// GivenName.
            /// </summary>
            public static PropertyKey HomeTelephone => new PropertyKey(new Guid("176dc63c-2688-4e89-8143-a347800f25e9"), 20);
            public static PropertyKey IMAddress => new PropertyKey(new Guid("d68dbd8a-3374-4b81-9972-3ec30682db3d"), 100);
            public static PropertyKey Initials => new PropertyKey(new Guid("f3d8f40d-50cb-44a2-9718-40cb9119495d"), 100);
            /// <summary>
            /// Job-info keys share GUID 00f63dd8. Slot 1 runs YomiCompanyName 101, CompanyName 102,
            /// Title 103, OfficeLocation 104, Manager 105 and Department 106. The company addresses
            /// sit apart at 120, 121 and 123.
            /// </summary>
            public static PropertyKey JobInfo1CompanyAddress => new PropertyKey(new Guid("00f63dd8-22bd-4a5d-ba34-5cb0b9bdcb03"), 120);
            public static PropertyKey JobInfo1CompanyName => new PropertyKey(new Guid("00f63dd8-22bd-4a5d-ba34-5cb0b9bdcb03"), 102);
            public static PropertyKey JobInfo1Department => new PropertyKey(new Guid("00f63dd8-22bd-4a5d-ba34-5cb0b9bdcb03"), 106);
            public static PropertyKey JobInfo1Manager => new PropertyKey(new Guid("00f63dd8-22bd-4a5d-ba34-5cb0b9bdcb03"), 105);
            public static PropertyKey JobInfo1OfficeLocation => new PropertyKey(new Guid("00f63dd8-22bd-4a5d-ba34-5cb0b9bdcb03"), 104);
            public static PropertyKey JobInfo1Title => new PropertyKey(new Guid("00f63dd8-22bd-4a5d-ba34-5cb0b9bdcb03"), 103);
            /// <summary>
            /// YomiCompanyName opens slot 1 at 101. Slot 2 opens at 107 and follows the same order
            /// through OfficeLocation, so JobInfo2Title is 107 + 2 = 109.
            /// </summary>
            public static PropertyKey JobInfo1YomiCompanyName => new PropertyKey(new Guid("00f63dd8-22bd-4a5d-ba34-5cb0b9bdcb03"), 101);
            /// <summary>
            /// Company addresses do not follow the per-slot offsets. They take IDs 120, 121 and 123
            /// for slots 1, 2 and 3, so each must be copied exactly.
            /// </summary>
            public static PropertyKey JobInfo2CompanyAddress => new PropertyKey(new Guid("00f63dd8-22bd-4a5d-ba34-5cb0b9bdcb03"), 121);
            public static PropertyKey JobInfo2CompanyName => new PropertyKey(new Guid("00f63dd8-22bd-4a5d-ba34-5cb0b9bdcb03"), 108);
            public static PropertyKey JobInfo2Department => new PropertyKey(new Guid("00f63dd8-22bd-4a5d-ba34-5cb0b9bdcb03"), 113);
            /// <summary>
            /// Slot 2 Manager is 112 and Department is 113. These do not follow slot 1's step of
            /// one after OfficeLocation (110), so neither can be derived by adding a fixed offset.
            /// </summary>
            public static PropertyKey JobInfo2Manager => new PropertyKey(new Guid("00f63dd8-22bd-4a5d-ba34-5cb0b9bdcb03"), 112);
            public static PropertyKey JobInfo2OfficeLocation => new PropertyKey(new Guid("00f63dd8-22bd-4a5d-ba34-5cb0b9bdcb03"), 110);
            public static PropertyKey JobInfo2Title => new PropertyKey(new Guid("00f63dd8-22bd-4a5d-ba34-5cb0b9bdcb03"), 109);
            public static PropertyKey JobInfo2YomiCompanyName => new PropertyKey(new Guid("00f63dd8-22bd-4a5d-ba34-5cb0b9bdcb03"), 107);
            public static PropertyKey JobInfo3CompanyAddress => new PropertyKey(new Guid("00f63dd8-22bd-4a5d-ba34-5cb0b9bdcb03"), 123);
            /// <summary>
            /// Slot 3 CompanyName is 115.
            /// </summary>
            public static PropertyKey JobInfo3CompanyName => new PropertyKey(new Guid("00f63dd8-22bd-4a5d-ba34-5cb0b9bdcb03"), 115);
            /// <summary>
            /// Slot 3 Department is 119, one below JobInfo1CompanyAddress at 120. Adding a job-info
            /// key means checking its ID against every ID already used under 00f63dd8.
            /// </summary>
            public static PropertyKey JobInfo3Department => new PropertyKey(new Guid("00f63dd8-22bd-4a5d-ba34-5cb0b9bdcb03"), 119);
        }
    }
}
