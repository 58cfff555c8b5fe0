/*
 * Builds a catalog of property keys, each pairing a GUID with an integer identifier, grouped in
 * static classes nested under a class named System, so a key is reached by a dotted path such as
 * System.Photo.ISOSpeed. Every member is a read-only static property whose getter parses its GUID
 * string and constructs a new PropertyKey on each read. Nothing is cached and no state is shared,
 * so the getters need no setup and can be read in any order. Some groups put all their keys under
 * one GUID and tell them apart only by the integer, while others give each key its own GUID and
 * use 100.
 */
namespace callback.ShellBoost.Core.WindowsPropertySystem
{
    public static partial class System
    {
        public static partial class Photo
        {
            /// <summary>
            /// The enclosing class is named System, which hides the System namespace for any name
            /// written inside it. That is why each getter spells the type global::System.Guid:
            /// without the prefix, System.Guid would resolve to this class and fail to compile.
            /// Each read parses the string again and returns a newly built key, so a caller that
            /// uses a key in a loop can hold it in a local.
            /// </summary>
            public static PropertyKey FocalPlaneYResolution { get => new PropertyKey(new global::System.Guid("4fffe4d0-914f-4ac4-8d6f-c9c61de169b1"), 100); }
            /// <summary>
            /// The Denominator and Numerator keys here each have their own GUID, different from the
            /// base FocalPlaneYResolution GUID, and all three use 100. They are three unrelated
            /// keys, not one GUID with three integers, so no part can be derived from the others.
            /// The same holds for the GainControl and MaxAperture pairs.
            /// </summary>
            public static PropertyKey FocalPlaneYResolutionDenominator { get => new PropertyKey(new global::System.Guid("1d6179a6-a876-4031-b013-3347b2b64dc8"), 100); }
            public static PropertyKey FocalPlaneYResolutionNumerator { get => new PropertyKey(new global::System.Guid("a2e541c5-4440-4ba8-867e-75cfc06828cd"), 100); }
            public static PropertyKey GainControl { get => new PropertyKey(new global::System.Guid("fa304789-00c7-4d80-904a-1e4dcc7265aa"), 100); }
            public static PropertyKey GainControlDenominator { get => new PropertyKey(new global::System.Guid("42864dfd-9da4-4f77-bded-4aad7b256735"), 100); }
            public static PropertyKey GainControlNumerator { get => new PropertyKey(new global::System.Guid("8e8ecf7c-b7b8-4eb8-a63f-0ee715c96f9e"), 100); }
            public static PropertyKey GainControlText { get => new PropertyKey(new global::System.Guid("c06238b2-0bf9-4279-a723-25856715cb9d"), 100); }
            /// <summary>
            /// ISOSpeed, LightSource, MeteringMode, Orientation, ShutterSpeed and SubjectDistance
            /// all share the GUID beginning 14b81da1 and differ only in the integer. ISOSpeed uses
            /// 34855 and LightSource uses 37384. Copying one of these lines and renaming it without
            /// changing the integer would produce a second property whose key is equal in both
            /// parts to the first.
            /// </summary>
            public static PropertyKey ISOSpeed { get => new PropertyKey(new global::System.Guid("14b81da1-0135-4d31-96d9-6cbfc9671a99"), 34855); }
            public static PropertyKey LensManufacturer { get => new PropertyKey(new global::System.Guid("e6ddcaf7-29c5-4f0a-9a68-d19412ec7090"), 100); }
            public static PropertyKey LensModel { get => new PropertyKey(new global::System.Guid("e1277516-2b5f-4869-89b1-2e585bd38b7a"), 100); }
            /// <summary>
            /// LightSource (37384) and MeteringMode (37383) differ by one. A one-digit slip in
            /// either integer lands on the other existing key instead of producing an unused one,
            /// so nothing would fail to show the mistake.
            /// </summary>
            public static PropertyKey LightSource { get => new PropertyKey(new global::System.Guid("14b81da1-0135-4d31-96d9-6cbfc9671a99"), 37384); }
            public static PropertyKey MakerNote { get => new PropertyKey(new global::System.Guid("fa303353-b659-4052-85e9-bcac79549b84"), 100); }
            public static PropertyKey MakerNoteOffset { get => new PropertyKey(new global::System.Guid("813f4124-34e6-4d17-ab3e-6b1f3c2247a1"), 100); }
            public static PropertyKey MaxAperture { get => new PropertyKey(new global::System.Guid("08f6d7c2-e3f2-44fc-af1e-5aa5c81a2d3e"), 100); }
            public static PropertyKey MaxApertureDenominator { get => new PropertyKey(new global::System.Guid("c77724d4-601f-46c5-9b89-c53f93bceb77"), 100); }
            public static PropertyKey MaxApertureNumerator { get => new PropertyKey(new global::System.Guid("c107e191-a459-44c5-9ae6-b952ad4b906d"), 100); }
            public static PropertyKey MeteringMode { get => new PropertyKey(new global::System.Guid("14b81da1-0135-4d31-96d9-6cbfc9671a99"), 37383); }
            public static PropertyKey MeteringModeText { get => new PropertyKey(new global::System.Guid("f628fd8c-7ba8-465a-a65b-c5aa79263a9e"), 100); }
            /// <summary>
            /// Orientation sits under the shared 14b81da1 GUID with 274. Its OrientationText
            /// companion has a separate GUID with 100. Every Text key in this class, such as
            /// GainControlText, MeteringModeText or WhiteBalanceText, has a GUID different from its
            /// base key.
            /// </summary>
            public static PropertyKey Orientation { get => new PropertyKey(new global::System.Guid("14b81da1-0135-4d31-96d9-6cbfc9671a99"), 274); }
            public static PropertyKey OrientationText { get => new PropertyKey(new global::System.Guid("a9ea193c-c511-498a-a06b-58e2776dcc28"), 100); }
            public static PropertyKey PeopleNames { get => new PropertyKey(new global::System.Guid("e8309b6e-084c-49b4-b1fc-90a80331b638"), 100); }
            public static PropertyKey PhotometricInterpretation { get => new PropertyKey(new global::System.Guid("341796f1-1df9-4b1c-a564-91bdefa43877"), 100); }
            public static PropertyKey PhotometricInterpretationText { get => new PropertyKey(new global::System.Guid("821437d6-9eab-4765-a589-3b1cbbd22a61"), 100); }
            public static PropertyKey ProgramMode { get => new PropertyKey(new global::System.Guid("6d217f6d-3f6a-4825-b470-5f03ca2fbe9b"), 100); }
            public static PropertyKey ProgramModeText { get => new PropertyKey(new global::System.Guid("7fe3aa27-2648-42f3-89b0-454e5cb150c3"), 100); }
            public static PropertyKey RelatedSoundFile { get => new PropertyKey(new global::System.Guid("318a6b45-087f-4dc2-b8cc-05359551fc9e"), 100); }
            public static PropertyKey Saturation { get => new PropertyKey(new global::System.Guid("49237325-a95a-4f67-b211-816b2d45d2e0"), 100); }
            public static PropertyKey SaturationText { get => new PropertyKey(new global::System.Guid("61478c08-b600-4a84-bbe4-e99c45f0a072"), 100); }
            public static PropertyKey Sharpness { get => new PropertyKey(new global::System.Guid("fc6976db-8349-4970-ae97-b3c5316a08f0"), 100); }
            public static PropertyKey SharpnessText { get => new PropertyKey(new global::System.Guid("51ec3f47-dd50-421d-8769-334f50424b1e"), 100); }
            /// <summary>
            /// ShutterSpeed shows a mixed layout: the base key uses the shared GUID with 37377,
            /// while its Denominator and Numerator each get their own GUID with 100.
            /// SubjectDistance follows the same layout with 37382. FocalPlaneYResolution instead
            /// gives the base key its own GUID too, so the pattern cannot be assumed when adding a
            /// related key.
            /// </summary>
            public static PropertyKey ShutterSpeed { get => new PropertyKey(new global::System.Guid("14b81da1-0135-4d31-96d9-6cbfc9671a99"), 37377); }
            public static PropertyKey ShutterSpeedDenominator { get => new PropertyKey(new global::System.Guid("e13d8975-81c7-4948-ae3f-37cae11e8ff7"), 100); }
            public static PropertyKey ShutterSpeedNumerator { get => new PropertyKey(new global::System.Guid("16ea4042-d6f4-4bca-8349-7c78d30fb333"), 100); }
            public static PropertyKey SubjectDistance { get => new PropertyKey(new global::System.Guid("14b81da1-0135-4d31-96d9-6cbfc9671a99"), 37382); }
            public static PropertyKey SubjectDistanceDenominator { get => new PropertyKey(new global::System.Guid("0c840a88-b043-466d-9766-d4b26da3fa77"), 100); }
            public static PropertyKey SubjectDistanceNumerator { get => new PropertyKey(new global::System.Guid("8af4961c-f526-43e5-aa81-db768219178d"), 100); }
            public static PropertyKey TagViewAggregate { get => new PropertyKey(new global::System.Guid("b812f15d-c2d8-4bbf-bacd-79744346113f"), 100); }
            public static PropertyKey TranscodedForSync { get => new PropertyKey(new global::System.Guid("9a8ebb75-6458-4e82-bacb-35c0095b03bb"), 100); }
            public static PropertyKey WhiteBalance { get => new PropertyKey(new global::System.Guid("ee3d3d8a-5381-4cfa-b13b-aaf66b5f4ec9"), 100); }
            /// <summary>
            /// Members of Photo appear in name order, as in the other classes here. The integers
            /// therefore do not run in sequence, and a new key goes in by name, not by number.
            /// </summary>
            public static PropertyKey WhiteBalanceText { get => new PropertyKey(new global::System.Guid("6336b95e-c7a7-426d-86fd-7ae3d39c84b4"), 100); }
        }

        /// <summary>
        /// PrintStatus is not declared partial, so all of its members are the ones listed here. All
        /// seven share the GUID beginning dd141766 and use the integers 2 to 8. ScanStatus.Profile
        /// below uses the same GUID with 9. A new key under that GUID that reuses any of 2 to 9
        /// would equal an existing key.
        /// </summary>
        public static class PrintStatus
        {
            /// <summary>
            /// Because members are sorted by name, the integers read 5, 2, 3, 8, 4, 6, 7 from top
            /// to bottom. A missing or repeated value is easier to spot after sorting them
            /// numerically.
            /// </summary>
            public static PropertyKey Comment { get => new PropertyKey(new global::System.Guid("dd141766-313a-4a30-90f0-056a7c968437"), 5); }
            public static PropertyKey DocumentCount { get => new PropertyKey(new global::System.Guid("dd141766-313a-4a30-90f0-056a7c968437"), 2); }
            public static PropertyKey ErrorStatus { get => new PropertyKey(new global::System.Guid("dd141766-313a-4a30-90f0-056a7c968437"), 3); }
            public static PropertyKey InfoStatus { get => new PropertyKey(new global::System.Guid("dd141766-313a-4a30-90f0-056a7c968437"), 8); }
            public static PropertyKey Location { get => new PropertyKey(new global::System.Guid("dd141766-313a-4a30-90f0-056a7c968437"), 4); }
            public static PropertyKey Preferences { get => new PropertyKey(new global::System.Guid("dd141766-313a-4a30-90f0-056a7c968437"), 6); }
            public static PropertyKey WarningStatus { get => new PropertyKey(new global::System.Guid("dd141766-313a-4a30-90f0-056a7c968437"), 7); }
        }

        /// <summary>
        /// All five Printer keys share the GUID beginning fe9e4c12 with the integers 3 to 7.
        /// Printer.Location and PrintStatus.Location both use 4, but their GUIDs differ, so they
        /// are distinct keys. Only the class prefix tells the two same-named properties apart in
        /// calling code.
        /// </summary>
        public static class Printer
        {
            public static PropertyKey Default { get => new PropertyKey(new global::System.Guid("fe9e4c12-aacb-4aa3-966d-91a29e6128b5"), 3); }
            public static PropertyKey Location { get => new PropertyKey(new global::System.Guid("fe9e4c12-aacb-4aa3-966d-91a29e6128b5"), 4); }
            public static PropertyKey Model { get => new PropertyKey(new global::System.Guid("fe9e4c12-aacb-4aa3-966d-91a29e6128b5"), 5); }
            public static PropertyKey QueueSize { get => new PropertyKey(new global::System.Guid("fe9e4c12-aacb-4aa3-966d-91a29e6128b5"), 6); }
            public static PropertyKey Status { get => new PropertyKey(new global::System.Guid("fe9e4c12-aacb-4aa3-966d-91a29e6128b5"), 7); }
        }

        /// <summary>
        /// Each of the nineteen PropGroup keys has its own GUID, and every one uses 100. Here the
        /// GUID alone distinguishes the keys, so changing a GUID while leaving the integer at 100
        /// is what makes a key new.
        /// </summary>
        public static class PropGroup
        {
            public static PropertyKey Advanced { get => new PropertyKey(new global::System.Guid("900a403b-097b-4b95-8ae2-071fdaeeb118"), 100); }
            public static PropertyKey Audio { get => new PropertyKey(new global::System.Guid("2804d469-788f-48aa-8570-71b9c187e138"), 100); }
            public static PropertyKey Calendar { get => new PropertyKey(new global::System.Guid("9973d2b5-bfd8-438a-ba94-5349b293181a"), 100); }
            public static PropertyKey Camera { get => new PropertyKey(new global::System.Guid("de00de32-547e-4981-ad4b-542f2e9007d8"), 100); }
            public static PropertyKey Contact { get => new PropertyKey(new global::System.Guid("df975fd3-250a-4004-858f-34e29a3e37aa"), 100); }
            public static PropertyKey Content { get => new PropertyKey(new global::System.Guid("d0dab0ba-368a-4050-a882-6c010fd19a4f"), 100); }
            public static PropertyKey Description { get => new PropertyKey(new global::System.Guid("8969b275-9475-4e00-a887-ff93b8b41e44"), 100); }
            public static PropertyKey FileSystem { get => new PropertyKey(new global::System.Guid("e3a7d2c1-80fc-4b40-8f34-30ea111bdc2e"), 100); }
            public static PropertyKey GPS { get => new PropertyKey(new global::System.Guid("f3713ada-90e3-4e11-aae5-fdc17685b9be"), 100); }
            public static PropertyKey General { get => new PropertyKey(new global::System.Guid("cc301630-b192-4c22-b372-9f4c6d338e07"), 100); }
            public static PropertyKey Image { get => new PropertyKey(new global::System.Guid("e3690a87-0fa8-4a2a-9a9f-fce8827055ac"), 100); }
            public static PropertyKey Media { get => new PropertyKey(new global::System.Guid("61872cf7-6b5e-4b4b-ac2d-59da84459248"), 100); }
            public static PropertyKey MediaAdvanced { get => new PropertyKey(new global::System.Guid("8859a284-de7e-4642-99ba-d431d044b1ec"), 100); }
            public static PropertyKey Message { get => new PropertyKey(new global::System.Guid("7fd7259d-16b4-4135-9f97-7c96ecd2fa9e"), 100); }
            public static PropertyKey Music { get => new PropertyKey(new global::System.Guid("68dd6094-7216-40f1-a029-43fe7127043f"), 100); }
            public static PropertyKey Origin { get => new PropertyKey(new global::System.Guid("2598d2fb-5569-4367-95df-5cd3a177e1a5"), 100); }
            public static PropertyKey PhotoAdvanced { get => new PropertyKey(new global::System.Guid("0cb2bf5a-9ee7-4a86-8222-f01e07fdadaf"), 100); }
            /// <summary>
            /// Inside PropGroup, the simple name RecordedTV binds to this property rather than to
            /// the sibling class System.RecordedTV. Any code added within PropGroup that needs the
            /// class must qualify the name.
            /// </summary>
            public static PropertyKey RecordedTV { get => new PropertyKey(new global::System.Guid("e7b33238-6584-4170-a5c0-ac25efd9da56"), 100); }
            public static PropertyKey Video { get => new PropertyKey(new global::System.Guid("bebe0920-7671-4c54-a3eb-49fddfc191ee"), 100); }
        }

        /// <summary>
        /// Sixteen PropList keys share the GUID beginning c9944a21, with no integer repeated among
        /// them. NonPersonal, StatusBar and XPDetailsPanel each use a different GUID. Before
        /// choosing an integer under the shared GUID, check that no sibling already uses it.
        /// </summary>
        public static class PropList
        {
            public static PropertyKey ConflictPrompt { get => new PropertyKey(new global::System.Guid("c9944a21-a406-48fe-8225-aec7e24c211b"), 11); }
            public static PropertyKey ContentViewModeForBrowse { get => new PropertyKey(new global::System.Guid("c9944a21-a406-48fe-8225-aec7e24c211b"), 13); }
            public static PropertyKey ContentViewModeForSearch { get => new PropertyKey(new global::System.Guid("c9944a21-a406-48fe-8225-aec7e24c211b"), 14); }
            /// <summary>
            /// DetailsPaneNullSelect (510) and DetailsPaneNullSelectTitle (511) sit far above the
            /// other integers under the shared GUID, which otherwise stay between 2 and 18.
            /// </summary>
            public static PropertyKey DetailsPaneNullSelect { get => new PropertyKey(new global::System.Guid("c9944a21-a406-48fe-8225-aec7e24c211b"), 510); }
            public static PropertyKey DetailsPaneNullSelectTitle { get => new PropertyKey(new global::System.Guid("c9944a21-a406-48fe-8225-aec7e24c211b"), 511); }
            public static PropertyKey ExtendedTileInfo { get => new PropertyKey(new global::System.Guid("c9944a21-a406-48fe-8225-aec7e24c211b"), 9); }
            public static PropertyKey FileOperationPrompt { get => new PropertyKey(new global::System.Guid("c9944a21-a406-48fe-8225-aec7e24c211b"), 10); }
            public static PropertyKey FullDetails { get => new PropertyKey(new global::System.Guid("c9944a21-a406-48fe-8225-aec7e24c211b"), 2); }
            public static PropertyKey InfoTip { get => new PropertyKey(new global::System.Guid("c9944a21-a406-48fe-8225-aec7e24c211b"), 4); }
            public static PropertyKey NonPersonal { get => new PropertyKey(new global::System.Guid("49d1091f-082e-493f-b23f-d2308aa9668c"), 100); }
            public static PropertyKey PreviewDetails { get => new PropertyKey(new global::System.Guid("c9944a21-a406-48fe-8225-aec7e24c211b"), 8); }
            public static PropertyKey PreviewTitle { get => new PropertyKey(new global::System.Guid("c9944a21-a406-48fe-8225-aec7e24c211b"), 6); }
            public static PropertyKey QuickTip { get => new PropertyKey(new global::System.Guid("c9944a21-a406-48fe-8225-aec7e24c211b"), 5); }
            public static PropertyKey SetDefaultsFor { get => new PropertyKey(new global::System.Guid("c9944a21-a406-48fe-8225-aec7e24c211b"), 12); }
            /// <summary>
            /// StatusBar uses 4, the same integer as InfoTip, but under a different GUID, so the
            /// two are separate keys. Changing only its GUID to the shared one would make it equal
            /// to InfoTip.
            /// </summary>
            public static PropertyKey StatusBar { get => new PropertyKey(new global::System.Guid("26dc287c-6e3d-4bd3-b2b0-6a26ba2e346d"), 4); }
            public static PropertyKey StatusIcons { get => new PropertyKey(new global::System.Guid("c9944a21-a406-48fe-8225-aec7e24c211b"), 16); }
            public static PropertyKey StatusIconsDisplayFlag { get => new PropertyKey(new global::System.Guid("c9944a21-a406-48fe-8225-aec7e24c211b"), 18); }
            public static PropertyKey TileInfo { get => new PropertyKey(new global::System.Guid("c9944a21-a406-48fe-8225-aec7e24c211b"), 3); }
            /// <summary>
            /// XPDetailsPanel is the only key in PropList whose integer is 0, and it has a GUID of
            /// its own.
            /// </summary>
            public static PropertyKey XPDetailsPanel { get => new PropertyKey(new global::System.Guid("f2275480-f782-4291-bd94-f13693513aec"), 0); }
        }

        /// <summary>
        /// Protocol holds one key, and the name Name also appears in SAM. Calling code must qualify
        /// it as Protocol.Name or SAM.Name.
        /// </summary>
        public static class Protocol
        {
            public static PropertyKey Name { get => new PropertyKey(new global::System.Guid("d9c22960-532c-4bc6-9876-7b12b52593d7"), 2); }
        }

        /// <summary>
        /// Thirteen RecordedTV keys share the GUID beginning 6d748de2, using 2, 3, 4, 5, 7, 10 and
        /// 12 to 18. NetworkAffiliation, OriginalBroadcastDate, RecordingTime and StationName each
        /// have their own GUID with 100.
        /// </summary>
        public static class RecordedTV
        {
            public static PropertyKey ChannelNumber { get => new PropertyKey(new global::System.Guid("6d748de2-8d38-4cc3-ac60-f009b057c557"), 7); }
            public static PropertyKey Credits { get => new PropertyKey(new global::System.Guid("6d748de2-8d38-4cc3-ac60-f009b057c557"), 4); }
            public static PropertyKey DateContentExpires { get => new PropertyKey(new global::System.Guid("6d748de2-8d38-4cc3-ac60-f009b057c557"), 15); }
            public static PropertyKey EpisodeName { get => new PropertyKey(new global::System.Guid("6d748de2-8d38-4cc3-ac60-f009b057c557"), 2); }
            public static PropertyKey IsATSCContent { get => new PropertyKey(new global::System.Guid("6d748de2-8d38-4cc3-ac60-f009b057c557"), 16); }
            public static PropertyKey IsClosedCaptioningAvailable { get => new PropertyKey(new global::System.Guid("6d748de2-8d38-4cc3-ac60-f009b057c557"), 12); }
            public static PropertyKey IsDTVContent { get => new PropertyKey(new global::System.Guid("6d748de2-8d38-4cc3-ac60-f009b057c557"), 17); }
            public static PropertyKey IsHDContent { get => new PropertyKey(new global::System.Guid("6d748de2-8d38-4cc3-ac60-f009b057c557"), 18); }
            public static PropertyKey IsRepeatBroadcast { get => new PropertyKey(new global::System.Guid("6d748de2-8d38-4cc3-ac60-f009b057c557"), 13); }
            public static PropertyKey IsSAP { get => new PropertyKey(new global::System.Guid("6d748de2-8d38-4cc3-ac60-f009b057c557"), 14); }
            public static PropertyKey NetworkAffiliation { get => new PropertyKey(new global::System.Guid("2c53c813-fb63-4e22-a1ab-0b331ca1e273"), 100); }
            public static PropertyKey OriginalBroadcastDate { get => new PropertyKey(new global::System.Guid("4684fe97-8765-4842-9c13-f006447b178c"), 100); }
            public static PropertyKey ProgramDescription { get => new PropertyKey(new global::System.Guid("6d748de2-8d38-4cc3-ac60-f009b057c557"), 3); }
            public static PropertyKey RecordingTime { get => new PropertyKey(new global::System.Guid("a5477f61-7a82-4eca-9dde-98b69b2479b3"), 100); }
            public static PropertyKey StationCallSign { get => new PropertyKey(new global::System.Guid("6d748de2-8d38-4cc3-ac60-f009b057c557"), 5); }
            /// <summary>
            /// StationName has its own GUID, while StationCallSign uses the shared GUID with 5.
            /// Related names here do not imply related keys.
            /// </summary>
            public static PropertyKey StationName { get => new PropertyKey(new global::System.Guid("1b5439e7-eba1-4af8-bdd7-7af1d4549493"), 100); }
            public static PropertyKey VideoQuality { get => new PropertyKey(new global::System.Guid("6d748de2-8d38-4cc3-ac60-f009b057c557"), 10); }
        }

        /// <summary>
        /// Both Recycle keys share one GUID. DateDeleted uses 3 and DeletedFrom uses 2, the reverse
        /// of their name order.
        /// </summary>
        public static class Recycle
        {
            public static PropertyKey DateDeleted { get => new PropertyKey(new global::System.Guid("9b174b33-40ff-11d2-a27e-00c04fc30871"), 3); }
            public static PropertyKey DeletedFrom { get => new PropertyKey(new global::System.Guid("9b174b33-40ff-11d2-a27e-00c04fc30871"), 2); }
        }

        /// <summary>
        /// These getters produce only identifiers. No member here reads or holds account data,
        /// Password included. Most SAM keys share the GUID beginning 705d8364, whose forty-two
        /// integers are all distinct. AccountIsDisabledForLogonUI, AccountName, AllowedLogon and
        /// DontEnumerateForLogon use three other GUIDs.
        /// </summary>
        public static class SAM
        {
            public static PropertyKey AccountIsDisabledForLogonUI { get => new PropertyKey(new global::System.Guid("8bf6b9f6-b4f5-482f-a2c2-44bdad2fcfa9"), 51); }
            /// <summary>
            /// AccountName uses 10 under its own GUID, while HomeDirectory also uses 10 under the
            /// shared GUID. The same integer under different GUIDs gives different keys.
            /// </summary>
            public static PropertyKey AccountName { get => new PropertyKey(new global::System.Guid("9c1fcf74-2d97-41ba-b4ae-cb2e3661a6e4"), 10); }
            public static PropertyKey AdminComment { get => new PropertyKey(new global::System.Guid("705d8364-7547-468c-8c88-84860bcbed4c"), 14); }
            /// <summary>
            /// AllowedLogon uses 2, as does Name, but AllowedLogon's GUID is shared only with
            /// DontEnumerateForLogon (3). The two keys named Allowed and Name are therefore
            /// distinct.
            /// </summary>
            public static PropertyKey AllowedLogon { get => new PropertyKey(new global::System.Guid("7ba3535d-69aa-4525-a938-f3ec79485377"), 2); }
            public static PropertyKey BatchLogin { get => new PropertyKey(new global::System.Guid("705d8364-7547-468c-8c88-84860bcbed4c"), 38); }
            public static PropertyKey CodePage { get => new PropertyKey(new global::System.Guid("705d8364-7547-468c-8c88-84860bcbed4c"), 22); }
            public static PropertyKey CountryCode { get => new PropertyKey(new global::System.Guid("705d8364-7547-468c-8c88-84860bcbed4c"), 21); }
            public static PropertyKey DateAccountExpires { get => new PropertyKey(new global::System.Guid("705d8364-7547-468c-8c88-84860bcbed4c"), 6); }
            public static PropertyKey DateChanged { get => new PropertyKey(new global::System.Guid("705d8364-7547-468c-8c88-84860bcbed4c"), 4); }
            public static PropertyKey DenyBatchLogin { get => new PropertyKey(new global::System.Guid("705d8364-7547-468c-8c88-84860bcbed4c"), 43); }
            /// <summary>
            /// Each Deny key's integer is its allowing counterpart's plus five. InteractiveLogin is
            /// 36 and DenyInteractiveLogin is 41, and NetworkLogin is 37 and DenyNetworkLogin is
            /// 42. The same offset holds for BatchLogin, ServiceLogin and RemoteInteractiveLogin.
            /// An edit to one side of a pair shows up against that offset.
            /// </summary>
            public static PropertyKey DenyInteractiveLogin { get => new PropertyKey(new global::System.Guid("705d8364-7547-468c-8c88-84860bcbed4c"), 41); }
            public static PropertyKey DenyNetworkLogin { get => new PropertyKey(new global::System.Guid("705d8364-7547-468c-8c88-84860bcbed4c"), 42); }
            public static PropertyKey DenyRemoteInteractiveLogin { get => new PropertyKey(new global::System.Guid("705d8364-7547-468c-8c88-84860bcbed4c"), 45); }
            public static PropertyKey DenyServiceLogin { get => new PropertyKey(new global::System.Guid("705d8364-7547-468c-8c88-84860bcbed4c"), 44); }
            public static PropertyKey Domain { get => new PropertyKey(new global::System.Guid("705d8364-7547-468c-8c88-84860bcbed4c"), 26); }
            public static PropertyKey DontEnumerateForLogon { get => new PropertyKey(new global::System.Guid("7ba3535d-69aa-4525-a938-f3ec79485377"), 3); }
            public static PropertyKey DontShowInLogonUI { get => new PropertyKey(new global::System.Guid("705d8364-7547-468c-8c88-84860bcbed4c"), 46); }
            public static PropertyKey FullName { get => new PropertyKey(new global::System.Guid("705d8364-7547-468c-8c88-84860bcbed4c"), 9); }
            /// <summary>
            /// GroupMembers (102) and ResidualID (103) are the only integers above 100 under the
            /// shared SAM GUID.
            /// </summary>
            public static PropertyKey GroupMembers { get => new PropertyKey(new global::System.Guid("705d8364-7547-468c-8c88-84860bcbed4c"), 102); }
            public static PropertyKey Groups { get => new PropertyKey(new global::System.Guid("705d8364-7547-468c-8c88-84860bcbed4c"), 31); }
            public static PropertyKey HomeDirectory { get => new PropertyKey(new global::System.Guid("705d8364-7547-468c-8c88-84860bcbed4c"), 10); }
            public static PropertyKey HomeDirectoryDrive { get => new PropertyKey(new global::System.Guid("705d8364-7547-468c-8c88-84860bcbed4c"), 11); }
            public static PropertyKey InteractiveLogin { get => new PropertyKey(new global::System.Guid("705d8364-7547-468c-8c88-84860bcbed4c"), 36); }
            public static PropertyKey LogonHours { get => new PropertyKey(new global::System.Guid("705d8364-7547-468c-8c88-84860bcbed4c"), 20); }
            public static PropertyKey Name { get => new PropertyKey(new global::System.Guid("705d8364-7547-468c-8c88-84860bcbed4c"), 2); }
            public static PropertyKey NetworkLogin { get => new PropertyKey(new global::System.Guid("705d8364-7547-468c-8c88-84860bcbed4c"), 37); }
            public static PropertyKey Password { get => new PropertyKey(new global::System.Guid("705d8364-7547-468c-8c88-84860bcbed4c"), 17); }
            public static PropertyKey PasswordCanChange { get => new PropertyKey(new global::System.Guid("705d8364-7547-468c-8c88-84860bcbed4c"), 7); }
            public static PropertyKey PasswordExpired { get => new PropertyKey(new global::System.Guid("705d8364-7547-468c-8c88-84860bcbed4c"), 23); }
            public static PropertyKey PasswordHint { get => new PropertyKey(new global::System.Guid("705d8364-7547-468c-8c88-84860bcbed4c"), 25); }
            public static PropertyKey PasswordIsEmpty { get => new PropertyKey(new global::System.Guid("705d8364-7547-468c-8c88-84860bcbed4c"), 50); }
            public static PropertyKey PasswordLastSet { get => new PropertyKey(new global::System.Guid("705d8364-7547-468c-8c88-84860bcbed4c"), 5); }
            public static PropertyKey PasswordMustChange { get => new PropertyKey(new global::System.Guid("705d8364-7547-468c-8c88-84860bcbed4c"), 8); }
            public static PropertyKey ProfilePath { get => new PropertyKey(new global::System.Guid("705d8364-7547-468c-8c88-84860bcbed4c"), 13); }
            public static PropertyKey RemoteInteractiveLogin { get => new PropertyKey(new global::System.Guid("705d8364-7547-468c-8c88-84860bcbed4c"), 40); }
            public static PropertyKey ResidualID { get => new PropertyKey(new global::System.Guid("705d8364-7547-468c-8c88-84860bcbed4c"), 103); }
            public static PropertyKey ScriptPath { get => new PropertyKey(new global::System.Guid("705d8364-7547-468c-8c88-84860bcbed4c"), 12); }
            public static PropertyKey SecurityID { get => new PropertyKey(new global::System.Guid("705d8364-7547-468c-8c88-84860bcbed4c"), 18); }
            public static PropertyKey ServiceLogin { get => new PropertyKey(new global::System.Guid("705d8364-7547-468c-8c88-84860bcbed4c"), 39); }
            public static PropertyKey ShellAdminObjectProps { get => new PropertyKey(new global::System.Guid("705d8364-7547-468c-8c88-84860bcbed4c"), 47); }
            public static PropertyKey Type { get => new PropertyKey(new global::System.Guid("705d8364-7547-468c-8c88-84860bcbed4c"), 32); }
            public static PropertyKey UserAccountControl { get => new PropertyKey(new global::System.Guid("705d8364-7547-468c-8c88-84860bcbed4c"), 19); }
            public static PropertyKey UserComment { get => new PropertyKey(new global::System.Guid("705d8364-7547-468c-8c88-84860bcbed4c"), 16); }
            public static PropertyKey UserPicture { get => new PropertyKey(new global::System.Guid("705d8364-7547-468c-8c88-84860bcbed4c"), 24); }
            public static PropertyKey Version { get => new PropertyKey(new global::System.Guid("705d8364-7547-468c-8c88-84860bcbed4c"), 3); }
            public static PropertyKey Workstations { get => new PropertyKey(new global::System.Guid("705d8364-7547-468c-8c88-84860bcbed4c"), 15); }
        }

        /// <summary>
        /// ScanStatus uses the PrintStatus GUID with 9, the one integer after that class's 2 to 8.
        /// The two classes together own the integers under that GUID.
        /// </summary>
        public static class ScanStatus
        {
            public static PropertyKey Profile { get => new PropertyKey(new global::System.Guid("dd141766-313a-4a30-90f0-056a7c968437"), 9); }
        }

        public static partial class Search
        {
            /// <summary>
            /// The GUIDs beginning 0b63e350 and 0b63e343 differ only in the last two characters of
            /// their first group. A one-character slip can move a key into the other set without
            /// any error. AccessCount (9) and LastChangeUSN (9) share an integer but not a GUID, so
            /// they stay distinct.
            /// </summary>
            public static PropertyKey AccessCount { get => new PropertyKey(new global::System.Guid("0b63e350-9ccc-11d0-bcdb-00805fccce04"), 9); }
            public static PropertyKey AutoSummary { get => new PropertyKey(new global::System.Guid("560c36c0-503a-11cf-baa1-00004c752a9a"), 2); }
            public static PropertyKey ClassID { get => new PropertyKey(new global::System.Guid("b725f130-47ef-101a-a5f1-02608c9eebac"), 3); }
            public static PropertyKey Completion { get => new PropertyKey(new global::System.Guid("49691c90-7e17-101a-a91c-08002b2ecda9"), 22); }
            /// <summary>
            /// ContainerHash is the only Search key that uses 100, and it has a GUID of its own.
            /// Every other Search key uses a small integer under a GUID that may be shared.
            /// </summary>
            public static PropertyKey ContainerHash { get => new PropertyKey(new global::System.Guid("bceee283-35df-4d53-826a-f36a3eefc6be"), 100); }
            public static PropertyKey ContentSnippet { get => new PropertyKey(new global::System.Guid("0abe4d16-9384-426b-b41a-eac3c8e0f147"), 2); }
            public static PropertyKey Contents { get => new PropertyKey(new global::System.Guid("b725f130-47ef-101a-a5f1-02608c9eebac"), 19); }
            public static PropertyKey EntryID { get => new PropertyKey(new global::System.Guid("49691c90-7e17-101a-a91c-08002b2ecda9"), 5); }
            public static PropertyKey GatherTime { get => new PropertyKey(new global::System.Guid("0b63e350-9ccc-11d0-bcdb-00805fccce04"), 8); }
            public static PropertyKey HitCount { get => new PropertyKey(new global::System.Guid("49691c90-7e17-101a-a91c-08002b2ecda9"), 4); }
            /// <summary>
            /// The five keys under 0b63e343 use 23 to 27, but name order lists ProviderResultLimit
            /// (27) before ProviderWebDomain (26). The integers cannot be relied on to follow the
            /// listing.
            /// </summary>
            public static PropertyKey IsClosedDirectory { get => new PropertyKey(new global::System.Guid("0b63e343-9ccc-11d0-bcdb-00805fccce04"), 23); }
            public static PropertyKey IsFullyContained { get => new PropertyKey(new global::System.Guid("0b63e343-9ccc-11d0-bcdb-00805fccce04"), 24); }
            public static PropertyKey LastChangeUSN { get => new PropertyKey(new global::System.Guid("b725f130-47ef-101a-a5f1-02608c9eebac"), 9); }
            public static PropertyKey LastIndexedTotalTime { get => new PropertyKey(new global::System.Guid("0b63e350-9ccc-11d0-bcdb-00805fccce04"), 11); }
            public static PropertyKey ProviderAttributes { get => new PropertyKey(new global::System.Guid("ad763ac7-f1ed-4039-9fb4-b7b84ef33cef"), 2); }
            public static PropertyKey ProviderClass { get => new PropertyKey(new global::System.Guid("0b63e343-9ccc-11d0-bcdb-00805fccce04"), 25); }
            public static PropertyKey ProviderResultLimit { get => new PropertyKey(new global::System.Guid("0b63e343-9ccc-11d0-bcdb-00805fccce04"), 27); }
            public static PropertyKey ProviderWebDomain { get => new PropertyKey(new global::System.Guid("0b63e343-9ccc-11d0-bcdb-00805fccce04"), 26); }
            /// <summary>
            /// AutoSummary (2), QueryFocusedSummary (3) and QueryFocusedSummaryWithFallback (4)
            /// share one GUID and take consecutive integers.
            /// </summary>
            public static PropertyKey QueryFocusedSummary { get => new PropertyKey(new global::System.Guid("560c36c0-503a-11cf-baa1-00004c752a9a"), 3); }
            public static PropertyKey QueryFocusedSummaryWithFallback { get => new PropertyKey(new global::System.Guid("560c36c0-503a-11cf-baa1-00004c752a9a"), 4); }
            public static PropertyKey QueryPropertyHits { get => new PropertyKey(new global::System.Guid("49691c90-7e17-101a-a91c-08002b2ecda9"), 21); }
            /// <summary>
            /// Rank (3) and ResultsRank (2) share the 49691c90 GUID and differ only by one in the
            /// integer. Their similar names make them easy to swap.
            /// </summary>
            public static PropertyKey Rank { get => new PropertyKey(new global::System.Guid("49691c90-7e17-101a-a91c-08002b2ecda9"), 3); }
            public static PropertyKey ResultSetAggregateAttributes { get => new PropertyKey(new global::System.Guid("49691c90-7e17-101a-a91c-08002b2ecda9"), 28); }
            public static PropertyKey ResultsRank { get => new PropertyKey(new global::System.Guid("49691c90-7e17-101a-a91c-08002b2ecda9"), 2); }
            public static PropertyKey ReverseFileName { get => new PropertyKey(new global::System.Guid("49691c90-7e17-101a-a91c-08002b2ecda9"), 8); }
            /// <summary>
            /// RowID is the last of nine Search keys under the 49691c90 GUID. Their integers are 2,
            /// 3, 4, 5, 8, 15, 21, 22 and 28, so a new key under that GUID must avoid each of them.
            /// </summary>
            public static PropertyKey RowID { get => new PropertyKey(new global::System.Guid("49691c90-7e17-101a-a91c-08002b2ecda9"), 15); }
        }
    }
}
