/*
 * Exposes Windows property-system keys as read-only static properties, grouped into nested static
 * classes under System. Each getter builds a PropertyKey from a format GUID and an integer
 * property id. Nothing is cached or shared, so every read runs the constructors again, and the
 * getters need no call order. A property is named by its GUID and id together. So many keys reuse
 * one GUID and differ only by id, while others carry a GUID of their own with id 100 or 2. Callers
 * reach a key through its full nesting, for example System.Devices.Aep.Bluetooth.Le.ScanWindow.
 */
using System;

namespace callback.ShellBoost.Core.WindowsPropertySystem
{
    public static partial class System
    {
        /// <summary>
        /// Every key in Extensions uses one GUID, which Guid.ToString() prints as
        /// 3f5d9b45-5e9f-4d5c-8a5e-403181bf177b, and the keys differ only by id, from 2 (Type) to
        /// 12 (Flags). Members are declared in name order, not id order. To see which ids this GUID
        /// already uses, search for the GUID literal instead of reading the neighbouring getters.
        /// </summary>
        public static class Extensions
        {
            /// <summary>
            /// Id 5 under the shared Extensions GUID. The getter keeps no static field, so each
            /// read builds a new Guid and a new PropertyKey from the literals.
            /// </summary>
            public static PropertyKey BlockedCount
            {
                get
                {
                    // The Guid(int, short, short, byte × 8) form takes one 32-bit, two 16-bit and
                    // eight 8-bit parts, here 0x3f5d9b45, 0x5e9f, 0x4d5c and 8a 5e 40 31 81 bf 17
                    // 7b. These are the same groups Guid.ToString() prints as 8-4-4-4-12 hex
                    // digits, the last eight bytes split 2 and 6.
                    return new PropertyKey(new Guid(0x3f5d9b45, 0x5e9f, 0x4d5c, 0x8a, 0x5e, 0x40, 0x31, 0x81, 0xbf, 0x17, 0x7b), 5);
                }
            }

            /// <summary>
            /// Id 6, one above BlockedCount. Ids under a shared GUID have to stay distinct, because
            /// two names with the same GUID and id would name one property.
            /// </summary>
            public static PropertyKey CLSID
            {
                get
                {
                    return new PropertyKey(new Guid(0x3f5d9b45, 0x5e9f, 0x4d5c, 0x8a, 0x5e, 0x40, 0x31, 0x81, 0xbf, 0x17, 0x7b), 6);
                }
            }

            /// <summary>
            /// Id 3 under the Extensions GUID. The key holds only a GUID and an id, so it fixes
            /// nothing about the type of the value stored under it.
            /// </summary>
            public static PropertyKey DateLastUsed
            {
                get
                {
                    return new PropertyKey(new Guid(0x3f5d9b45, 0x5e9f, 0x4d5c, 0x8a, 0x5e, 0x40, 0x31, 0x81, 0xbf, 0x17, 0x7b), 3);
                }
            }

            /// <summary>
            /// Id 10. FileName (10) and FilePath (11) are adjacent both in the file and by id,
            /// which is uncommon here since declarations follow names.
            /// </summary>
            public static PropertyKey FileName
            {
                get
                {
                    return new PropertyKey(new Guid(0x3f5d9b45, 0x5e9f, 0x4d5c, 0x8a, 0x5e, 0x40, 0x31, 0x81, 0xbf, 0x17, 0x7b), 10);
                }
            }

            /// <summary>
            /// Id 11, directly after FileName's 10 under the same GUID. Changing either id would
            /// make it collide with Flags (12) or Suspect (9) if moved by one the wrong way.
            /// </summary>
            public static PropertyKey FilePath
            {
                get
                {
                    return new PropertyKey(new Guid(0x3f5d9b45, 0x5e9f, 0x4d5c, 0x8a, 0x5e, 0x40, 0x31, 0x81, 0xbf, 0x17, 0x7b), 11);
                }
            }

            /// <summary>
            /// Id 12, the highest id this file uses with the Extensions GUID.
            /// </summary>
            public static PropertyKey Flags
            {
                get
                {
                    return new PropertyKey(new Guid(0x3f5d9b45, 0x5e9f, 0x4d5c, 0x8a, 0x5e, 0x40, 0x31, 0x81, 0xbf, 0x17, 0x7b), 12);
                }
            }

            /// <summary>
            /// Id 7. It sits between CLSID (6) and Suspect (9) by number, but it is declared after
            /// Flags because of its name.
            /// </summary>
            public static PropertyKey Status
            {
                get
                {
                    return new PropertyKey(new Guid(0x3f5d9b45, 0x5e9f, 0x4d5c, 0x8a, 0x5e, 0x40, 0x31, 0x81, 0xbf, 0x17, 0x7b), 7);
                }
            }

            /// <summary>
            /// Id 9 under the Extensions GUID, next to FileName's 10 by number only.
            /// </summary>
            public static PropertyKey Suspect
            {
                get
                {
                    return new PropertyKey(new Guid(0x3f5d9b45, 0x5e9f, 0x4d5c, 0x8a, 0x5e, 0x40, 0x31, 0x81, 0xbf, 0x17, 0x7b), 9);
                }
            }

            /// <summary>
            /// Id 2, the lowest in Extensions. Inside Extensions the simple name Type now binds to
            /// this property. Anywhere inside class System, the prefix System binds to the class
            /// rather than the namespace, so the framework type would have to be written
            /// global::System.Type.
            /// </summary>
            public static PropertyKey Type
            {
                get
                {
                    return new PropertyKey(new Guid(0x3f5d9b45, 0x5e9f, 0x4d5c, 0x8a, 0x5e, 0x40, 0x31, 0x81, 0xbf, 0x17, 0x7b), 2);
                }
            }

            /// <summary>
            /// Id 4, between DateLastUsed (3) and BlockedCount (5) under the shared GUID.
            /// </summary>
            public static PropertyKey UsedCount
            {
                get
                {
                    return new PropertyKey(new Guid(0x3f5d9b45, 0x5e9f, 0x4d5c, 0x8a, 0x5e, 0x40, 0x31, 0x81, 0xbf, 0x17, 0x7b), 4);
                }
            }

        }

        /// <summary>
        /// Document mixes GUIDs. Most keys use d5cdd502-2e9c-101b-9397-08002b2cf9ae or
        /// f29f85e0-4ff9-1068-ab91-08002b27b3d9, and their id sets overlap at 7 through 11, 14 and
        /// 16. ClientID, Contributor, Division and DocumentID each have a GUID of their own with id
        /// 100. An id pasted with the wrong GUID literal still compiles, but it names a different
        /// property.
        /// </summary>
        public static class Document
        {
            /// <summary>
            /// Id 4 under d5cdd502. LineCount (5), ParagraphCount (6) and SlideCount (7) continue
            /// that run under the same GUID, though they are scattered through the class by name.
            /// </summary>
            public static PropertyKey ByteCount
            {
                get
                {
                    // The first argument 0xd5cdd502 exceeds int.MaxValue, so C# binds this call to
                    // Guid's (uint, ushort, ushort, byte × 8) constructor. The GUID still prints
                    // with the hex digits as written.
                    return new PropertyKey(new Guid(0xd5cdd502, 0x2e9c, 0x101b, 0x93, 0x97, 0x08, 0x00, 0x2b, 0x2c, 0xf9, 0xae), 4);
                }
            }

            /// <summary>
            /// Id 16 under f29f85e0. Under d5cdd502 the same id 16 is LinksDirty, so swapping only
            /// the GUID literal here would quietly retarget this name.
            /// </summary>
            public static PropertyKey CharacterCount
            {
                get
                {
                    return new PropertyKey(new Guid(0xf29f85e0, 0x4ff9, 0x1068, 0xab, 0x91, 0x08, 0x00, 0x2b, 0x27, 0xb3, 0xd9), 16);
                }
            }

            /// <summary>
            /// One of four Document keys whose GUID occurs nowhere else in the file. Each of them
            /// uses id 100, so only the GUID tells them apart.
            /// </summary>
            public static PropertyKey ClientID
            {
                get
                {
                    return new PropertyKey(new Guid(0x276d7bb0, 0x5b34, 0x4fb0, 0xaa, 0x4b, 0x15, 0x8e, 0xd1, 0x2a, 0x18, 0x09), 100);
                }
            }

            /// <summary>
            /// Own GUID with id 100, like ClientID. Copying a neighbour's getter and keeping its
            /// GUID would make two names share one key.
            /// </summary>
            public static PropertyKey Contributor
            {
                get
                {
                    return new PropertyKey(new Guid(0xf334115e, 0xda1b, 0x4509, 0x9b, 0x3d, 0x11, 0x95, 0x04, 0xdc, 0x7a, 0xbb), 100);
                }
            }

            /// <summary>
            /// Id 12 under f29f85e0. DatePrinted (11), DateCreated (12) and DateSaved (13) are
            /// consecutive ids there, and name order happens to keep them together.
            /// </summary>
            public static PropertyKey DateCreated
            {
                get
                {
                    return new PropertyKey(new Guid(0xf29f85e0, 0x4ff9, 0x1068, 0xab, 0x91, 0x08, 0x00, 0x2b, 0x27, 0xb3, 0xd9), 12);
                }
            }

            /// <summary>
            /// Id 11 under f29f85e0. Under d5cdd502, id 11 is Scale.
            /// </summary>
            public static PropertyKey DatePrinted
            {
                get
                {
                    return new PropertyKey(new Guid(0xf29f85e0, 0x4ff9, 0x1068, 0xab, 0x91, 0x08, 0x00, 0x2b, 0x27, 0xb3, 0xd9), 11);
                }
            }

            /// <summary>
            /// Id 13 under f29f85e0, directly after DateCreated's 12.
            /// </summary>
            public static PropertyKey DateSaved
            {
                get
                {
                    return new PropertyKey(new Guid(0xf29f85e0, 0x4ff9, 0x1068, 0xab, 0x91, 0x08, 0x00, 0x2b, 0x27, 0xb3, 0xd9), 13);
                }
            }

            /// <summary>
            /// Own GUID with id 100, like the other single-GUID Document keys.
            /// </summary>
            public static PropertyKey Division
            {
                get
                {
                    return new PropertyKey(new Guid(0x1e005ee6, 0xbf27, 0x428b, 0xb0, 0x1c, 0x79, 0x67, 0x6a, 0xcd, 0x28, 0x70), 100);
                }
            }

            /// <summary>
            /// 0xe08805c8 exceeds int.MaxValue and 0xe395 exceeds short.MaxValue. The unsigned Guid
            /// constructor is chosen, as in ByteCount.
            /// </summary>
            public static PropertyKey DocumentID
            {
                get
                {
                    return new PropertyKey(new Guid(0xe08805c8, 0xe395, 0x40df, 0x80, 0xd2, 0x54, 0xf0, 0xd6, 0xc4, 0x31, 0x54), 100);
                }
            }

            /// <summary>
            /// Id 9 under d5cdd502. RevisionNumber has id 9 too, under f29f85e0.
            /// </summary>
            public static PropertyKey HiddenSlideCount
            {
                get
                {
                    return new PropertyKey(new Guid(0xd5cdd502, 0x2e9c, 0x101b, 0x93, 0x97, 0x08, 0x00, 0x2b, 0x2c, 0xf9, 0xae), 9);
                }
            }

            /// <summary>
            /// Id 8 under f29f85e0. NoteCount shares id 8 but uses the d5cdd502 GUID.
            /// </summary>
            public static PropertyKey LastAuthor
            {
                get
                {
                    return new PropertyKey(new Guid(0xf29f85e0, 0x4ff9, 0x1068, 0xab, 0x91, 0x08, 0x00, 0x2b, 0x27, 0xb3, 0xd9), 8);
                }
            }

            /// <summary>
            /// Id 5 under d5cdd502, between ByteCount (4) and ParagraphCount (6).
            /// </summary>
            public static PropertyKey LineCount
            {
                get
                {
                    return new PropertyKey(new Guid(0xd5cdd502, 0x2e9c, 0x101b, 0x93, 0x97, 0x08, 0x00, 0x2b, 0x2c, 0xf9, 0xae), 5);
                }
            }

            /// <summary>
            /// Id 16 under d5cdd502, the counterpart by number of CharacterCount under the other
            /// GUID.
            /// </summary>
            public static PropertyKey LinksDirty
            {
                get
                {
                    return new PropertyKey(new Guid(0xd5cdd502, 0x2e9c, 0x101b, 0x93, 0x97, 0x08, 0x00, 0x2b, 0x2c, 0xf9, 0xae), 16);
                }
            }

            /// <summary>
            /// Id 14 under d5cdd502. PageCount uses the same id 14 with f29f85e0.
            /// </summary>
            public static PropertyKey Manager
            {
                get
                {
                    return new PropertyKey(new Guid(0xd5cdd502, 0x2e9c, 0x101b, 0x93, 0x97, 0x08, 0x00, 0x2b, 0x2c, 0xf9, 0xae), 14);
                }
            }

            /// <summary>
            /// Id 10 under d5cdd502. TotalEditingTime pairs the same id with f29f85e0.
            /// </summary>
            public static PropertyKey MultimediaClipCount
            {
                get
                {
                    return new PropertyKey(new Guid(0xd5cdd502, 0x2e9c, 0x101b, 0x93, 0x97, 0x08, 0x00, 0x2b, 0x2c, 0xf9, 0xae), 10);
                }
            }

            /// <summary>
            /// Id 8 under d5cdd502, matching LastAuthor's id under the other GUID.
            /// </summary>
            public static PropertyKey NoteCount
            {
                get
                {
                    return new PropertyKey(new Guid(0xd5cdd502, 0x2e9c, 0x101b, 0x93, 0x97, 0x08, 0x00, 0x2b, 0x2c, 0xf9, 0xae), 8);
                }
            }

            /// <summary>
            /// Id 14 under f29f85e0, the twin by number of Manager.
            /// </summary>
            public static PropertyKey PageCount
            {
                get
                {
                    return new PropertyKey(new Guid(0xf29f85e0, 0x4ff9, 0x1068, 0xab, 0x91, 0x08, 0x00, 0x2b, 0x27, 0xb3, 0xd9), 14);
                }
            }

            /// <summary>
            /// Id 6 under d5cdd502, one above LineCount.
            /// </summary>
            public static PropertyKey ParagraphCount
            {
                get
                {
                    return new PropertyKey(new Guid(0xd5cdd502, 0x2e9c, 0x101b, 0x93, 0x97, 0x08, 0x00, 0x2b, 0x2c, 0xf9, 0xae), 6);
                }
            }

            /// <summary>
            /// Id 3, the lowest id used with d5cdd502 in this class.
            /// </summary>
            public static PropertyKey PresentationFormat
            {
                get
                {
                    return new PropertyKey(new Guid(0xd5cdd502, 0x2e9c, 0x101b, 0x93, 0x97, 0x08, 0x00, 0x2b, 0x2c, 0xf9, 0xae), 3);
                }
            }

            /// <summary>
            /// Id 9 under f29f85e0, paired by number with HiddenSlideCount.
            /// </summary>
            public static PropertyKey RevisionNumber
            {
                get
                {
                    return new PropertyKey(new Guid(0xf29f85e0, 0x4ff9, 0x1068, 0xab, 0x91, 0x08, 0x00, 0x2b, 0x27, 0xb3, 0xd9), 9);
                }
            }

            /// <summary>
            /// Id 11 under d5cdd502. DatePrinted uses 11 under f29f85e0.
            /// </summary>
            public static PropertyKey Scale
            {
                get
                {
                    return new PropertyKey(new Guid(0xd5cdd502, 0x2e9c, 0x101b, 0x93, 0x97, 0x08, 0x00, 0x2b, 0x2c, 0xf9, 0xae), 11);
                }
            }

            /// <summary>
            /// Id 19, the highest id used with f29f85e0 in this file.
            /// </summary>
            public static PropertyKey Security
            {
                get
                {
                    return new PropertyKey(new Guid(0xf29f85e0, 0x4ff9, 0x1068, 0xab, 0x91, 0x08, 0x00, 0x2b, 0x27, 0xb3, 0xd9), 19);
                }
            }

            /// <summary>
            /// Id 7 under d5cdd502. Template has id 7 under f29f85e0.
            /// </summary>
            public static PropertyKey SlideCount
            {
                get
                {
                    return new PropertyKey(new Guid(0xd5cdd502, 0x2e9c, 0x101b, 0x93, 0x97, 0x08, 0x00, 0x2b, 0x2c, 0xf9, 0xae), 7);
                }
            }

            /// <summary>
            /// Id 7 under f29f85e0. Together with SlideCount it shows that equal ids across the two
            /// GUIDs are separate keys.
            /// </summary>
            public static PropertyKey Template
            {
                get
                {
                    return new PropertyKey(new Guid(0xf29f85e0, 0x4ff9, 0x1068, 0xab, 0x91, 0x08, 0x00, 0x2b, 0x27, 0xb3, 0xd9), 7);
                }
            }

            /// <summary>
            /// Id 10 under f29f85e0, sharing its number with MultimediaClipCount.
            /// </summary>
            public static PropertyKey TotalEditingTime
            {
                get
                {
                    return new PropertyKey(new Guid(0xf29f85e0, 0x4ff9, 0x1068, 0xab, 0x91, 0x08, 0x00, 0x2b, 0x27, 0xb3, 0xd9), 10);
                }
            }

            /// <summary>
            /// Id 29, far above the 3 to 16 range the other d5cdd502 keys use. Take it as written
            /// rather than as part of a sequence.
            /// </summary>
            public static PropertyKey Version
            {
                get
                {
                    return new PropertyKey(new Guid(0xd5cdd502, 0x2e9c, 0x101b, 0x93, 0x97, 0x08, 0x00, 0x2b, 0x2c, 0xf9, 0xae), 29);
                }
            }

            /// <summary>
            /// Id 15 under f29f85e0, between PageCount (14) and CharacterCount (16).
            /// </summary>
            public static PropertyKey WordCount
            {
                get
                {
                    return new PropertyKey(new Guid(0xf29f85e0, 0x4ff9, 0x1068, 0xab, 0x91, 0x08, 0x00, 0x2b, 0x27, 0xb3, 0xd9), 15);
                }
            }

        }

        public static partial class Devices
        {
            /// <summary>
            /// The four keys declared directly on Devices share GUID
            /// 49cd1f76-5626-4b17-a4e8-18b4aa1a2213 with ids 3, 6, 13 and 14. StorageFreeSpace (13)
            /// and StorageFreeSpacePercent (14) form the adjacent pair.
            /// </summary>
            public static PropertyKey StorageFreeSpace
            {
                get
                {
                    return new PropertyKey(new Guid(0x49cd1f76, 0x5626, 0x4b17, 0xa4, 0xe8, 0x18, 0xb4, 0xaa, 0x1a, 0x22, 0x13), 13);
                }
            }

            /// <summary>
            /// Id 14, one above StorageFreeSpace under the same GUID.
            /// </summary>
            public static PropertyKey StorageFreeSpacePercent
            {
                get
                {
                    return new PropertyKey(new Guid(0x49cd1f76, 0x5626, 0x4b17, 0xa4, 0xe8, 0x18, 0xb4, 0xaa, 0x1a, 0x22, 0x13), 14);
                }
            }

            /// <summary>
            /// Id 3, the lowest of the four shared-GUID keys on Devices.
            /// </summary>
            public static PropertyKey TextMessages
            {
                get
                {
                    return new PropertyKey(new Guid(0x49cd1f76, 0x5626, 0x4b17, 0xa4, 0xe8, 0x18, 0xb4, 0xaa, 0x1a, 0x22, 0x13), 3);
                }
            }

            /// <summary>
            /// Id 6 under 49cd1f76, declared last of the group by name.
            /// </summary>
            public static PropertyKey Voicemail
            {
                get
                {
                    return new PropertyKey(new Guid(0x49cd1f76, 0x5626, 0x4b17, 0xa4, 0xe8, 0x18, 0xb4, 0xaa, 0x1a, 0x22, 0x13), 6);
                }
            }

            /// <summary>
            /// Has a GUID of its own (6bdd1fc6-…) with id 2. It is unrelated to the GUID used by
            /// the four keys above it.
            /// </summary>
            public static PropertyKey WiaDeviceType
            {
                get
                {
                    return new PropertyKey(new Guid(0x6bdd1fc6, 0x810f, 0x11d0, 0xbe, 0xc7, 0x08, 0x00, 0x2b, 0xe2, 0x09, 0x2f), 2);
                }
            }

            /// <summary>
            /// Also a single key under its own GUID (b7b4d61c-…) with id 2. Ids repeat freely
            /// across different GUIDs.
            /// </summary>
            public static PropertyKey WinPhone8CameraFlags
            {
                get
                {
                    return new PropertyKey(new Guid(0xb7b4d61c, 0x5a64, 0x4187, 0xa5, 0x2e, 0xb1, 0x53, 0x9f, 0x35, 0x90, 0x99), 2);
                }
            }

            /// <summary>
            /// Aep draws on three GUIDs. Most members use a35996ab-…, with ids from 3 to 17.
            /// ContainerId (2) and CanPair (3) use e7c3fb29-…, and ProtocolId (5) and AepId (8) use
            /// 3b2ce006-…. The nested Bluetooth and PointOfService classes bring further GUIDs.
            /// </summary>
            public static class Aep
            {
                /// <summary>
                /// Id 8 under 3b2ce006. AepService.AepId has the same name but uses c9c141a9-… with
                /// id 6, so callers must qualify which one they mean.
                /// </summary>
                public static PropertyKey AepId
                {
                    get
                    {
                        return new PropertyKey(new Guid(0x3b2ce006, 0x5e61, 0x4fde, 0xba, 0xb8, 0x9b, 0x8a, 0xac, 0x9b, 0x26, 0xdf), 8);
                    }
                }

                /// <summary>
                /// Shares its name and id 3 with AepContainer.CanPair. Only the GUID (e7c3fb29
                /// here, 0bba1ede there) separates the two keys.
                /// </summary>
                public static PropertyKey CanPair
                {
                    get
                    {
                        return new PropertyKey(new Guid(0xe7c3fb29, 0xcaa7, 0x4f47, 0x8c, 0x8b, 0xbe, 0x59, 0xb3, 0x30, 0xd4, 0xc5), 3);
                    }
                }

                /// <summary>
                /// Id 17, the highest under a35996ab. The name also appears as
                /// Le.Appearance.Category and Fonts.Category, each a different key.
                /// </summary>
                public static PropertyKey Category
                {
                    get
                    {
                        return new PropertyKey(new Guid(0xa35996ab, 0x11cf, 0x4935, 0x8b, 0x61, 0xa6, 0x76, 0x10, 0x81, 0xec, 0xdf), 17);
                    }
                }

                /// <summary>
                /// One of three ContainerId properties. Aep uses e7c3fb29 with id 2, AepContainer
                /// uses 0bba1ede with id 12, and AepService uses 71724756 with id 4.
                /// </summary>
                public static PropertyKey ContainerId
                {
                    get
                    {
                        return new PropertyKey(new Guid(0xe7c3fb29, 0xcaa7, 0x4f47, 0x8c, 0x8b, 0xbe, 0x59, 0xb3, 0x30, 0xd4, 0xc5), 2);
                    }
                }

                /// <summary>
                /// Id 12 under a35996ab. WiFiDirect.DeviceAddress is a separate key, id 13 under
                /// 1506935d.
                /// </summary>
                public static PropertyKey DeviceAddress
                {
                    get
                    {
                        return new PropertyKey(new Guid(0xa35996ab, 0x11cf, 0x4935, 0x8b, 0x61, 0xa6, 0x76, 0x10, 0x81, 0xec, 0xdf), 12);
                    }
                }

                /// <summary>
                /// Id 7 under a35996ab. WiFiDirect.IsConnected uses id 5 under its own GUID.
                /// </summary>
                public static PropertyKey IsConnected
                {
                    get
                    {
                        return new PropertyKey(new Guid(0xa35996ab, 0x11cf, 0x4935, 0x8b, 0x61, 0xa6, 0x76, 0x10, 0x81, 0xec, 0xdf), 7);
                    }
                }

                /// <summary>
                /// Id 16 under a35996ab. AepContainer.IsPaired is id 4 under 0bba1ede.
                /// </summary>
                public static PropertyKey IsPaired
                {
                    get
                    {
                        return new PropertyKey(new Guid(0xa35996ab, 0x11cf, 0x4935, 0x8b, 0x61, 0xa6, 0x76, 0x10, 0x81, 0xec, 0xdf), 16);
                    }
                }

                /// <summary>
                /// Id 9 here, and 11 for AepContainer.IsPresent under its GUID. Matching names do
                /// not mean matching ids.
                /// </summary>
                public static PropertyKey IsPresent
                {
                    get
                    {
                        return new PropertyKey(new Guid(0xa35996ab, 0x11cf, 0x4935, 0x8b, 0x61, 0xa6, 0x76, 0x10, 0x81, 0xec, 0xdf), 9);
                    }
                }

                /// <summary>
                /// Id 5 under a35996ab, against 6 for AepContainer.Manufacturer.
                /// </summary>
                public static PropertyKey Manufacturer
                {
                    get
                    {
                        return new PropertyKey(new Guid(0xa35996ab, 0x11cf, 0x4935, 0x8b, 0x61, 0xa6, 0x76, 0x10, 0x81, 0xec, 0xdf), 5);
                    }
                }

                /// <summary>
                /// Id 4, singular ModelId. AepContainer has the plural ModelIds at id 8.
                /// </summary>
                public static PropertyKey ModelId
                {
                    get
                    {
                        return new PropertyKey(new Guid(0xa35996ab, 0x11cf, 0x4935, 0x8b, 0x61, 0xa6, 0x76, 0x10, 0x81, 0xec, 0xdf), 4);
                    }
                }

                /// <summary>
                /// Id 3, the lowest a35996ab id in Aep. AepContainer.ModelName is id 7.
                /// </summary>
                public static PropertyKey ModelName
                {
                    get
                    {
                        return new PropertyKey(new Guid(0xa35996ab, 0x11cf, 0x4935, 0x8b, 0x61, 0xa6, 0x76, 0x10, 0x81, 0xec, 0xdf), 3);
                    }
                }

                /// <summary>
                /// Id 5 under 3b2ce006. AepService.ProtocolId also uses id 5 but with c9c141a9, so
                /// the two differ only by GUID.
                /// </summary>
                public static PropertyKey ProtocolId
                {
                    get
                    {
                        return new PropertyKey(new Guid(0x3b2ce006, 0x5e61, 0x4fde, 0xba, 0xb8, 0x9b, 0x8a, 0xac, 0x9b, 0x26, 0xdf), 5);
                    }
                }

                /// <summary>
                /// Id 6 under a35996ab, between Manufacturer (5) and IsConnected (7).
                /// </summary>
                public static PropertyKey SignalStrength
                {
                    get
                    {
                        return new PropertyKey(new Guid(0xa35996ab, 0x11cf, 0x4935, 0x8b, 0x61, 0xa6, 0x76, 0x10, 0x81, 0xec, 0xdf), 6);
                    }
                }

                /// <summary>
                /// There are two classes named Bluetooth, this one and AepService.Bluetooth, so
                /// references must name the enclosing class. GUID
                /// 9744311e-7951-4b2e-b6f0-ecb293cac119 is spread over three classes: IssueInquiry
                /// 1, Le.ActiveScanning 2, Le.ScanInterval 3, Le.ScanWindow 4, and
                /// AepService.Bluetooth CacheMode 5 and TargetDevice 6.
                /// </summary>
                public static class Bluetooth
                {
                    /// <summary>
                    /// Id 1 under 9744311e. Because that GUID's ids 1 to 6 are split across this
                    /// class, Le and AepService.Bluetooth, a new id for it must be checked against
                    /// all three classes.
                    /// </summary>
                    public static PropertyKey IssueInquiry
                    {
                        get
                        {
                            return new PropertyKey(new Guid(0x9744311e, 0x7951, 0x4b2e, 0xb6, 0xf0, 0xec, 0xb2, 0x93, 0xca, 0xc1, 0x19), 1);
                        }
                    }

                    /// <summary>
                    /// Own GUID (2bd67d8b-…) with id 12. It shares nothing with IssueInquiry in the
                    /// same class.
                    /// </summary>
                    public static PropertyKey LastSeenTime
                    {
                        get
                        {
                            return new PropertyKey(new Guid(0x2bd67d8b, 0x8beb, 0x48d5, 0x87, 0xe0, 0x6c, 0xda, 0x34, 0x28, 0x04, 0x0a), 12);
                        }
                    }

                    /// <summary>
                    /// Cod and its nested Services class share GUID
                    /// 5fbd34cd-561a-412e-ba98-478a6b0fef1d. Major and Minor hold ids 2 and 3, and
                    /// the nine Services keys hold 4 through 12, giving one unbroken run from 2 to
                    /// 12.
                    /// </summary>
                    public static class Cod
                    {
                        /// <summary>
                        /// Id 2, the start of the 5fbd34cd run.
                        /// </summary>
                        public static PropertyKey Major
                        {
                            get
                            {
                                return new PropertyKey(new Guid(0x5fbd34cd, 0x561a, 0x412e, 0xba, 0x98, 0x47, 0x8a, 0x6b, 0x0f, 0xef, 0x1d), 2);
                            }
                        }

                        /// <summary>
                        /// Id 3. LimitedDiscovery in Services continues the run at 4.
                        /// </summary>
                        public static PropertyKey Minor
                        {
                            get
                            {
                                return new PropertyKey(new Guid(0x5fbd34cd, 0x561a, 0x412e, 0xba, 0x98, 0x47, 0x8a, 0x6b, 0x0f, 0xef, 0x1d), 3);
                            }
                        }

                        /// <summary>
                        /// The names here resemble AepContainer's Supports… keys, but the ids
                        /// differ. For example Audio is 5fbd34cd with id 10, while SupportsAudio is
                        /// 6af55d45 with id 2, so neither set can be derived from the other.
                        /// </summary>
                        public static class Services
                        {
                            /// <summary>
                            /// Id 10 in the 5fbd34cd run.
                            /// </summary>
                            public static PropertyKey Audio
                            {
                                get
                                {
                                    return new PropertyKey(new Guid(0x5fbd34cd, 0x561a, 0x412e, 0xba, 0x98, 0x47, 0x8a, 0x6b, 0x0f, 0xef, 0x1d), 10);
                                }
                            }

                            /// <summary>
                            /// Id 8, between Rendering (7) and ObjectXfer (9).
                            /// </summary>
                            public static PropertyKey Capturing
                            {
                                get
                                {
                                    return new PropertyKey(new Guid(0x5fbd34cd, 0x561a, 0x412e, 0xba, 0x98, 0x47, 0x8a, 0x6b, 0x0f, 0xef, 0x1d), 8);
                                }
                            }

                            /// <summary>
                            /// Id 12, the end of the run that starts at Cod.Major.
                            /// </summary>
                            public static PropertyKey Information
                            {
                                get
                                {
                                    return new PropertyKey(new Guid(0x5fbd34cd, 0x561a, 0x412e, 0xba, 0x98, 0x47, 0x8a, 0x6b, 0x0f, 0xef, 0x1d), 12);
                                }
                            }

                            /// <summary>
                            /// Id 4, the lowest in Services, directly after Cod.Minor's 3.
                            /// </summary>
                            public static PropertyKey LimitedDiscovery
                            {
                                get
                                {
                                    return new PropertyKey(new Guid(0x5fbd34cd, 0x561a, 0x412e, 0xba, 0x98, 0x47, 0x8a, 0x6b, 0x0f, 0xef, 0x1d), 4);
                                }
                            }

                            /// <summary>
                            /// Id 6, between Positioning (5) and Rendering (7).
                            /// </summary>
                            public static PropertyKey Networking
                            {
                                get
                                {
                                    return new PropertyKey(new Guid(0x5fbd34cd, 0x561a, 0x412e, 0xba, 0x98, 0x47, 0x8a, 0x6b, 0x0f, 0xef, 0x1d), 6);
                                }
                            }

                            /// <summary>
                            /// Id 9. AepContainer.SupportsObjectTransfer is a distinct key, id 12
                            /// under 6af55d45.
                            /// </summary>
                            public static PropertyKey ObjectXfer
                            {
                                get
                                {
                                    return new PropertyKey(new Guid(0x5fbd34cd, 0x561a, 0x412e, 0xba, 0x98, 0x47, 0x8a, 0x6b, 0x0f, 0xef, 0x1d), 9);
                                }
                            }

                            /// <summary>
                            /// Id 5 under 5fbd34cd.
                            /// </summary>
                            public static PropertyKey Positioning
                            {
                                get
                                {
                                    return new PropertyKey(new Guid(0x5fbd34cd, 0x561a, 0x412e, 0xba, 0x98, 0x47, 0x8a, 0x6b, 0x0f, 0xef, 0x1d), 5);
                                }
                            }

                            /// <summary>
                            /// Id 7 under 5fbd34cd.
                            /// </summary>
                            public static PropertyKey Rendering
                            {
                                get
                                {
                                    return new PropertyKey(new Guid(0x5fbd34cd, 0x561a, 0x412e, 0xba, 0x98, 0x47, 0x8a, 0x6b, 0x0f, 0xef, 0x1d), 7);
                                }
                            }

                            /// <summary>
                            /// Id 11, one below Information.
                            /// </summary>
                            public static PropertyKey Telephony
                            {
                                get
                                {
                                    return new PropertyKey(new Guid(0x5fbd34cd, 0x561a, 0x412e, 0xba, 0x98, 0x47, 0x8a, 0x6b, 0x0f, 0xef, 0x1d), 11);
                                }
                            }

                        }

                    }

                    /// <summary>
                    /// Le mixes two GUIDs. Its scan settings ActiveScanning, ScanInterval and
                    /// ScanWindow take ids 2 to 4 from 9744311e, shared with the Bluetooth classes.
                    /// The advertisement keys and the nested Appearance class use
                    /// 995ef0b0-7eb3-4a8b-b9ce-068bb3f4af69 with ids 1 to 6 and 8.
                    /// </summary>
                    public static class Le
                    {
                        /// <summary>
                        /// Id 2 under 9744311e. Advertisement also uses id 2, under 995ef0b0.
                        /// </summary>
                        public static PropertyKey ActiveScanning
                        {
                            get
                            {
                                return new PropertyKey(new Guid(0x9744311e, 0x7951, 0x4b2e, 0xb6, 0xf0, 0xec, 0xb2, 0x93, 0xca, 0xc1, 0x19), 2);
                            }
                        }

                        /// <summary>
                        /// Id 4 under 995ef0b0, between ScanResponse (3) and Appearance.Category
                        /// (5).
                        /// </summary>
                        public static PropertyKey AddressType
                        {
                            get
                            {
                                return new PropertyKey(new Guid(0x995ef0b0, 0x7eb3, 0x4a8b, 0xb9, 0xce, 0x06, 0x8b, 0xb3, 0xf4, 0xaf, 0x69), 4);
                            }
                        }

                        /// <summary>
                        /// Id 2 under 995ef0b0, a separate key from ActiveScanning's 9744311e with
                        /// id 2.
                        /// </summary>
                        public static PropertyKey Advertisement
                        {
                            get
                            {
                                return new PropertyKey(new Guid(0x995ef0b0, 0x7eb3, 0x4a8b, 0xb9, 0xce, 0x06, 0x8b, 0xb3, 0xf4, 0xaf, 0x69), 2);
                            }
                        }

                        /// <summary>
                        /// Named AppearanceProperty rather than Appearance because C# rejects a
                        /// member with the same name as the nested class Appearance declared in Le.
                        /// Id 1 under 995ef0b0.
                        /// </summary>
                        public static PropertyKey AppearanceProperty
                        {
                            get
                            {
                                return new PropertyKey(new Guid(0x995ef0b0, 0x7eb3, 0x4a8b, 0xb9, 0xce, 0x06, 0x8b, 0xb3, 0xf4, 0xaf, 0x69), 1);
                            }
                        }

                        /// <summary>
                        /// Id 8, the highest id under 995ef0b0 in this file.
                        /// </summary>
                        public static PropertyKey IsConnectable
                        {
                            get
                            {
                                return new PropertyKey(new Guid(0x995ef0b0, 0x7eb3, 0x4a8b, 0xb9, 0xce, 0x06, 0x8b, 0xb3, 0xf4, 0xaf, 0x69), 8);
                            }
                        }

                        /// <summary>
                        /// Id 3 under 9744311e. ScanResponse uses 3 under the other GUID.
                        /// </summary>
                        public static PropertyKey ScanInterval
                        {
                            get
                            {
                                return new PropertyKey(new Guid(0x9744311e, 0x7951, 0x4b2e, 0xb6, 0xf0, 0xec, 0xb2, 0x93, 0xca, 0xc1, 0x19), 3);
                            }
                        }

                        /// <summary>
                        /// Id 3 under 995ef0b0, not to be confused with ScanInterval's 9744311e
                        /// with id 3.
                        /// </summary>
                        public static PropertyKey ScanResponse
                        {
                            get
                            {
                                return new PropertyKey(new Guid(0x995ef0b0, 0x7eb3, 0x4a8b, 0xb9, 0xce, 0x06, 0x8b, 0xb3, 0xf4, 0xaf, 0x69), 3);
                            }
                        }

                        /// <summary>
                        /// Id 4 under 9744311e. CacheMode in AepService.Bluetooth continues at 5.
                        /// </summary>
                        public static PropertyKey ScanWindow
                        {
                            get
                            {
                                return new PropertyKey(new Guid(0x9744311e, 0x7951, 0x4b2e, 0xb6, 0xf0, 0xec, 0xb2, 0x93, 0xca, 0xc1, 0x19), 4);
                            }
                        }

                        /// <summary>
                        /// Appearance holds ids 5 and 6 under Le's 995ef0b0 GUID, so its keys
                        /// interleave with Le's own ids rather than forming a separate space.
                        /// </summary>
                        public static class Appearance
                        {
                            /// <summary>
                            /// Id 5 under 995ef0b0. It is distinct from Aep.Category (a35996ab with
                            /// id 17) and Fonts.Category.
                            /// </summary>
                            public static PropertyKey Category
                            {
                                get
                                {
                                    return new PropertyKey(new Guid(0x995ef0b0, 0x7eb3, 0x4a8b, 0xb9, 0xce, 0x06, 0x8b, 0xb3, 0xf4, 0xaf, 0x69), 5);
                                }
                            }

                            /// <summary>
                            /// Id 6, directly after Category under the same GUID.
                            /// </summary>
                            public static PropertyKey Subcategory
                            {
                                get
                                {
                                    return new PropertyKey(new Guid(0x995ef0b0, 0x7eb3, 0x4a8b, 0xb9, 0xce, 0x06, 0x8b, 0xb3, 0xf4, 0xaf, 0x69), 6);
                                }
                            }

                        }

                    }

                }

                /// <summary>
                /// Holds one key, ConnectionTypes, under its own GUID d4bf61b3-… with id 6.
                /// </summary>
                public static class PointOfService
                {
                    public static PropertyKey ConnectionTypes
                    {
                        get
                        {
                            return new PropertyKey(new Guid(0xd4bf61b3, 0x442e, 0x4ada, 0x88, 0x2d, 0xfa, 0x7b, 0x70, 0xc8, 0x32, 0xd9), 6);
                        }
                    }

                }

            }

            /// <summary>
            /// Most of AepContainer's direct members use 0bba1ede-7566-4f47-90ec-25fc567ced2a with
            /// ids 2–4, 6–9 and 11–13. SupportedUriSchemes, the Supports… keys and the nested
            /// DialProtocol.InstalledApplications use 6af55d45-38db-4495-acb0-d4728a3b8314, which
            /// covers every id from 2 to 14.
            /// </summary>
            public static class AepContainer
            {
                /// <summary>
                /// Id 3 under 0bba1ede. Aep.CanPair has the same id under e7c3fb29.
                /// </summary>
                public static PropertyKey CanPair
                {
                    get
                    {
                        return new PropertyKey(new Guid(0x0bba1ede, 0x7566, 0x4f47, 0x90, 0xec, 0x25, 0xfc, 0x56, 0x7c, 0xed, 0x2a), 3);
                    }
                }

                /// <summary>
                /// Plural Categories at id 9. It is unrelated to Aep.Category at id 17.
                /// </summary>
                public static PropertyKey Categories
                {
                    get
                    {
                        return new PropertyKey(new Guid(0x0bba1ede, 0x7566, 0x4f47, 0x90, 0xec, 0x25, 0xfc, 0x56, 0x7c, 0xed, 0x2a), 9);
                    }
                }

                /// <summary>
                /// Id 2, the lowest id AepContainer uses with 0bba1ede.
                /// </summary>
                public static PropertyKey Children
                {
                    get
                    {
                        return new PropertyKey(new Guid(0x0bba1ede, 0x7566, 0x4f47, 0x90, 0xec, 0x25, 0xfc, 0x56, 0x7c, 0xed, 0x2a), 2);
                    }
                }

                /// <summary>
                /// Id 12 under 0bba1ede, the second of the three ContainerId keys.
                /// </summary>
                public static PropertyKey ContainerId
                {
                    get
                    {
                        return new PropertyKey(new Guid(0x0bba1ede, 0x7566, 0x4f47, 0x90, 0xec, 0x25, 0xfc, 0x56, 0x7c, 0xed, 0x2a), 12);
                    }
                }

                /// <summary>
                /// Id 4 under 0bba1ede, unlike Aep.IsPaired's 16.
                /// </summary>
                public static PropertyKey IsPaired
                {
                    get
                    {
                        return new PropertyKey(new Guid(0x0bba1ede, 0x7566, 0x4f47, 0x90, 0xec, 0x25, 0xfc, 0x56, 0x7c, 0xed, 0x2a), 4);
                    }
                }

                /// <summary>
                /// Id 11 under 0bba1ede.
                /// </summary>
                public static PropertyKey IsPresent
                {
                    get
                    {
                        return new PropertyKey(new Guid(0x0bba1ede, 0x7566, 0x4f47, 0x90, 0xec, 0x25, 0xfc, 0x56, 0x7c, 0xed, 0x2a), 11);
                    }
                }

                /// <summary>
                /// Id 6 under 0bba1ede.
                /// </summary>
                public static PropertyKey Manufacturer
                {
                    get
                    {
                        return new PropertyKey(new Guid(0x0bba1ede, 0x7566, 0x4f47, 0x90, 0xec, 0x25, 0xfc, 0x56, 0x7c, 0xed, 0x2a), 6);
                    }
                }

                /// <summary>
                /// Id 8, plural ModelIds, distinct from Aep.ModelId.
                /// </summary>
                public static PropertyKey ModelIds
                {
                    get
                    {
                        return new PropertyKey(new Guid(0x0bba1ede, 0x7566, 0x4f47, 0x90, 0xec, 0x25, 0xfc, 0x56, 0x7c, 0xed, 0x2a), 8);
                    }
                }

                /// <summary>
                /// Id 7 under 0bba1ede.
                /// </summary>
                public static PropertyKey ModelName
                {
                    get
                    {
                        return new PropertyKey(new Guid(0x0bba1ede, 0x7566, 0x4f47, 0x90, 0xec, 0x25, 0xfc, 0x56, 0x7c, 0xed, 0x2a), 7);
                    }
                }

                /// <summary>
                /// Id 13, the highest id used with 0bba1ede.
                /// </summary>
                public static PropertyKey ProtocolIds
                {
                    get
                    {
                        return new PropertyKey(new Guid(0x0bba1ede, 0x7566, 0x4f47, 0x90, 0xec, 0x25, 0xfc, 0x56, 0x7c, 0xed, 0x2a), 13);
                    }
                }

                /// <summary>
                /// Id 5 under 6af55d45. It is one of only two names in that set outside the
                /// Supports… prefix; the other is DialProtocol.InstalledApplications at 6.
                /// </summary>
                public static PropertyKey SupportedUriSchemes
                {
                    get
                    {
                        return new PropertyKey(new Guid(0x6af55d45, 0x38db, 0x4495, 0xac, 0xb0, 0xd4, 0x72, 0x8a, 0x3b, 0x83, 0x14), 5);
                    }
                }

                /// <summary>
                /// Id 2, the start of the 6af55d45 run that ends at SupportsInformation's 14.
                /// </summary>
                public static PropertyKey SupportsAudio
                {
                    get
                    {
                        return new PropertyKey(new Guid(0x6af55d45, 0x38db, 0x4495, 0xac, 0xb0, 0xd4, 0x72, 0x8a, 0x3b, 0x83, 0x14), 2);
                    }
                }

                /// <summary>
                /// Id 11 under 6af55d45.
                /// </summary>
                public static PropertyKey SupportsCapturing
                {
                    get
                    {
                        return new PropertyKey(new Guid(0x6af55d45, 0x38db, 0x4495, 0xac, 0xb0, 0xd4, 0x72, 0x8a, 0x3b, 0x83, 0x14), 11);
                    }
                }

                /// <summary>
                /// Id 4, between SupportsVideo (3) and SupportedUriSchemes (5).
                /// </summary>
                public static PropertyKey SupportsImages
                {
                    get
                    {
                        return new PropertyKey(new Guid(0x6af55d45, 0x38db, 0x4495, 0xac, 0xb0, 0xd4, 0x72, 0x8a, 0x3b, 0x83, 0x14), 4);
                    }
                }

                /// <summary>
                /// Id 14, the top of the 6af55d45 run.
                /// </summary>
                public static PropertyKey SupportsInformation
                {
                    get
                    {
                        return new PropertyKey(new Guid(0x6af55d45, 0x38db, 0x4495, 0xac, 0xb0, 0xd4, 0x72, 0x8a, 0x3b, 0x83, 0x14), 14);
                    }
                }

                /// <summary>
                /// Id 7, directly after the nested InstalledApplications at 6.
                /// </summary>
                public static PropertyKey SupportsLimitedDiscovery
                {
                    get
                    {
                        return new PropertyKey(new Guid(0x6af55d45, 0x38db, 0x4495, 0xac, 0xb0, 0xd4, 0x72, 0x8a, 0x3b, 0x83, 0x14), 7);
                    }
                }

                /// <summary>
                /// Id 9 under 6af55d45.
                /// </summary>
                public static PropertyKey SupportsNetworking
                {
                    get
                    {
                        return new PropertyKey(new Guid(0x6af55d45, 0x38db, 0x4495, 0xac, 0xb0, 0xd4, 0x72, 0x8a, 0x3b, 0x83, 0x14), 9);
                    }
                }

                /// <summary>
                /// Id 12 under 6af55d45.
                /// </summary>
                public static PropertyKey SupportsObjectTransfer
                {
                    get
                    {
                        return new PropertyKey(new Guid(0x6af55d45, 0x38db, 0x4495, 0xac, 0xb0, 0xd4, 0x72, 0x8a, 0x3b, 0x83, 0x14), 12);
                    }
                }

                /// <summary>
                /// Id 8 under 6af55d45.
                /// </summary>
                public static PropertyKey SupportsPositioning
                {
                    get
                    {
                        return new PropertyKey(new Guid(0x6af55d45, 0x38db, 0x4495, 0xac, 0xb0, 0xd4, 0x72, 0x8a, 0x3b, 0x83, 0x14), 8);
                    }
                }

                /// <summary>
                /// Id 10 under 6af55d45.
                /// </summary>
                public static PropertyKey SupportsRendering
                {
                    get
                    {
                        return new PropertyKey(new Guid(0x6af55d45, 0x38db, 0x4495, 0xac, 0xb0, 0xd4, 0x72, 0x8a, 0x3b, 0x83, 0x14), 10);
                    }
                }

                /// <summary>
                /// Id 13 under 6af55d45.
                /// </summary>
                public static PropertyKey SupportsTelephony
                {
                    get
                    {
                        return new PropertyKey(new Guid(0x6af55d45, 0x38db, 0x4495, 0xac, 0xb0, 0xd4, 0x72, 0x8a, 0x3b, 0x83, 0x14), 13);
                    }
                }

                /// <summary>
                /// Id 3 under 6af55d45, declared last by name.
                /// </summary>
                public static PropertyKey SupportsVideo
                {
                    get
                    {
                        return new PropertyKey(new Guid(0x6af55d45, 0x38db, 0x4495, 0xac, 0xb0, 0xd4, 0x72, 0x8a, 0x3b, 0x83, 0x14), 3);
                    }
                }

                /// <summary>
                /// This is a different class from Devices.DialProtocol. Its InstalledApplications
                /// is 6af55d45 with id 6, filling the gap between ids 5 and 7, while the outer one
                /// is 6845cc72 with id 3. Inside AepContainer the simple name DialProtocol binds to
                /// this nested class and hides the outer one.
                /// </summary>
                public static class DialProtocol
                {
                    public static PropertyKey InstalledApplications
                    {
                        get
                        {
                            return new PropertyKey(new Guid(0x6af55d45, 0x38db, 0x4495, 0xac, 0xb0, 0xd4, 0x72, 0x8a, 0x3b, 0x83, 0x14), 6);
                        }
                    }

                }

            }

            public static class AepService
            {
                /// <summary>
                /// AepService uses two GUIDs. ServiceId 2, ProtocolId 5, this AepId 6 and
                /// ParentAepIsPaired 7 use c9c141a9-…. FriendlyName 2, ServiceClassId 3 and
                /// ContainerId 4 use 71724756-….
                /// </summary>
                public static PropertyKey AepId
                {
                    get
                    {
                        return new PropertyKey(new Guid(0xc9c141a9, 0x1b4c, 0x4f17, 0xa9, 0xd1, 0xf2, 0x98, 0x53, 0x8c, 0xad, 0xb8), 6);
                    }
                }

                /// <summary>
                /// Id 4 under 71724756, the third ContainerId key in the file.
                /// </summary>
                public static PropertyKey ContainerId
                {
                    get
                    {
                        return new PropertyKey(new Guid(0x71724756, 0x3e74, 0x4432, 0x9b, 0x59, 0xe7, 0xb2, 0xf6, 0x68, 0xa5, 0x93), 4);
                    }
                }

                /// <summary>
                /// Id 2 under 71724756, and ServiceId uses 2 under c9c141a9.
                /// </summary>
                public static PropertyKey FriendlyName
                {
                    get
                    {
                        return new PropertyKey(new Guid(0x71724756, 0x3e74, 0x4432, 0x9b, 0x59, 0xe7, 0xb2, 0xf6, 0x68, 0xa5, 0x93), 2);
                    }
                }

                /// <summary>
                /// Id 7, the highest under c9c141a9.
                /// </summary>
                public static PropertyKey ParentAepIsPaired
                {
                    get
                    {
                        return new PropertyKey(new Guid(0xc9c141a9, 0x1b4c, 0x4f17, 0xa9, 0xd1, 0xf2, 0x98, 0x53, 0x8c, 0xad, 0xb8), 7);
                    }
                }

                /// <summary>
                /// Id 5 under c9c141a9. It differs from Aep.ProtocolId only in its GUID.
                /// </summary>
                public static PropertyKey ProtocolId
                {
                    get
                    {
                        return new PropertyKey(new Guid(0xc9c141a9, 0x1b4c, 0x4f17, 0xa9, 0xd1, 0xf2, 0x98, 0x53, 0x8c, 0xad, 0xb8), 5);
                    }
                }

                /// <summary>
                /// Id 3 under 71724756.
                /// </summary>
                public static PropertyKey ServiceClassId
                {
                    get
                    {
                        return new PropertyKey(new Guid(0x71724756, 0x3e74, 0x4432, 0x9b, 0x59, 0xe7, 0xb2, 0xf6, 0x68, 0xa5, 0x93), 3);
                    }
                }

                /// <summary>
                /// Id 2 under c9c141a9.
                /// </summary>
                public static PropertyKey ServiceId
                {
                    get
                    {
                        return new PropertyKey(new Guid(0xc9c141a9, 0x1b4c, 0x4f17, 0xa9, 0xd1, 0xf2, 0x98, 0x53, 0x8c, 0xad, 0xb8), 2);
                    }
                }

                /// <summary>
                /// CacheMode (5) and TargetDevice (6) continue the 9744311e ids that Aep.Bluetooth
                /// and Le start at 1. ServiceGuid has its own GUID, a399aac7-…, with id 2.
                /// </summary>
                public static class Bluetooth
                {
                    public static PropertyKey CacheMode
                    {
                        get
                        {
                            // Id 5 under 9744311e, right after Le.ScanWindow's 4.
                            return new PropertyKey(new Guid(0x9744311e, 0x7951, 0x4b2e, 0xb6, 0xf0, 0xec, 0xb2, 0x93, 0xca, 0xc1, 0x19), 5);
                        }
                    }

                    public static PropertyKey ServiceGuid
                    {
                        get
                        {
                            return new PropertyKey(new Guid(0xa399aac7, 0xc265, 0x474e, 0xb0, 0x73, 0xff, 0xce, 0x57, 0x72, 0x17, 0x16), 2);
                        }
                    }

                    public static PropertyKey TargetDevice
                    {
                        get
                        {
                            // Id 6, the highest 9744311e id in the file.
                            return new PropertyKey(new Guid(0x9744311e, 0x7951, 0x4b2e, 0xb6, 0xf0, 0xec, 0xb2, 0x93, 0xca, 0xc1, 0x19), 6);
                        }
                    }

                }

                /// <summary>
                /// IoT holds one key, ServiceInterfaces, under its own GUID 79d94e82-… with id 2.
                /// </summary>
                public static class IoT
                {
                    public static PropertyKey ServiceInterfaces
                    {
                        get
                        {
                            return new PropertyKey(new Guid(0x79d94e82, 0x4d79, 0x45aa, 0x82, 0x1a, 0x74, 0x85, 0x8b, 0x4e, 0x4c, 0xa6), 2);
                        }
                    }

                }

            }

            /// <summary>
            /// AudioDevice and its nested Microphone class share GUID
            /// 8943b373-388c-4395-b557-bc6dbaffafdb. RawProcessingSupported takes id 2 and
            /// Microphone takes 3 to 6. SpeechProcessingSupported sits alone under fb1de864-… with
            /// id 2.
            /// </summary>
            public static class AudioDevice
            {
                public static PropertyKey RawProcessingSupported
                {
                    get
                    {
                        return new PropertyKey(new Guid(0x8943b373, 0x388c, 0x4395, 0xb5, 0x57, 0xbc, 0x6d, 0xba, 0xff, 0xaf, 0xdb), 2);
                    }
                }

                /// <summary>
                /// Id 2 like RawProcessingSupported, but under a different GUID, so the two keys do
                /// not clash.
                /// </summary>
                public static PropertyKey SpeechProcessingSupported
                {
                    get
                    {
                        return new PropertyKey(new Guid(0xfb1de864, 0xe06d, 0x47f4, 0x82, 0xa6, 0x8a, 0x0a, 0xef, 0x44, 0x49, 0x3c), 2);
                    }
                }

                public static class Microphone
                {
                    /// <summary>
                    /// Id 6, the highest 8943b373 id.
                    /// </summary>
                    public static PropertyKey IsFarField
                    {
                        get
                        {
                            return new PropertyKey(new Guid(0x8943b373, 0x388c, 0x4395, 0xb5, 0x57, 0xbc, 0x6d, 0xba, 0xff, 0xaf, 0xdb), 6);
                        }
                    }

                    /// <summary>
                    /// Id 3, the first Microphone id after RawProcessingSupported's 2.
                    /// </summary>
                    public static PropertyKey SensitivityInDbfs
                    {
                        get
                        {
                            return new PropertyKey(new Guid(0x8943b373, 0x388c, 0x4395, 0xb5, 0x57, 0xbc, 0x6d, 0xba, 0xff, 0xaf, 0xdb), 3);
                        }
                    }

                    /// <summary>
                    /// Id 5, not 4, because SignalToNoiseRatioInDb holds 4. The trailing 2 in the
                    /// name does not follow the id order.
                    /// </summary>
                    public static PropertyKey SensitivityInDbfs2
                    {
                        get
                        {
                            return new PropertyKey(new Guid(0x8943b373, 0x388c, 0x4395, 0xb5, 0x57, 0xbc, 0x6d, 0xba, 0xff, 0xaf, 0xdb), 5);
                        }
                    }

                    /// <summary>
                    /// Id 4 under 8943b373, between the two sensitivity keys.
                    /// </summary>
                    public static PropertyKey SignalToNoiseRatioInDb
                    {
                        get
                        {
                            return new PropertyKey(new Guid(0x8943b373, 0x388c, 0x4395, 0xb5, 0x57, 0xbc, 0x6d, 0xba, 0xff, 0xaf, 0xdb), 4);
                        }
                    }

                }

            }

            /// <summary>
            /// A single key, Support, under its own GUID 766148e8-… with id 2.
            /// </summary>
            public static class AudioPosture
            {
                public static PropertyKey Support
                {
                    get
                    {
                        return new PropertyKey(new Guid(0x766148e8, 0x87ee, 0x490c, 0x8f, 0x9b, 0x1c, 0x36, 0x86, 0xf2, 0xd1, 0x21), 2);
                    }
                }
            }

            /// <summary>
            /// The outer DialProtocol, reached as Devices.DialProtocol. Its InstalledApplications
            /// is 6845cc72 with id 3, not the AepContainer key with the same name.
            /// </summary>
            public static class DialProtocol
            {
                public static PropertyKey InstalledApplications
                {
                    get
                    {
                        return new PropertyKey(new Guid(0x6845cc72, 0x1b71, 0x48c3, 0xaf, 0x86, 0xb0, 0x91, 0x71, 0xa1, 0x9b, 0x14), 3);
                    }
                }

            }

            /// <summary>
            /// Dnssd's eleven keys share GUID bf79c0ab-bb74-4cee-b070-470b5ae202ea and cover every
            /// id from 2 (ServiceName) to 12 (PortNumber). A new key here would collide with any id
            /// in that range.
            /// </summary>
            public static class Dnssd
            {
                /// <summary>
                /// Id 3, directly after ServiceName's 2.
                /// </summary>
                public static PropertyKey Domain
                {
                    get
                    {
                        return new PropertyKey(new Guid(0xbf79c0ab, 0xbb74, 0x4cee, 0xb0, 0x70, 0x47, 0x0b, 0x5a, 0xe2, 0x02, 0xea), 3);
                    }
                }

                /// <summary>
                /// Id 5 under bf79c0ab.
                /// </summary>
                public static PropertyKey FullName
                {
                    get
                    {
                        return new PropertyKey(new Guid(0xbf79c0ab, 0xbb74, 0x4cee, 0xb0, 0x70, 0x47, 0x0b, 0x5a, 0xe2, 0x02, 0xea), 5);
                    }
                }

                /// <summary>
                /// Id 7 under bf79c0ab.
                /// </summary>
                public static PropertyKey HostName
                {
                    get
                    {
                        return new PropertyKey(new Guid(0xbf79c0ab, 0xbb74, 0x4cee, 0xb0, 0x70, 0x47, 0x0b, 0x5a, 0xe2, 0x02, 0xea), 7);
                    }
                }

                /// <summary>
                /// Id 4 under bf79c0ab.
                /// </summary>
                public static PropertyKey InstanceName
                {
                    get
                    {
                        return new PropertyKey(new Guid(0xbf79c0ab, 0xbb74, 0x4cee, 0xb0, 0x70, 0x47, 0x0b, 0x5a, 0xe2, 0x02, 0xea), 4);
                    }
                }

                /// <summary>
                /// Id 11 under bf79c0ab.
                /// </summary>
                public static PropertyKey NetworkAdapterId
                {
                    get
                    {
                        return new PropertyKey(new Guid(0xbf79c0ab, 0xbb74, 0x4cee, 0xb0, 0x70, 0x47, 0x0b, 0x5a, 0xe2, 0x02, 0xea), 11);
                    }
                }

                /// <summary>
                /// Id 12, the top of the Dnssd run.
                /// </summary>
                public static PropertyKey PortNumber
                {
                    get
                    {
                        return new PropertyKey(new Guid(0xbf79c0ab, 0xbb74, 0x4cee, 0xb0, 0x70, 0x47, 0x0b, 0x5a, 0xe2, 0x02, 0xea), 12);
                    }
                }

                /// <summary>
                /// Id 9 under bf79c0ab, next to Ttl's 10 and Weight's 8.
                /// </summary>
                public static PropertyKey Priority
                {
                    get
                    {
                        return new PropertyKey(new Guid(0xbf79c0ab, 0xbb74, 0x4cee, 0xb0, 0x70, 0x47, 0x0b, 0x5a, 0xe2, 0x02, 0xea), 9);
                    }
                }

                /// <summary>
                /// Id 2, the lowest in Dnssd. WiFiDirectServices.ServiceName is a different key,
                /// 31b37743 with id 3.
                /// </summary>
                public static PropertyKey ServiceName
                {
                    get
                    {
                        return new PropertyKey(new Guid(0xbf79c0ab, 0xbb74, 0x4cee, 0xb0, 0x70, 0x47, 0x0b, 0x5a, 0xe2, 0x02, 0xea), 2);
                    }
                }

                /// <summary>
                /// Id 6 under bf79c0ab.
                /// </summary>
                public static PropertyKey TextAttributes
                {
                    get
                    {
                        return new PropertyKey(new Guid(0xbf79c0ab, 0xbb74, 0x4cee, 0xb0, 0x70, 0x47, 0x0b, 0x5a, 0xe2, 0x02, 0xea), 6);
                    }
                }

                /// <summary>
                /// Id 10 under bf79c0ab.
                /// </summary>
                public static PropertyKey Ttl
                {
                    get
                    {
                        return new PropertyKey(new Guid(0xbf79c0ab, 0xbb74, 0x4cee, 0xb0, 0x70, 0x47, 0x0b, 0x5a, 0xe2, 0x02, 0xea), 10);
                    }
                }

                /// <summary>
                /// Id 8 under bf79c0ab.
                /// </summary>
                public static PropertyKey Weight
                {
                    get
                    {
                        return new PropertyKey(new Guid(0xbf79c0ab, 0xbb74, 0x4cee, 0xb0, 0x70, 0x47, 0x0b, 0x5a, 0xe2, 0x02, 0xea), 8);
                    }
                }

            }

            /// <summary>
            /// A single key, Geometry, under its own GUID a1829ea2-… with id 2.
            /// </summary>
            public static class MicrophoneArray
            {
                public static PropertyKey Geometry
                {
                    get
                    {
                        return new PropertyKey(new Guid(0xa1829ea2, 0x27eb, 0x459e, 0x93, 0x5d, 0xb2, 0xfa, 0xd7, 0xb0, 0x77, 0x62), 2);
                    }
                }
            }

            /// <summary>
            /// LowBattery, MissedCall, NewMessage and NewVoicemail each have their own GUID with id
            /// 2. Only StorageFull and StorageFullLinkText share a GUID, a0e00ee1-…, at ids 2 and
            /// 3.
            /// </summary>
            public static class Notifications
            {
                public static PropertyKey LowBattery
                {
                    get
                    {
                        return new PropertyKey(new Guid(0xc4c07f2b, 0x8524, 0x4e66, 0xae, 0x3a, 0xa6, 0x23, 0x5f, 0x10, 0x3b, 0xeb), 2);
                    }
                }

                public static PropertyKey MissedCall
                {
                    get
                    {
                        return new PropertyKey(new Guid(0x6614ef48, 0x4efe, 0x4424, 0x9e, 0xda, 0xc7, 0x9f, 0x40, 0x4e, 0xdf, 0x3e), 2);
                    }
                }

                public static PropertyKey NewMessage
                {
                    get
                    {
                        return new PropertyKey(new Guid(0x2be9260a, 0x2012, 0x4742, 0xa5, 0x55, 0xf4, 0x1b, 0x63, 0x8b, 0x7d, 0xcb), 2);
                    }
                }

                public static PropertyKey NewVoicemail
                {
                    get
                    {
                        return new PropertyKey(new Guid(0x59569556, 0x0a08, 0x4212, 0x95, 0xb9, 0xfa, 0xe2, 0xad, 0x64, 0x13, 0xdb), 2);
                    }
                }

                /// <summary>
                /// Id 2 under a0e00ee1, shared with StorageFullLinkText below.
                /// </summary>
                public static PropertyKey StorageFull
                {
                    get
                    {
                        return new PropertyKey(new Guid(0xa0e00ee1, 0xf0c7, 0x4d41, 0xb8, 0xe7, 0x26, 0xa7, 0xbd, 0x8d, 0x38, 0xb0), 2);
                    }
                }

                /// <summary>
                /// Id 3 under the same a0e00ee1 GUID as StorageFull.
                /// </summary>
                public static PropertyKey StorageFullLinkText
                {
                    get
                    {
                        return new PropertyKey(new Guid(0xa0e00ee1, 0xf0c7, 0x4d41, 0xb8, 0xe7, 0x26, 0xa7, 0xbd, 0x8d, 0x38, 0xb0), 3);
                    }
                }

            }

            /// <summary>
            /// PanelId (2) and PanelGroup (3) share GUID 8dbc9c86-…, though PanelGroup is declared
            /// first by name.
            /// </summary>
            public static class Panel
            {
                public static PropertyKey PanelGroup
                {
                    get
                    {
                        return new PropertyKey(new Guid(0x8dbc9c86, 0x97a9, 0x4bff, 0x9b, 0xc6, 0xbf, 0xe9, 0x5d, 0x3e, 0x6d, 0xad), 3);
                    }
                }

                public static PropertyKey PanelId
                {
                    get
                    {
                        return new PropertyKey(new Guid(0x8dbc9c86, 0x97a9, 0x4bff, 0x9b, 0xc6, 0xbf, 0xe9, 0x5d, 0x3e, 0x6d, 0xad), 2);
                    }
                }

            }

            /// <summary>
            /// A single key, Connected, under its own GUID aecf2fe8-… with id 2.
            /// </summary>
            public static class PhoneLineTransportDevice
            {
                public static PropertyKey Connected
                {
                    get
                    {
                        return new PropertyKey(new Guid(0xaecf2fe8, 0x1d00, 0x4fee, 0x8a, 0x6d, 0xa7, 0x0d, 0x71, 0x9b, 0x77, 0x2b), 2);
                    }
                }

            }

            /// <summary>
            /// A single key, ReaderKind, under its own GUID d6b5b883-… with id 2.
            /// </summary>
            public static class SmartCards
            {
                public static PropertyKey ReaderKind
                {
                    get
                    {
                        return new PropertyKey(new Guid(0xd6b5b883, 0x18bd, 0x4b4d, 0xb2, 0xec, 0x9e, 0x38, 0xaf, 0xfe, 0xda, 0x82), 2);
                    }
                }

            }

            /// <summary>
            /// InterfaceGuid uses ef1167eb-cbfc-4341-a568-a7c91a68982c with id 2.
            /// Wwan.InterfaceGuid uses the same literal except the first byte, 0xff in place of
            /// 0xef, so a one-character slip would swap the two keys.
            /// </summary>
            public static class WiFi
            {
                public static PropertyKey InterfaceGuid
                {
                    get
                    {
                        return new PropertyKey(new Guid(0xef1167eb, 0xcbfc, 0x4341, 0xa5, 0x68, 0xa7, 0xc9, 0x1a, 0x68, 0x98, 0x2c), 2);
                    }
                }

            }

            /// <summary>
            /// WiFiDirect's twelve keys share GUID 1506935d-e3e7-450f-8637-82233ebe5f6e and cover
            /// every id from 2 (InterfaceAddress) to 13 (DeviceAddress).
            /// </summary>
            public static class WiFiDirect
            {
                public static PropertyKey DeviceAddress
                {
                    get
                    {
                        // Id 13, the highest in WiFiDirect. Aep.DeviceAddress is a different key.
                        return new PropertyKey(new Guid(0x1506935d, 0xe3e7, 0x450f, 0x86, 0x37, 0x82, 0x23, 0x3e, 0xbe, 0x5f, 0x6e), 13);
                    }
                }

                public static PropertyKey GroupId
                {
                    get
                    {
                        return new PropertyKey(new Guid(0x1506935d, 0xe3e7, 0x450f, 0x86, 0x37, 0x82, 0x23, 0x3e, 0xbe, 0x5f, 0x6e), 4);
                    }
                }

                public static PropertyKey InformationElements
                {
                    get
                    {
                        return new PropertyKey(new Guid(0x1506935d, 0xe3e7, 0x450f, 0x86, 0x37, 0x82, 0x23, 0x3e, 0xbe, 0x5f, 0x6e), 12);
                    }
                }

                public static PropertyKey InterfaceAddress
                {
                    get
                    {
                        // Id 2, the lowest in WiFiDirect.
                        return new PropertyKey(new Guid(0x1506935d, 0xe3e7, 0x450f, 0x86, 0x37, 0x82, 0x23, 0x3e, 0xbe, 0x5f, 0x6e), 2);
                    }
                }

                public static PropertyKey InterfaceGuid
                {
                    get
                    {
                        // Id 3 under 1506935d. WiFi and Wwan each have an InterfaceGuid with id 2
                        // under other GUIDs.
                        return new PropertyKey(new Guid(0x1506935d, 0xe3e7, 0x450f, 0x86, 0x37, 0x82, 0x23, 0x3e, 0xbe, 0x5f, 0x6e), 3);
                    }
                }

                public static PropertyKey IsConnected
                {
                    get
                    {
                        // Id 5 under 1506935d, distinct from Aep.IsConnected.
                        return new PropertyKey(new Guid(0x1506935d, 0xe3e7, 0x450f, 0x86, 0x37, 0x82, 0x23, 0x3e, 0xbe, 0x5f, 0x6e), 5);
                    }
                }

                public static PropertyKey IsLegacyDevice
                {
                    get
                    {
                        return new PropertyKey(new Guid(0x1506935d, 0xe3e7, 0x450f, 0x86, 0x37, 0x82, 0x23, 0x3e, 0xbe, 0x5f, 0x6e), 7);
                    }
                }

                public static PropertyKey IsMiracastLcpSupported
                {
                    get
                    {
                        return new PropertyKey(new Guid(0x1506935d, 0xe3e7, 0x450f, 0x86, 0x37, 0x82, 0x23, 0x3e, 0xbe, 0x5f, 0x6e), 9);
                    }
                }

                public static PropertyKey IsVisible
                {
                    get
                    {
                        return new PropertyKey(new Guid(0x1506935d, 0xe3e7, 0x450f, 0x86, 0x37, 0x82, 0x23, 0x3e, 0xbe, 0x5f, 0x6e), 6);
                    }
                }

                public static PropertyKey MiracastVersion
                {
                    get
                    {
                        return new PropertyKey(new Guid(0x1506935d, 0xe3e7, 0x450f, 0x86, 0x37, 0x82, 0x23, 0x3e, 0xbe, 0x5f, 0x6e), 8);
                    }
                }

                public static PropertyKey Services
                {
                    get
                    {
                        return new PropertyKey(new Guid(0x1506935d, 0xe3e7, 0x450f, 0x86, 0x37, 0x82, 0x23, 0x3e, 0xbe, 0x5f, 0x6e), 10);
                    }
                }

                public static PropertyKey SupportedChannelList
                {
                    get
                    {
                        return new PropertyKey(new Guid(0x1506935d, 0xe3e7, 0x450f, 0x86, 0x37, 0x82, 0x23, 0x3e, 0xbe, 0x5f, 0x6e), 11);
                    }
                }

            }

            /// <summary>
            /// WiFiDirectServices' six keys share GUID 31b37743-7c5e-4005-93e6-e953f92b82e9 and
            /// cover ids 2 (ServiceAddress) to 7 (RequestServiceInformation).
            /// </summary>
            public static class WiFiDirectServices
            {
                public static PropertyKey AdvertisementId
                {
                    get
                    {
                        return new PropertyKey(new Guid(0x31b37743, 0x7c5e, 0x4005, 0x93, 0xe6, 0xe9, 0x53, 0xf9, 0x2b, 0x82, 0xe9), 5);
                    }
                }

                public static PropertyKey RequestServiceInformation
                {
                    get
                    {
                        // Id 7, the highest in this class.
                        return new PropertyKey(new Guid(0x31b37743, 0x7c5e, 0x4005, 0x93, 0xe6, 0xe9, 0x53, 0xf9, 0x2b, 0x82, 0xe9), 7);
                    }
                }

                public static PropertyKey ServiceAddress
                {
                    get
                    {
                        // Id 2, the lowest in this class.
                        return new PropertyKey(new Guid(0x31b37743, 0x7c5e, 0x4005, 0x93, 0xe6, 0xe9, 0x53, 0xf9, 0x2b, 0x82, 0xe9), 2);
                    }
                }

                public static PropertyKey ServiceConfigMethods
                {
                    get
                    {
                        return new PropertyKey(new Guid(0x31b37743, 0x7c5e, 0x4005, 0x93, 0xe6, 0xe9, 0x53, 0xf9, 0x2b, 0x82, 0xe9), 6);
                    }
                }

                public static PropertyKey ServiceInformation
                {
                    get
                    {
                        return new PropertyKey(new Guid(0x31b37743, 0x7c5e, 0x4005, 0x93, 0xe6, 0xe9, 0x53, 0xf9, 0x2b, 0x82, 0xe9), 4);
                    }
                }

                public static PropertyKey ServiceName
                {
                    get
                    {
                        return new PropertyKey(new Guid(0x31b37743, 0x7c5e, 0x4005, 0x93, 0xe6, 0xe9, 0x53, 0xf9, 0x2b, 0x82, 0xe9), 3);
                    }
                }

            }

            /// <summary>
            /// A single key, InterfaceGuid, with id 2 under ff1167eb-…. It differs from WiFi's GUID
            /// only in its leading byte.
            /// </summary>
            public static class Wwan
            {
                public static PropertyKey InterfaceGuid
                {
                    get
                    {
                        return new PropertyKey(new Guid(0xff1167eb, 0xcbfc, 0x4341, 0xa5, 0x68, 0xa7, 0xc9, 0x1a, 0x68, 0x98, 0x2c), 2);
                    }
                }

            }

        }

        public static partial class Fonts
        {
            /// <summary>
            /// Eight Fonts keys (ActiveStatus, Category, CollectionName, Description, DesignedFor,
            /// FamilyName, Styles and Vendors) each have their own GUID with id 100. FileNames (7),
            /// FontEmbeddability (2) and Type (5) share 4530d076-b598-4a81-8813-9b11286ef6ea.
            /// </summary>
            public static PropertyKey ActiveStatus
            {
                get
                {
                    return new PropertyKey(new Guid(0xd6cf9145, 0xd365, 0x471b, 0xbc, 0xb8, 0xf0, 0xb4, 0xa9, 0x6b, 0x89, 0x1c), 100);
                }
            }

            public static PropertyKey Category
            {
                get
                {
                    return new PropertyKey(new Guid(0x4b486401, 0x5468, 0x4381, 0x9b, 0x5a, 0x42, 0xdf, 0x4c, 0xb4, 0x9f, 0x53), 100);
                }
            }

            public static PropertyKey CollectionName
            {
                get
                {
                    return new PropertyKey(new Guid(0xf3aecac4, 0x5b8d, 0x436a, 0xad, 0x0c, 0x64, 0xab, 0x19, 0x4f, 0xda, 0xf3), 100);
                }
            }

            public static PropertyKey Description
            {
                get
                {
                    return new PropertyKey(new Guid(0x3d658d4d, 0xbc38, 0x464a, 0xb5, 0x55, 0x41, 0x8d, 0x55, 0x4a, 0x8d, 0xf8), 100);
                }
            }

            public static PropertyKey DesignedFor
            {
                get
                {
                    return new PropertyKey(new Guid(0x5741cf9c, 0x56fe, 0x485b, 0x89, 0x01, 0x47, 0x86, 0x44, 0x9e, 0x18, 0x8d), 100);
                }
            }

            public static PropertyKey FamilyName
            {
                get
                {
                    return new PropertyKey(new Guid(0xde9e220b, 0x41d4, 0x4690, 0x8b, 0x6b, 0x3d, 0x89, 0xe2, 0x31, 0xee, 0xf1), 100);
                }
            }

            public static PropertyKey FileNames
            {
                get
                {
                    // Id 7 under 4530d076, the highest of its three keys.
                    return new PropertyKey(new Guid(0x4530d076, 0xb598, 0x4a81, 0x88, 0x13, 0x9b, 0x11, 0x28, 0x6e, 0xf6, 0xea), 7);
                }
            }

            public static PropertyKey FontEmbeddability
            {
                get
                {
                    // Id 2, the lowest of the three 4530d076 keys.
                    return new PropertyKey(new Guid(0x4530d076, 0xb598, 0x4a81, 0x88, 0x13, 0x9b, 0x11, 0x28, 0x6e, 0xf6, 0xea), 2);
                }
            }

            public static PropertyKey Styles
            {
                get
                {
                    return new PropertyKey(new Guid(0x596fd41b, 0xaf9b, 0x4ba8, 0x9b, 0x49, 0x33, 0xb1, 0x6f, 0x16, 0x67, 0x8c), 100);
                }
            }

            /// <summary>
            /// Id 5 under 4530d076. As with Extensions.Type, inside Fonts the simple name Type
            /// binds to this property, so the framework type would need global::System.Type.
            /// </summary>
            public static PropertyKey Type
            {
                get
                {
                    return new PropertyKey(new Guid(0x4530d076, 0xb598, 0x4a81, 0x88, 0x13, 0x9b, 0x11, 0x28, 0x6e, 0xf6, 0xea), 5);
                }
            }

            public static PropertyKey Vendors
            {
                get
                {
                    return new PropertyKey(new Guid(0x49753869, 0x849c, 0x4323, 0xa4, 0x1f, 0x26, 0xd7, 0x3f, 0x28, 0xb5, 0x3b), 100);
                }
            }

        }
    }
}
