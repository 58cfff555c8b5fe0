/*
 * Publishes property keys as read-only static properties, grouped into nested static classes
 * inside an outer class named System. Each key pairs a GUID, parsed from a string literal, with an
 * integer. Every getter builds a new PropertyKey on each read by calling the Guid(string)
 * constructor and passing the result with its integer, so nothing is stored or cached and calls
 * need no order. Several keys share one GUID and differ only by the integer, while the same
 * integer recurs under many GUIDs, so only the pair tells keys apart. Within each class, members
 * are listed in ordinal order of their names, where uppercase letters sort before lowercase.
 */
using System;

namespace callback.ShellBoost.Core.WindowsPropertySystem
{
    public static partial class System
    {
        public static partial class LayoutPattern
        {
            /// <summary>
            /// System.LayoutPattern.ContentViewModeForSearch - Value: "c9944a21-a406-48fe-8225-aec7e24c211b" 501
            /// </summary>
            public static PropertyKey ContentViewModeForSearch
            {
                // The getter has no backing field, so every read runs the body below again and
                // produces a separately constructed key. Nothing is shared between two reads of
                // the same property.
                get
                {
                    // The outer class is itself named System, so a qualified System.Guid written
                    // inside it would bind to that class rather than the framework namespace. The
                    // unqualified Guid here resolves through the using directive at the top;
                    // global::System.Guid would be the explicit form.
                    return new PropertyKey(new Guid("c9944a21-a406-48fe-8225-aec7e24c211b"), 501);
                }
            }

            /// <summary>
            /// System.LayoutPattern.Group - Value: "c9944a21-a406-48fe-8225-aec7e24c211b" 504
            /// </summary>
            public static PropertyKey Group
            {
                // Group carries 504, the highest of the four LayoutPattern numbers, even though it
                // is listed second, because the listing follows names rather than numbers.
                get
                {
                    // All four LayoutPattern keys share this GUID literal, so this integer is the
                    // only thing that separates Group from its three siblings.
                    return new PropertyKey(new Guid("c9944a21-a406-48fe-8225-aec7e24c211b"), 504);
                }
            }

            /// <summary>
            /// System.LayoutPattern.PlaceHolder - Value: "c9944a21-a406-48fe-8225-aec7e24c211b" 502
            /// </summary>
            public static PropertyKey PlaceHolder
            {
                // PlaceHolder's 502 sits between ContentViewModeForSearch at 501 and TilesViewMode
                // at 503.
                get
                {
                    // With this value the four LayoutPattern keys cover 501 to 504, each number
                    // used once, so no two of them compare as the same pair.
                    return new PropertyKey(new Guid("c9944a21-a406-48fe-8225-aec7e24c211b"), 502);
                }
            }

            /// <summary>
            /// System.LayoutPattern.TilesViewMode - Value: "c9944a21-a406-48fe-8225-aec7e24c211b" 503
            /// </summary>
            public static PropertyKey TilesViewMode
            {
                // Listed last by name, although its number, 503, is not the largest in the group.
                get
                {
                    // Same GUID as the other LayoutPattern keys. A malformed literal here would
                    // make the Guid constructor throw a FormatException on the first read of this
                    // property, not when the class is loaded.
                    return new PropertyKey(new Guid("c9944a21-a406-48fe-8225-aec7e24c211b"), 503);
                }
            }
        }

        /// <summary>
        /// Link is not declared partial, so every member it has must sit in this block. It holds 17
        /// keys drawn from six GUIDs: seven on 5cbf2787, four on b9b4b3fc, three on 8a2f99f9, and
        /// one each on three others. The number 2 alone appears under four different GUIDs here
        /// (FeedItemLocalId, TargetExtension, TargetParsingPath, TargetUrl), so code that matches
        /// these keys has to compare GUID and number together.
        /// </summary>
        public static class Link
        {
            /// <summary>
            /// System.Link.Arguments - Value: "436f2667-14e2-4feb-b30a-146c53b5b674" 100
            /// </summary>
            public static PropertyKey Arguments
            {
                // Arguments is the only Link key on the 436f2667 GUID, and that GUID appears
                // nowhere else in the file.
                get
                {
                    // Its number, 100, is reused with many unrelated GUIDs later in the file, so
                    // the number alone does not identify this key.
                    return new PropertyKey(new Guid("436f2667-14e2-4feb-b30a-146c53b5b674"), 100);
                }
            }

            /// <summary>
            /// System.Link.Comment - Value: "b9b4b3fc-2b51-4a42-b5d8-324146afcf25" 5
            /// </summary>
            public static PropertyKey Comment
            {
                // Comment belongs to the b9b4b3fc group with Status (3), TargetParsingPath (2) and
                // TargetSFGAOFlags (8), and its 5 is not used by any of them.
                get
                {
                    // The same b9b4b3fc literal is repeated in four getters rather than held in
                    // one shared field, so changing the GUID means editing each of them.
                    return new PropertyKey(new Guid("b9b4b3fc-2b51-4a42-b5d8-324146afcf25"), 5);
                }
            }

            /// <summary>
            /// System.Link.DateVisited - Value: "5cbf2787-48cf-4208-b90e-ee5e5d420294" 23
            /// </summary>
            public static PropertyKey DateVisited
            {
                // DateVisited is the first of the seven 5cbf2787 keys in listing order. That group
                // uses 2, 21, 23, 35, 36, 37 and 38, each exactly once.
                get
                {
                    // 23 is free within the 5cbf2787 group, so this pair differs from
                    // Description's 21 and the other five keys on the same GUID.
                    return new PropertyKey(new Guid("5cbf2787-48cf-4208-b90e-ee5e5d420294"), 23);
                }
            }

            /// <summary>
            /// System.Link.Description - Value: "5cbf2787-48cf-4208-b90e-ee5e5d420294" 21
            /// </summary>
            public static PropertyKey Description
            {
                // Description shares the 5cbf2787 GUID with DateVisited and differs from it only
                // by its number.
                get
                {
                    // 21 is the lowest number in the 5cbf2787 group apart from TargetUrl's 2.
                    return new PropertyKey(new Guid("5cbf2787-48cf-4208-b90e-ee5e5d420294"), 21);
                }
            }

            /// <summary>
            /// System.Link.FeedItemLocalId - Value: "8a2f99f9-3c37-465d-a8d7-69777a246d0c" 2
            /// </summary>
            public static PropertyKey FeedItemLocalId
            {
                // FeedItemLocalId opens the 8a2f99f9 group, which also holds TargetUrlHostName (5)
                // and TargetUrlPath (6).
                get
                {
                    // Its number 2 matches TargetExtension, TargetParsingPath and TargetUrl, but
                    // each of those uses a different GUID, so the four keys remain distinct.
                    return new PropertyKey(new Guid("8a2f99f9-3c37-465d-a8d7-69777a246d0c"), 2);
                }
            }

            /// <summary>
            /// System.Link.HotKey - Value: "5cbf2787-48cf-4208-b90e-ee5e5d420294" 36
            /// </summary>
            public static PropertyKey HotKey
            {
                // HotKey, ShowCmd and WhatsNew hold 36, 37 and 38 on the 5cbf2787 GUID, three
                // consecutive numbers even though the names are not adjacent in the listing.
                get
                {
                    // Another 5cbf2787 key. Any new member on this GUID has to avoid 2, 21, 23,
                    // 35, 36, 37 and 38 to stay distinct from its siblings.
                    return new PropertyKey(new Guid("5cbf2787-48cf-4208-b90e-ee5e5d420294"), 36);
                }
            }

            /// <summary>
            /// System.Link.ShowCmd - Value: "5cbf2787-48cf-4208-b90e-ee5e5d420294" 37
            /// </summary>
            public static PropertyKey ShowCmd
            {
                // ShowCmd sits one number above HotKey on the same GUID.
                get
                {
                    // 37 also appears with other GUIDs elsewhere in the file
                    // (Media.EncodingSettings, Music.PartOfSet), which again shows that only the
                    // full pair is unique.
                    return new PropertyKey(new Guid("5cbf2787-48cf-4208-b90e-ee5e5d420294"), 37);
                }
            }

            /// <summary>
            /// System.Link.Status - Value: "b9b4b3fc-2b51-4a42-b5d8-324146afcf25" 3
            /// </summary>
            public static PropertyKey Status
            {
                // Status has the same member name as Media.Status, but the two build different
                // keys. Link.Status uses b9b4b3fc with 3, while Media.Status uses 64440492 with 7,
                // so references must be fully qualified by class.
                get
                {
                    // 3 on b9b4b3fc lies between TargetParsingPath's 2 and Comment's 5 within the
                    // same GUID group.
                    return new PropertyKey(new Guid("b9b4b3fc-2b51-4a42-b5d8-324146afcf25"), 3);
                }
            }

            /// <summary>
            /// System.Link.TargetExtension - Value: "7a7d76f4-b630-4bd7-95ff-37cc51a975c9" 2
            /// </summary>
            public static PropertyKey TargetExtension
            {
                // TargetExtension is the only key on the 7a7d76f4 GUID.
                get
                {
                    // Its number 2 collides with three other Link keys by number only, never by
                    // GUID.
                    return new PropertyKey(new Guid("7a7d76f4-b630-4bd7-95ff-37cc51a975c9"), 2);
                }
            }

            /// <summary>
            /// System.Link.TargetParsingPath - Value: "b9b4b3fc-2b51-4a42-b5d8-324146afcf25" 2
            /// </summary>
            public static PropertyKey TargetParsingPath
            {
                // TargetParsingPath takes the lowest number, 2, in the b9b4b3fc group.
                get
                {
                    // Shares the b9b4b3fc literal with Comment, Status and TargetSFGAOFlags.
                    return new PropertyKey(new Guid("b9b4b3fc-2b51-4a42-b5d8-324146afcf25"), 2);
                }
            }

            /// <summary>
            /// System.Link.TargetSFGAOFlags - Value: "b9b4b3fc-2b51-4a42-b5d8-324146afcf25" 8
            /// </summary>
            public static PropertyKey TargetSFGAOFlags
            {
                // TargetSFGAOFlags holds 8 on b9b4b3fc, the highest number in that four-key group.
                get
                {
                    // The similarly named TargetSFGAOFlagsStrings below shares neither this GUID
                    // nor this number, so nothing in the code ties the two keys together.
                    return new PropertyKey(new Guid("b9b4b3fc-2b51-4a42-b5d8-324146afcf25"), 8);
                }
            }

            /// <summary>
            /// System.Link.TargetSFGAOFlagsStrings - Value: "d6942081-d53b-443d-ad47-5e059d9cd27a" 3
            /// </summary>
            public static PropertyKey TargetSFGAOFlagsStrings
            {
                // TargetSFGAOFlagsStrings is the only key on d6942081. It is listed after
                // TargetSFGAOFlags because the shorter name is a prefix of the longer one.
                get
                {
                    // 3 is also Link.Status's number, but with a different GUID.
                    return new PropertyKey(new Guid("d6942081-d53b-443d-ad47-5e059d9cd27a"), 3);
                }
            }

            /// <summary>
            /// System.Link.TargetUrl - Value: "5cbf2787-48cf-4208-b90e-ee5e5d420294" 2
            /// </summary>
            public static PropertyKey TargetUrl
            {
                // TargetUrl is the 5cbf2787 key with number 2, the lowest in that group.
                get
                {
                    // The 5cbf2787 literal appears in seven getters. A one-character change in any
                    // copy creates a different key, and no error is raised.
                    return new PropertyKey(new Guid("5cbf2787-48cf-4208-b90e-ee5e5d420294"), 2);
                }
            }

            /// <summary>
            /// System.Link.TargetUrlHostName - Value: "8a2f99f9-3c37-465d-a8d7-69777a246d0c" 5
            /// </summary>
            public static PropertyKey TargetUrlHostName
            {
                // TargetUrlHostName and TargetUrlPath take 5 and 6 on the 8a2f99f9 GUID, next to
                // FeedItemLocalId's 2.
                get
                {
                    // Same GUID as FeedItemLocalId and TargetUrlPath; only the 5 separates it.
                    return new PropertyKey(new Guid("8a2f99f9-3c37-465d-a8d7-69777a246d0c"), 5);
                }
            }

            /// <summary>
            /// System.Link.TargetUrlPath - Value: "8a2f99f9-3c37-465d-a8d7-69777a246d0c" 6
            /// </summary>
            public static PropertyKey TargetUrlPath
            {
                // TargetUrlPath is listed after TargetUrlHostName because 'H' sorts before 'P'.
                get
                {
                    // 6 is the highest number in the 8a2f99f9 group.
                    return new PropertyKey(new Guid("8a2f99f9-3c37-465d-a8d7-69777a246d0c"), 6);
                }
            }

            /// <summary>
            /// System.Link.WhatsNew - Value: "5cbf2787-48cf-4208-b90e-ee5e5d420294" 38
            /// </summary>
            public static PropertyKey WhatsNew
            {
                // WhatsNew holds 38, the largest number on 5cbf2787.
                get
                {
                    // Rebuilt on each read, like every other key in the file.
                    return new PropertyKey(new Guid("5cbf2787-48cf-4208-b90e-ee5e5d420294"), 38);
                }
            }

            /// <summary>
            /// System.Link.WorkingFolderPath - Value: "5cbf2787-48cf-4208-b90e-ee5e5d420294" 35
            /// </summary>
            public static PropertyKey WorkingFolderPath
            {
                // WorkingFolderPath is the last Link member by name, but its 35 is the second
                // lowest of the three numbers in the mid-thirties on its GUID.
                get
                {
                    // Completes the 5cbf2787 set of seven distinct numbers: 2, 21, 23, 35, 36, 37
                    // and 38.
                    return new PropertyKey(new Guid("5cbf2787-48cf-4208-b90e-ee5e5d420294"), 35);
                }
            }
        }

        /// <summary>
        /// LzhFolder is not partial and holds four keys that all share the 4f289a46 GUID, with the
        /// numbers 2 to 5 each used once. CRC16 is listed before CompressedSize because the
        /// ordering compares character codes, and 'R' sorts before 'o'.
        /// </summary>
        public static class LzhFolder
        {
            /// <summary>
            /// System.LzhFolder.CRC16 - Value: "4f289a46-2bbb-4ae8-9eda-e5e034707a71" 3
            /// </summary>
            public static PropertyKey CRC16
            {
                // CRC16 holds 3, so the first member in the listing does not carry the first
                // number.
                get
                {
                    // All four LzhFolder getters repeat the same GUID literal and differ only in
                    // this integer.
                    return new PropertyKey(new Guid("4f289a46-2bbb-4ae8-9eda-e5e034707a71"), 3);
                }
            }

            /// <summary>
            /// System.LzhFolder.CompressedSize - Value: "4f289a46-2bbb-4ae8-9eda-e5e034707a71" 2
            /// </summary>
            public static PropertyKey CompressedSize
            {
                // CompressedSize takes 2, the lowest LzhFolder number.
                get
                {
                    // With CRC16 at 3, Method at 4 and Ratio at 5, this fills the contiguous range
                    // 2 to 5.
                    return new PropertyKey(new Guid("4f289a46-2bbb-4ae8-9eda-e5e034707a71"), 2);
                }
            }

            /// <summary>
            /// System.LzhFolder.Method - Value: "4f289a46-2bbb-4ae8-9eda-e5e034707a71" 4
            /// </summary>
            public static PropertyKey Method
            {
                // Method holds 4 on the shared 4f289a46 GUID.
                get
                {
                    // A new LzhFolder key on this GUID needs a number outside 2 to 5 to stay
                    // distinct.
                    return new PropertyKey(new Guid("4f289a46-2bbb-4ae8-9eda-e5e034707a71"), 4);
                }
            }

            /// <summary>
            /// System.LzhFolder.Ratio - Value: "4f289a46-2bbb-4ae8-9eda-e5e034707a71" 5
            /// </summary>
            public static PropertyKey Ratio
            {
                // Ratio is the last LzhFolder key and carries its highest number, 5.
                get
                {
                    // Rebuilt from the literal on every read.
                    return new PropertyKey(new Guid("4f289a46-2bbb-4ae8-9eda-e5e034707a71"), 5);
                }
            }
        }

        /// <summary>
        /// Media holds 41 keys. Thirty-two of them share the 64440492 GUID, with 32 distinct
        /// numbers from 7 to 101. Duration uses 64440490 and FrameCount uses 6444048f; both differ
        /// from 64440492 only in their first group, so a small slip in an edit silently produces
        /// another key. SubTitle and Year use the 56a3372e GUID that most Music keys share, and
        /// five more keys each have a GUID of their own.
        /// </summary>
        public static class Media
        {
            /// <summary>
            /// System.Media.AuthorUrl - Value: "64440492-4c8b-11d1-8b70-080036b11a03" 32
            /// </summary>
            public static PropertyKey AuthorUrl
            {
                // AuthorUrl is the first of the 32 Media keys on 64440492.
                get
                {
                    // 32 is used once on this GUID. PromotionUrl and UserWebUrl follow at 33 and
                    // 34.
                    return new PropertyKey(new Guid("64440492-4c8b-11d1-8b70-080036b11a03"), 32);
                }
            }

            /// <summary>
            /// System.Media.AverageLevel - Value: "09edd5b6-b301-43c5-9990-d00302effd46" 100
            /// </summary>
            public static PropertyKey AverageLevel
            {
                // AverageLevel is one of six Media keys that use number 100, each under a
                // different GUID, so they never coincide.
                get
                {
                    // 09edd5b6 appears only here in the file.
                    return new PropertyKey(new Guid("09edd5b6-b301-43c5-9990-d00302effd46"), 100);
                }
            }

            /// <summary>
            /// System.Media.ClassPrimaryID - Value: "64440492-4c8b-11d1-8b70-080036b11a03" 13
            /// </summary>
            public static PropertyKey ClassPrimaryID
            {
                // ClassPrimaryID and ClassSecondaryID take the consecutive numbers 13 and 14 on
                // 64440492.
                get
                {
                    // 13 also appears under 56a3372e (Music.AlbumArtist) and e3e0584c
                    // (Message.FromAddress), but not with this GUID.
                    return new PropertyKey(new Guid("64440492-4c8b-11d1-8b70-080036b11a03"), 13);
                }
            }

            /// <summary>
            /// System.Media.ClassSecondaryID - Value: "64440492-4c8b-11d1-8b70-080036b11a03" 14
            /// </summary>
            public static PropertyKey ClassSecondaryID
            {
                // Secondary follows Primary both in name order and in number.
                get
                {
                    // 14 on 64440492 lies just below DVDID's 15 and MCDI's 16 on the same GUID.
                    return new PropertyKey(new Guid("64440492-4c8b-11d1-8b70-080036b11a03"), 14);
                }
            }

            /// <summary>
            /// System.Media.CollectionGroupID - Value: "64440492-4c8b-11d1-8b70-080036b11a03" 24
            /// </summary>
            public static PropertyKey CollectionGroupID
            {
                // CollectionGroupID is listed before CollectionID because 'G' sorts before 'I'.
                // Its number, 24, is also one lower than CollectionID's 25.
                get
                {
                    // Another 64440492 key, distinguished only by 24.
                    return new PropertyKey(new Guid("64440492-4c8b-11d1-8b70-080036b11a03"), 24);
                }
            }

            /// <summary>
            /// System.Media.CollectionID - Value: "64440492-4c8b-11d1-8b70-080036b11a03" 25
            /// </summary>
            public static PropertyKey CollectionID
            {
                // CollectionID holds 25. ContentID and the two CreatorApplication keys continue
                // the run at 26, 27 and 28.
                get
                {
                    // Same GUID literal as the preceding Media keys.
                    return new PropertyKey(new Guid("64440492-4c8b-11d1-8b70-080036b11a03"), 25);
                }
            }

            /// <summary>
            /// System.Media.ContentDistributor - Value: "64440492-4c8b-11d1-8b70-080036b11a03" 18
            /// </summary>
            public static PropertyKey ContentDistributor
            {
                // ContentDistributor holds 18, just after MetadataContentProvider's 17 on the same
                // GUID.
                get
                {
                    // Built fresh per read; the numbers are not listed in order, so neighbours in
                    // the listing are not neighbours in value.
                    return new PropertyKey(new Guid("64440492-4c8b-11d1-8b70-080036b11a03"), 18);
                }
            }

            /// <summary>
            /// System.Media.ContentID - Value: "64440492-4c8b-11d1-8b70-080036b11a03" 26
            /// </summary>
            public static PropertyKey ContentID
            {
                // ContentID takes 26 on 64440492.
                get
                {
                    // Part of the 24 to 28 run shared with the Collection and CreatorApplication
                    // keys.
                    return new PropertyKey(new Guid("64440492-4c8b-11d1-8b70-080036b11a03"), 26);
                }
            }

            /// <summary>
            /// System.Media.CreatorApplication - Value: "64440492-4c8b-11d1-8b70-080036b11a03" 27
            /// </summary>
            public static PropertyKey CreatorApplication
            {
                // CreatorApplication and CreatorApplicationVersion hold 27 and 28. The longer name
                // sorts second because the shorter one is its prefix.
                get
                {
                    // 27 on 64440492 is unique in the file for that GUID.
                    return new PropertyKey(new Guid("64440492-4c8b-11d1-8b70-080036b11a03"), 27);
                }
            }

            /// <summary>
            /// System.Media.CreatorApplicationVersion - Value: "64440492-4c8b-11d1-8b70-080036b11a03" 28
            /// </summary>
            public static PropertyKey CreatorApplicationVersion
            {
                // CreatorApplicationVersion takes the next number after CreatorApplication.
                get
                {
                    // 28 completes the consecutive run that starts with CollectionGroupID at 24.
                    return new PropertyKey(new Guid("64440492-4c8b-11d1-8b70-080036b11a03"), 28);
                }
            }

            /// <summary>
            /// System.Media.DVDID - Value: "64440492-4c8b-11d1-8b70-080036b11a03" 15
            /// </summary>
            public static PropertyKey DVDID
            {
                // DVDID is listed before DateEncoded because uppercase 'V' sorts before lowercase
                // 'a'.
                get
                {
                    // 15 on 64440492 sits between ClassSecondaryID's 14 and MCDI's 16.
                    return new PropertyKey(new Guid("64440492-4c8b-11d1-8b70-080036b11a03"), 15);
                }
            }

            /// <summary>
            /// System.Media.DateEncoded - Value: "2e4b640d-5019-46d8-8881-55414cc5caa0" 100
            /// </summary>
            public static PropertyKey DateEncoded
            {
                // DateEncoded uses 2e4b640d, a GUID found nowhere else in the file, with number
                // 100.
                get
                {
                    // Matches DateReleased and DlnaProfileID in number only, so the three keys
                    // stay distinct.
                    return new PropertyKey(new Guid("2e4b640d-5019-46d8-8881-55414cc5caa0"), 100);
                }
            }

            /// <summary>
            /// System.Media.DateReleased - Value: "de41cc29-6971-4290-b472-f59f2e2f31e2" 100
            /// </summary>
            public static PropertyKey DateReleased
            {
                // DateReleased uses its own GUID, de41cc29, with 100.
                get
                {
                    // Rebuilt from its literal on every read.
                    return new PropertyKey(new Guid("de41cc29-6971-4290-b472-f59f2e2f31e2"), 100);
                }
            }

            /// <summary>
            /// System.Media.DlnaProfileID - Value: "cfa31b45-525d-4998-bb44-3f7d81542fa4" 100
            /// </summary>
            public static PropertyKey DlnaProfileID
            {
                // DlnaProfileID is listed after DateReleased because 'l' sorts after 'a'.
                get
                {
                    // cfa31b45 appears only in this getter.
                    return new PropertyKey(new Guid("cfa31b45-525d-4998-bb44-3f7d81542fa4"), 100);
                }
            }

            /// <summary>
            /// System.Media.Duration - Value: "64440490-4c8b-11d1-8b70-080036b11a03" 3
            /// </summary>
            public static PropertyKey Duration
            {
                // Duration uses 64440490, not the 64440492 shared by most Media keys. The two
                // literals differ by one character, so they give different keys.
                get
                {
                    // Its number 3 is not used by any 64440492 key, but the GUID already keeps it
                    // apart.
                    return new PropertyKey(new Guid("64440490-4c8b-11d1-8b70-080036b11a03"), 3);
                }
            }

            /// <summary>
            /// System.Media.EncodedBy - Value: "64440492-4c8b-11d1-8b70-080036b11a03" 36
            /// </summary>
            public static PropertyKey EncodedBy
            {
                // EncodedBy and EncodingSettings hold 36 and 37 on 64440492.
                get
                {
                    // 36 also belongs to Link.HotKey and Music.Conductor, each with a different
                    // GUID.
                    return new PropertyKey(new Guid("64440492-4c8b-11d1-8b70-080036b11a03"), 36);
                }
            }

            /// <summary>
            /// System.Media.EncodingSettings - Value: "64440492-4c8b-11d1-8b70-080036b11a03" 37
            /// </summary>
            public static PropertyKey EncodingSettings
            {
                // EncodingSettings follows EncodedBy by one number.
                get
                {
                    // Same GUID as EncodedBy; only 37 separates them.
                    return new PropertyKey(new Guid("64440492-4c8b-11d1-8b70-080036b11a03"), 37);
                }
            }

            /// <summary>
            /// System.Media.EpisodeNumber - Value: "64440492-4c8b-11d1-8b70-080036b11a03" 100
            /// </summary>
            public static PropertyKey EpisodeNumber
            {
                // EpisodeNumber is the only key on 64440492 that uses 100, so it does not clash
                // with the five Media keys on other GUIDs that share that number.
                get
                {
                    // SeasonNumber follows at 101 on the same GUID.
                    return new PropertyKey(new Guid("64440492-4c8b-11d1-8b70-080036b11a03"), 100);
                }
            }

            /// <summary>
            /// System.Media.FrameCount - Value: "6444048f-4c8b-11d1-8b70-080036b11a03" 12
            /// </summary>
            public static PropertyKey FrameCount
            {
                // FrameCount uses 6444048f, which differs from the common 64440492 only in the
                // first group.
                get
                {
                    // 12 appears only with this GUID among the Media keys.
                    return new PropertyKey(new Guid("6444048f-4c8b-11d1-8b70-080036b11a03"), 12);
                }
            }

            /// <summary>
            /// System.Media.MCDI - Value: "64440492-4c8b-11d1-8b70-080036b11a03" 16
            /// </summary>
            public static PropertyKey MCDI
            {
                // MCDI is listed before MetadataContentProvider because 'C' sorts before 'e'.
                get
                {
                    // 16 on 64440492, between DVDID's 15 and MetadataContentProvider's 17.
                    return new PropertyKey(new Guid("64440492-4c8b-11d1-8b70-080036b11a03"), 16);
                }
            }

            /// <summary>
            /// System.Media.MetadataContentProvider - Value: "64440492-4c8b-11d1-8b70-080036b11a03" 17
            /// </summary>
            public static PropertyKey MetadataContentProvider
            {
                // MetadataContentProvider holds 17, one below ContentDistributor's 18.
                get
                {
                    // Same shared Media GUID; only 17 tells it apart.
                    return new PropertyKey(new Guid("64440492-4c8b-11d1-8b70-080036b11a03"), 17);
                }
            }

            /// <summary>
            /// System.Media.Producer - Value: "64440492-4c8b-11d1-8b70-080036b11a03" 22
            /// </summary>
            public static PropertyKey Producer
            {
                // Producer takes 22 and Writer takes 23, adjacent numbers on the same GUID.
                get
                {
                    // 22 is unused elsewhere on 64440492.
                    return new PropertyKey(new Guid("64440492-4c8b-11d1-8b70-080036b11a03"), 22);
                }
            }

            /// <summary>
            /// System.Media.PromotionUrl - Value: "64440492-4c8b-11d1-8b70-080036b11a03" 33
            /// </summary>
            public static PropertyKey PromotionUrl
            {
                // PromotionUrl holds 33, between AuthorUrl's 32 and UserWebUrl's 34.
                get
                {
                    // Another copy of the 64440492 literal.
                    return new PropertyKey(new Guid("64440492-4c8b-11d1-8b70-080036b11a03"), 33);
                }
            }

            /// <summary>
            /// System.Media.ProtectionType - Value: "64440492-4c8b-11d1-8b70-080036b11a03" 38
            /// </summary>
            public static PropertyKey ProtectionType
            {
                // ProtectionType has number 38, which Media.SubTitle also uses, but SubTitle's
                // GUID is 56a3372e, so the keys differ.
                get
                {
                    // The start of the 38 to 40 run shared with ProviderRating and ProviderStyle.
                    return new PropertyKey(new Guid("64440492-4c8b-11d1-8b70-080036b11a03"), 38);
                }
            }

            /// <summary>
            /// System.Media.ProviderRating - Value: "64440492-4c8b-11d1-8b70-080036b11a03" 39
            /// </summary>
            public static PropertyKey ProviderRating
            {
                // ProviderRating holds 39 on 64440492.
                get
                {
                    // Music.Mood also uses 39, but under 56a3372e.
                    return new PropertyKey(new Guid("64440492-4c8b-11d1-8b70-080036b11a03"), 39);
                }
            }

            /// <summary>
            /// System.Media.ProviderStyle - Value: "64440492-4c8b-11d1-8b70-080036b11a03" 40
            /// </summary>
            public static PropertyKey ProviderStyle
            {
                // ProviderStyle holds 40, followed in number by UserNoAutoInfo at 41 and
                // SeriesName at 42.
                get
                {
                    // Same shared GUID as the other Provider keys.
                    return new PropertyKey(new Guid("64440492-4c8b-11d1-8b70-080036b11a03"), 40);
                }
            }

            /// <summary>
            /// System.Media.Publisher - Value: "64440492-4c8b-11d1-8b70-080036b11a03" 30
            /// </summary>
            public static PropertyKey Publisher
            {
                // Publisher holds 30. The nearby 31 on this GUID belongs to Music.Period.
                get
                {
                    // Rebuilt on each read.
                    return new PropertyKey(new Guid("64440492-4c8b-11d1-8b70-080036b11a03"), 30);
                }
            }

            /// <summary>
            /// System.Media.SeasonNumber - Value: "64440492-4c8b-11d1-8b70-080036b11a03" 101
            /// </summary>
            public static PropertyKey SeasonNumber
            {
                // SeasonNumber takes 101, the highest number on 64440492 in this class.
                get
                {
                    // One above EpisodeNumber's 100 on the same GUID.
                    return new PropertyKey(new Guid("64440492-4c8b-11d1-8b70-080036b11a03"), 101);
                }
            }

            /// <summary>
            /// System.Media.SeriesName - Value: "64440492-4c8b-11d1-8b70-080036b11a03" 42
            /// </summary>
            public static PropertyKey SeriesName
            {
                // SeriesName holds 42 on 64440492.
                get
                {
                    // 42 is unique for this GUID in the file.
                    return new PropertyKey(new Guid("64440492-4c8b-11d1-8b70-080036b11a03"), 42);
                }
            }

            /// <summary>
            /// System.Media.Status - Value: "64440492-4c8b-11d1-8b70-080036b11a03" 7
            /// </summary>
            public static PropertyKey Status
            {
                // Media.Status uses 64440492 with 7, the lowest number in that group. Link.Status
                // builds a different key despite the shared member name.
                get
                {
                    // 7 also appears as Music.TrackNumber's number, under 56a3372e.
                    return new PropertyKey(new Guid("64440492-4c8b-11d1-8b70-080036b11a03"), 7);
                }
            }

            /// <summary>
            /// System.Media.SubTitle - Value: "56a3372e-ce9c-11d2-9f0e-006097c686f6" 38
            /// </summary>
            public static PropertyKey SubTitle
            {
                // SubTitle is one of two Media keys on 56a3372e, the GUID that Music uses for
                // thirteen keys. Its 38 is not used by any of those Music keys.
                get
                {
                    // Listed before SubscriptionContentId because uppercase 'T' sorts before
                    // lowercase 's'.
                    return new PropertyKey(new Guid("56a3372e-ce9c-11d2-9f0e-006097c686f6"), 38);
                }
            }

            /// <summary>
            /// System.Media.SubscriptionContentId - Value: "9aebae7a-9644-487d-a92c-657585ed751a" 100
            /// </summary>
            public static PropertyKey SubscriptionContentId
            {
                // SubscriptionContentId is the only key on 9aebae7a.
                get
                {
                    // Another Media key with number 100, kept distinct by its own GUID.
                    return new PropertyKey(new Guid("9aebae7a-9644-487d-a92c-657585ed751a"), 100);
                }
            }

            /// <summary>
            /// System.Media.ThumbnailLargePath - Value: "64440492-4c8b-11d1-8b70-080036b11a03" 47
            /// </summary>
            public static PropertyKey ThumbnailLargePath
            {
                // The four Thumbnail keys take 47 to 50 on 64440492, in the same order as their
                // names.
                get
                {
                    // ThumbnailLargePath holds 47, the lowest of the four.
                    return new PropertyKey(new Guid("64440492-4c8b-11d1-8b70-080036b11a03"), 47);
                }
            }

            /// <summary>
            /// System.Media.ThumbnailLargeUri - Value: "64440492-4c8b-11d1-8b70-080036b11a03" 48
            /// </summary>
            public static PropertyKey ThumbnailLargeUri
            {
                // ThumbnailLargeUri is listed after ThumbnailLargePath because 'U' sorts after
                // 'P'.
                get
                {
                    // 48, one above ThumbnailLargePath.
                    return new PropertyKey(new Guid("64440492-4c8b-11d1-8b70-080036b11a03"), 48);
                }
            }

            /// <summary>
            /// System.Media.ThumbnailSmallPath - Value: "64440492-4c8b-11d1-8b70-080036b11a03" 49
            /// </summary>
            public static PropertyKey ThumbnailSmallPath
            {
                // ThumbnailSmallPath continues the run with 49.
                get
                {
                    // Same GUID as the other Thumbnail keys.
                    return new PropertyKey(new Guid("64440492-4c8b-11d1-8b70-080036b11a03"), 49);
                }
            }

            /// <summary>
            /// System.Media.ThumbnailSmallUri - Value: "64440492-4c8b-11d1-8b70-080036b11a03" 50
            /// </summary>
            public static PropertyKey ThumbnailSmallUri
            {
                // ThumbnailSmallUri takes 50, the top of the 47 to 50 run.
                get
                {
                    // Rebuilt from the literal on each read.
                    return new PropertyKey(new Guid("64440492-4c8b-11d1-8b70-080036b11a03"), 50);
                }
            }

            /// <summary>
            /// System.Media.UniqueFileIdentifier - Value: "64440492-4c8b-11d1-8b70-080036b11a03" 35
            /// </summary>
            public static PropertyKey UniqueFileIdentifier
            {
                // UniqueFileIdentifier holds 35 on 64440492.
                get
                {
                    // Link.WorkingFolderPath and Music.BeatsPerMinute also use 35, each with a
                    // different GUID.
                    return new PropertyKey(new Guid("64440492-4c8b-11d1-8b70-080036b11a03"), 35);
                }
            }

            /// <summary>
            /// System.Media.UserNoAutoInfo - Value: "64440492-4c8b-11d1-8b70-080036b11a03" 41
            /// </summary>
            public static PropertyKey UserNoAutoInfo
            {
                // UserNoAutoInfo holds 41 on 64440492.
                get
                {
                    // Sits between ProviderStyle's 40 and SeriesName's 42 on the same GUID.
                    return new PropertyKey(new Guid("64440492-4c8b-11d1-8b70-080036b11a03"), 41);
                }
            }

            /// <summary>
            /// System.Media.UserWebUrl - Value: "64440492-4c8b-11d1-8b70-080036b11a03" 34
            /// </summary>
            public static PropertyKey UserWebUrl
            {
                // UserWebUrl holds 34, right after PromotionUrl's 33.
                get
                {
                    // Same shared Media GUID.
                    return new PropertyKey(new Guid("64440492-4c8b-11d1-8b70-080036b11a03"), 34);
                }
            }

            /// <summary>
            /// System.Media.Writer - Value: "64440492-4c8b-11d1-8b70-080036b11a03" 23
            /// </summary>
            public static PropertyKey Writer
            {
                // Writer holds 23, one above Producer's 22.
                get
                {
                    // 23 is also Link.DateVisited's number, under 5cbf2787.
                    return new PropertyKey(new Guid("64440492-4c8b-11d1-8b70-080036b11a03"), 23);
                }
            }

            /// <summary>
            /// System.Media.Year - Value: "56a3372e-ce9c-11d2-9f0e-006097c686f6" 5
            /// </summary>
            public static PropertyKey Year
            {
                // Year is the second Media key on 56a3372e, with number 5, which no Music key on
                // that GUID uses.
                get
                {
                    // The last Media key. Listing by name puts it after Writer even though its
                    // number is far lower.
                    return new PropertyKey(new Guid("56a3372e-ce9c-11d2-9f0e-006097c686f6"), 5);
                }
            }
        }

        /// <summary>
        /// Message holds 27 keys. Twelve share e3e0584c, using 2 to 5, 13 to 17 and 19 to 21; three
        /// share 9c1fcf74 (8, 13 and 17); two share dc8f80bd (100 and 101). The other ten each have
        /// their own GUID, using 100 except for MessageClass (103) and Participants (2). Numbers 13
        /// and 17 occur under both e3e0584c and 9c1fcf74, so FromAddress and Type, and ToName and
        /// Received, differ only by GUID.
        /// </summary>
        public static class Message
        {
            /// <summary>
            /// System.Message.AttachmentContents - Value: "3143bf7c-80a8-4854-8880-e2e40189bdd0" 100
            /// </summary>
            public static PropertyKey AttachmentContents
            {
                // AttachmentContents is the only key on 3143bf7c.
                get
                {
                    // One of several Message keys with number 100, each kept apart by its own
                    // GUID.
                    return new PropertyKey(new Guid("3143bf7c-80a8-4854-8880-e2e40189bdd0"), 100);
                }
            }

            /// <summary>
            /// System.Message.AttachmentNames - Value: "e3e0584c-b788-4a5a-bb20-7f5a44c9acdd" 21
            /// </summary>
            public static PropertyKey AttachmentNames
            {
                // AttachmentNames holds 21 on e3e0584c, the highest number in that group.
                get
                {
                    // DateSent and DateReceived sit just below at 19 and 20 on the same GUID.
                    return new PropertyKey(new Guid("e3e0584c-b788-4a5a-bb20-7f5a44c9acdd"), 21);
                }
            }

            /// <summary>
            /// System.Message.BccAddress - Value: "e3e0584c-b788-4a5a-bb20-7f5a44c9acdd" 2
            /// </summary>
            public static PropertyKey BccAddress
            {
                // Each Address key on e3e0584c is paired with a Name key one number higher: Bcc
                // 2/3, Cc 4/5, From 13/14, To 16/17.
                get
                {
                    // BccAddress takes 2, the lowest e3e0584c number.
                    return new PropertyKey(new Guid("e3e0584c-b788-4a5a-bb20-7f5a44c9acdd"), 2);
                }
            }

            /// <summary>
            /// System.Message.BccName - Value: "e3e0584c-b788-4a5a-bb20-7f5a44c9acdd" 3
            /// </summary>
            public static PropertyKey BccName
            {
                // BccName is one above BccAddress.
                get
                {
                    // Same GUID literal as BccAddress.
                    return new PropertyKey(new Guid("e3e0584c-b788-4a5a-bb20-7f5a44c9acdd"), 3);
                }
            }

            /// <summary>
            /// System.Message.CcAddress - Value: "e3e0584c-b788-4a5a-bb20-7f5a44c9acdd" 4
            /// </summary>
            public static PropertyKey CcAddress
            {
                // CcAddress holds 4, following the Bcc pair.
                get
                {
                    // Shares e3e0584c with the other eleven keys in that group.
                    return new PropertyKey(new Guid("e3e0584c-b788-4a5a-bb20-7f5a44c9acdd"), 4);
                }
            }

            /// <summary>
            /// System.Message.CcName - Value: "e3e0584c-b788-4a5a-bb20-7f5a44c9acdd" 5
            /// </summary>
            public static PropertyKey CcName
            {
                // CcName holds 5, completing the 2 to 5 run.
                get
                {
                    // Rebuilt on each read.
                    return new PropertyKey(new Guid("e3e0584c-b788-4a5a-bb20-7f5a44c9acdd"), 5);
                }
            }

            /// <summary>
            /// System.Message.ConversationID - Value: "dc8f80bd-af1e-4289-85b6-3dfc1b493992" 100
            /// </summary>
            public static PropertyKey ConversationID
            {
                // ConversationID and ConversationIndex share dc8f80bd, with 100 and 101.
                get
                {
                    // The same number, 100, under another GUID gives a different key, so only the
                    // pair matters.
                    return new PropertyKey(new Guid("dc8f80bd-af1e-4289-85b6-3dfc1b493992"), 100);
                }
            }

            /// <summary>
            /// System.Message.ConversationIndex - Value: "dc8f80bd-af1e-4289-85b6-3dfc1b493992" 101
            /// </summary>
            public static PropertyKey ConversationIndex
            {
                // ConversationIndex is one number above ConversationID on the same GUID.
                get
                {
                    // dc8f80bd appears only in these two getters.
                    return new PropertyKey(new Guid("dc8f80bd-af1e-4289-85b6-3dfc1b493992"), 101);
                }
            }

            /// <summary>
            /// System.Message.DateReceived - Value: "e3e0584c-b788-4a5a-bb20-7f5a44c9acdd" 20
            /// </summary>
            public static PropertyKey DateReceived
            {
                // DateReceived holds 20, one above DateSent even though it is listed first.
                get
                {
                    // Listed before DateSent because 'R' sorts before 'S'.
                    return new PropertyKey(new Guid("e3e0584c-b788-4a5a-bb20-7f5a44c9acdd"), 20);
                }
            }

            /// <summary>
            /// System.Message.DateSent - Value: "e3e0584c-b788-4a5a-bb20-7f5a44c9acdd" 19
            /// </summary>
            public static PropertyKey DateSent
            {
                // DateSent holds 19 on e3e0584c.
                get
                {
                    // 19 is not used by any other e3e0584c key.
                    return new PropertyKey(new Guid("e3e0584c-b788-4a5a-bb20-7f5a44c9acdd"), 19);
                }
            }

            /// <summary>
            /// System.Message.Flags - Value: "a82d9ee7-ca67-4312-965e-226bcea85023" 100
            /// </summary>
            public static PropertyKey Flags
            {
                // Flags is the only key on a82d9ee7, with number 100.
                get
                {
                    // Constructed fresh on every read.
                    return new PropertyKey(new Guid("a82d9ee7-ca67-4312-965e-226bcea85023"), 100);
                }
            }

            /// <summary>
            /// System.Message.FromAddress - Value: "e3e0584c-b788-4a5a-bb20-7f5a44c9acdd" 13
            /// </summary>
            public static PropertyKey FromAddress
            {
                // FromAddress holds 13 on e3e0584c, while Message.Type holds 13 on 9c1fcf74, so
                // the two keys share a number but not a GUID.
                get
                {
                    // The From pair uses 13 and 14, with the Address key first.
                    return new PropertyKey(new Guid("e3e0584c-b788-4a5a-bb20-7f5a44c9acdd"), 13);
                }
            }

            /// <summary>
            /// System.Message.FromName - Value: "e3e0584c-b788-4a5a-bb20-7f5a44c9acdd" 14
            /// </summary>
            public static PropertyKey FromName
            {
                // FromName holds 14, one above FromAddress.
                get
                {
                    // Same e3e0584c literal.
                    return new PropertyKey(new Guid("e3e0584c-b788-4a5a-bb20-7f5a44c9acdd"), 14);
                }
            }

            /// <summary>
            /// System.Message.HasAttachments - Value: "9c1fcf74-2d97-41ba-b4ae-cb2e3661a6e4" 8
            /// </summary>
            public static PropertyKey HasAttachments
            {
                // HasAttachments holds 8 on 9c1fcf74, the lowest of that group's three numbers.
                get
                {
                    // Received (17) and Type (13) share this GUID.
                    return new PropertyKey(new Guid("9c1fcf74-2d97-41ba-b4ae-cb2e3661a6e4"), 8);
                }
            }

            /// <summary>
            /// System.Message.IsFwdOrReply - Value: "9a9bc088-4f6d-469e-9919-e705412040f9" 100
            /// </summary>
            public static PropertyKey IsFwdOrReply
            {
                // IsFwdOrReply is the only key on 9a9bc088.
                get
                {
                    // Uses 100 like many other single-GUID keys.
                    return new PropertyKey(new Guid("9a9bc088-4f6d-469e-9919-e705412040f9"), 100);
                }
            }

            /// <summary>
            /// System.Message.MessageClass - Value: "cd9ed458-08ce-418f-a70e-f912c7bb9c5c" 103
            /// </summary>
            public static PropertyKey MessageClass
            {
                // MessageClass is the only Message key on its own GUID that does not use 100; it
                // uses 103.
                get
                {
                    // cd9ed458 appears nowhere else in the file.
                    return new PropertyKey(new Guid("cd9ed458-08ce-418f-a70e-f912c7bb9c5c"), 103);
                }
            }

            /// <summary>
            /// System.Message.Participants - Value: "1a9ba605-8e7c-4d11-ad7d-a50ada18ba1b" 2
            /// </summary>
            public static PropertyKey Participants
            {
                // Participants uses 2 on its own GUID, 1a9ba605, unlike most single-GUID keys in
                // this class, which use 100.
                get
                {
                    // Its number matches BccAddress's 2, but under a different GUID.
                    return new PropertyKey(new Guid("1a9ba605-8e7c-4d11-ad7d-a50ada18ba1b"), 2);
                }
            }

            /// <summary>
            /// System.Message.ProofInProgress - Value: "9098f33c-9a7d-48a8-8de5-2e1227a64e91" 100
            /// </summary>
            public static PropertyKey ProofInProgress
            {
                // ProofInProgress is the only key on 9098f33c.
                get
                {
                    // Rebuilt on every read.
                    return new PropertyKey(new Guid("9098f33c-9a7d-48a8-8de5-2e1227a64e91"), 100);
                }
            }

            /// <summary>
            /// System.Message.Received - Value: "9c1fcf74-2d97-41ba-b4ae-cb2e3661a6e4" 17
            /// </summary>
            public static PropertyKey Received
            {
                // Received holds 17 on 9c1fcf74, while ToName holds 17 on e3e0584c, so the GUID
                // alone tells them apart.
                get
                {
                    // Shares 9c1fcf74 with HasAttachments and Type.
                    return new PropertyKey(new Guid("9c1fcf74-2d97-41ba-b4ae-cb2e3661a6e4"), 17);
                }
            }

            /// <summary>
            /// System.Message.SenderAddress - Value: "0be1c8e7-1981-4676-ae14-fdd78f05a6e7" 100
            /// </summary>
            public static PropertyKey SenderAddress
            {
                // SenderAddress and SenderName each use their own GUID with 100, unlike the
                // Address/Name pairs on e3e0584c, whose numbers differ by one.
                get
                {
                    // 0be1c8e7 appears only here.
                    return new PropertyKey(new Guid("0be1c8e7-1981-4676-ae14-fdd78f05a6e7"), 100);
                }
            }

            /// <summary>
            /// System.Message.SenderName - Value: "0da41cfa-d224-4a18-ae2f-596158db4b3a" 100
            /// </summary>
            public static PropertyKey SenderName
            {
                // SenderName uses 0da41cfa, which is different from SenderAddress's GUID.
                get
                {
                    // Same number as SenderAddress, separated only by GUID.
                    return new PropertyKey(new Guid("0da41cfa-d224-4a18-ae2f-596158db4b3a"), 100);
                }
            }

            /// <summary>
            /// System.Message.Store - Value: "e3e0584c-b788-4a5a-bb20-7f5a44c9acdd" 15
            /// </summary>
            public static PropertyKey Store
            {
                // Store holds 15 on e3e0584c, between the From pair (13, 14) and the To pair (16,
                // 17).
                get
                {
                    // 15 appears once on this GUID.
                    return new PropertyKey(new Guid("e3e0584c-b788-4a5a-bb20-7f5a44c9acdd"), 15);
                }
            }

            /// <summary>
            /// System.Message.ToAddress - Value: "e3e0584c-b788-4a5a-bb20-7f5a44c9acdd" 16
            /// </summary>
            public static PropertyKey ToAddress
            {
                // ToAddress holds 16, paired with ToName at 17.
                get
                {
                    // Same e3e0584c literal as the other address keys.
                    return new PropertyKey(new Guid("e3e0584c-b788-4a5a-bb20-7f5a44c9acdd"), 16);
                }
            }

            /// <summary>
            /// System.Message.ToDoFlags - Value: "1f856a9f-6900-4aba-9505-2d5f1b4d66cb" 100
            /// </summary>
            public static PropertyKey ToDoFlags
            {
                get
                {
                    return new PropertyKey(new Guid("1f856a9f-6900-4aba-9505-2d5f1b4d66cb"), 100);
                }
            }

            /// <summary>
            /// System.Message.ToDoTitle - Value: "bccc8a3c-8cef-42e5-9b1c-c69079398bc7" 100
            /// </summary>
            public static PropertyKey ToDoTitle
            {
                get
                {
                    return new PropertyKey(new Guid("bccc8a3c-8cef-42e5-9b1c-c69079398bc7"), 100);
                }
            }

            /// <summary>
            /// System.Message.ToName - Value: "e3e0584c-b788-4a5a-bb20-7f5a44c9acdd" 17
            /// </summary>
            public static PropertyKey ToName
            {
                get
                {
                    // The highest number of the four e3e0584c Address/Name pairs.
                    return new PropertyKey(new Guid("e3e0584c-b788-4a5a-bb20-7f5a44c9acdd"), 17);
                }
            }

            /// <summary>
            /// System.Message.Type - Value: "9c1fcf74-2d97-41ba-b4ae-cb2e3661a6e4" 13
            /// </summary>
            public static PropertyKey Type
            {
                // Inside Message, the simple name Type refers to this property, not to the
                // framework's Type class; code in this class that needs the latter must qualify
                // it, and it cannot write System.Type because System binds to the outer class.
                get
                {
                    // Type holds 13 on 9c1fcf74, the same number as FromAddress on another GUID.
                    return new PropertyKey(new Guid("9c1fcf74-2d97-41ba-b4ae-cb2e3661a6e4"), 13);
                }
            }
        }

        /// <summary>
        /// Music holds 23 keys. Thirteen use the 56a3372e GUID, and their numbers never collide
        /// with the two Media keys on that GUID (SubTitle 38, Year 5). Composer and Period use the
        /// 64440492 GUID shared with Media, at 19 and 31, numbers that Media does not use on it.
        /// The other eight each have their own GUID: four sort-override keys use 101, 102, 103 and
        /// 105, DiscNumber uses 104, and DisplayArtist, IsCompilation and SynchronizedLyrics use
        /// 100.
        /// </summary>
        public static class Music
        {
            /// <summary>
            /// System.Music.AlbumArtist - Value: "56a3372e-ce9c-11d2-9f0e-006097c686f6" 13
            /// </summary>
            public static PropertyKey AlbumArtist
            {
                // AlbumArtist holds 13 on 56a3372e.
                get
                {
                    // 13 also occurs under 64440492 and e3e0584c, so the GUID is what separates
                    // this key from Media.ClassPrimaryID and Message.FromAddress.
                    return new PropertyKey(new Guid("56a3372e-ce9c-11d2-9f0e-006097c686f6"), 13);
                }
            }

            /// <summary>
            /// System.Music.AlbumArtistSortOverride - Value: "f1fdb4af-f78c-466c-bb05-56e92db0b8ec" 103
            /// </summary>
            public static PropertyKey AlbumArtistSortOverride
            {
                // AlbumArtistSortOverride uses its own GUID, f1fdb4af, with 103. The sort-override
                // keys do not share a GUID with the key whose name they extend.
                get
                {
                    // 103 is also Message.MessageClass's number, under a different GUID.
                    return new PropertyKey(new Guid("f1fdb4af-f78c-466c-bb05-56e92db0b8ec"), 103);
                }
            }

            /// <summary>
            /// System.Music.AlbumID - Value: "56a3372e-ce9c-11d2-9f0e-006097c686f6" 100
            /// </summary>
            public static PropertyKey AlbumID
            {
                // AlbumID is the only 56a3372e key with number 100.
                get
                {
                    // Listed between AlbumArtistSortOverride and AlbumTitle because 'I' sorts
                    // between 'A' and 'T'.
                    return new PropertyKey(new Guid("56a3372e-ce9c-11d2-9f0e-006097c686f6"), 100);
                }
            }

            /// <summary>
            /// System.Music.AlbumTitle - Value: "56a3372e-ce9c-11d2-9f0e-006097c686f6" 4
            /// </summary>
            public static PropertyKey AlbumTitle
            {
                // AlbumTitle holds 4 on 56a3372e.
                get
                {
                    // The low numbers on this GUID are 2 (Artist), 4 (AlbumTitle), 5 (Media.Year)
                    // and 7 (TrackNumber).
                    return new PropertyKey(new Guid("56a3372e-ce9c-11d2-9f0e-006097c686f6"), 4);
                }
            }

            /// <summary>
            /// System.Music.AlbumTitleSortOverride - Value: "13eb7ffc-ec89-4346-b19d-ccc6f1784223" 101
            /// </summary>
            public static PropertyKey AlbumTitleSortOverride
            {
                // AlbumTitleSortOverride uses 13eb7ffc with 101.
                get
                {
                    // One of the four sort-override numbers, 101, 102, 103 and 105, each on a
                    // different GUID.
                    return new PropertyKey(new Guid("13eb7ffc-ec89-4346-b19d-ccc6f1784223"), 101);
                }
            }

            /// <summary>
            /// System.Music.Artist - Value: "56a3372e-ce9c-11d2-9f0e-006097c686f6" 2
            /// </summary>
            public static PropertyKey Artist
            {
                // Artist takes 2, the lowest number on 56a3372e.
                get
                {
                    // Built fresh per read, like every getter here.
                    return new PropertyKey(new Guid("56a3372e-ce9c-11d2-9f0e-006097c686f6"), 2);
                }
            }

            /// <summary>
            /// System.Music.ArtistSortOverride - Value: "deeb2db5-0696-4ce0-94fe-a01f77a45fb5" 102
            /// </summary>
            public static PropertyKey ArtistSortOverride
            {
                // ArtistSortOverride uses deeb2db5 with 102.
                get
                {
                    // Unrelated in GUID to Artist, so the pair for one cannot be computed from the
                    // other.
                    return new PropertyKey(new Guid("deeb2db5-0696-4ce0-94fe-a01f77a45fb5"), 102);
                }
            }

            /// <summary>
            /// System.Music.BeatsPerMinute - Value: "56a3372e-ce9c-11d2-9f0e-006097c686f6" 35
            /// </summary>
            public static PropertyKey BeatsPerMinute
            {
                // BeatsPerMinute holds 35 on 56a3372e, in the 33 to 39 run also used by Conductor,
                // ContentGroupDescription, InitialKey, PartOfSet, Mood and Media.SubTitle.
                get
                {
                    // 35 is used once on this GUID.
                    return new PropertyKey(new Guid("56a3372e-ce9c-11d2-9f0e-006097c686f6"), 35);
                }
            }

            /// <summary>
            /// System.Music.Composer - Value: "64440492-4c8b-11d1-8b70-080036b11a03" 19
            /// </summary>
            public static PropertyKey Composer
            {
                // Composer is the Music key on the 64440492 GUID that Media uses mostly.
                get
                {
                    // 19 is free on 64440492 in Media, so this pair does not collide with any
                    // Media key.
                    return new PropertyKey(new Guid("64440492-4c8b-11d1-8b70-080036b11a03"), 19);
                }
            }

            /// <summary>
            /// System.Music.ComposerSortOverride - Value: "00bc20a3-bd48-4085-872c-a88d77f5097e" 105
            /// </summary>
            public static PropertyKey ComposerSortOverride
            {
                // ComposerSortOverride uses 00bc20a3 with 105, the highest sort-override number.
                get
                {
                    // 104 in between belongs to DiscNumber on yet another GUID.
                    return new PropertyKey(new Guid("00bc20a3-bd48-4085-872c-a88d77f5097e"), 105);
                }
            }

            /// <summary>
            /// System.Music.Conductor - Value: "56a3372e-ce9c-11d2-9f0e-006097c686f6" 36
            /// </summary>
            public static PropertyKey Conductor
            {
                // Conductor holds 36 on 56a3372e.
                get
                {
                    // The same number also appears under 5cbf2787 and 64440492 in other classes.
                    return new PropertyKey(new Guid("56a3372e-ce9c-11d2-9f0e-006097c686f6"), 36);
                }
            }

            /// <summary>
            /// System.Music.ContentGroupDescription - Value: "56a3372e-ce9c-11d2-9f0e-006097c686f6" 33
            /// </summary>
            public static PropertyKey ContentGroupDescription
            {
                // ContentGroupDescription holds 33, the lowest of the thirties on 56a3372e.
                get
                {
                    // Same 56a3372e literal shared by thirteen Music getters and two Media
                    // getters.
                    return new PropertyKey(new Guid("56a3372e-ce9c-11d2-9f0e-006097c686f6"), 33);
                }
            }

            /// <summary>
            /// System.Music.DiscNumber - Value: "6afe7437-9bcd-49c7-80fe-4a5c65fa5874" 104
            /// </summary>
            public static PropertyKey DiscNumber
            {
                // DiscNumber uses its own GUID, 6afe7437, with 104.
                get
                {
                    // Rebuilt from the literal on every read.
                    return new PropertyKey(new Guid("6afe7437-9bcd-49c7-80fe-4a5c65fa5874"), 104);
                }
            }

            /// <summary>
            /// System.Music.DisplayArtist - Value: "fd122953-fa93-4ef7-92c3-04c946b2f7c8" 100
            /// </summary>
            public static PropertyKey DisplayArtist
            {
                // DisplayArtist uses fd122953 with 100, separate from Artist and AlbumArtist.
                get
                {
                    // Shares only the number 100 with many other keys.
                    return new PropertyKey(new Guid("fd122953-fa93-4ef7-92c3-04c946b2f7c8"), 100);
                }
            }

            /// <summary>
            /// System.Music.Genre - Value: "56a3372e-ce9c-11d2-9f0e-006097c686f6" 11
            /// </summary>
            public static PropertyKey Genre
            {
                // Genre holds 11 on 56a3372e.
                get
                {
                    // Lyrics follows at 12 and AlbumArtist at 13 on the same GUID.
                    return new PropertyKey(new Guid("56a3372e-ce9c-11d2-9f0e-006097c686f6"), 11);
                }
            }

            /// <summary>
            /// System.Music.InitialKey - Value: "56a3372e-ce9c-11d2-9f0e-006097c686f6" 34
            /// </summary>
            public static PropertyKey InitialKey
            {
                // InitialKey holds 34, between ContentGroupDescription's 33 and BeatsPerMinute's
                // 35.
                get
                {
                    // Same 56a3372e GUID.
                    return new PropertyKey(new Guid("56a3372e-ce9c-11d2-9f0e-006097c686f6"), 34);
                }
            }

            /// <summary>
            /// System.Music.IsCompilation - Value: "c449d5cb-9ea4-4809-82e8-af9d59ded6d1" 100
            /// </summary>
            public static PropertyKey IsCompilation
            {
                // IsCompilation uses c449d5cb with 100.
                get
                {
                    // c449d5cb appears only here.
                    return new PropertyKey(new Guid("c449d5cb-9ea4-4809-82e8-af9d59ded6d1"), 100);
                }
            }

            /// <summary>
            /// System.Music.Lyrics - Value: "56a3372e-ce9c-11d2-9f0e-006097c686f6" 12
            /// </summary>
            public static PropertyKey Lyrics
            {
                // Lyrics holds 12 on 56a3372e.
                get
                {
                    // SynchronizedLyrics, listed later, uses a different GUID and number, so the
                    // two keys are independent.
                    return new PropertyKey(new Guid("56a3372e-ce9c-11d2-9f0e-006097c686f6"), 12);
                }
            }

            /// <summary>
            /// System.Music.Mood - Value: "56a3372e-ce9c-11d2-9f0e-006097c686f6" 39
            /// </summary>
            public static PropertyKey Mood
            {
                // Mood holds 39, the highest of the thirties on 56a3372e.
                get
                {
                    // Media.ProviderRating also uses 39, but under 64440492.
                    return new PropertyKey(new Guid("56a3372e-ce9c-11d2-9f0e-006097c686f6"), 39);
                }
            }

            /// <summary>
            /// System.Music.PartOfSet - Value: "56a3372e-ce9c-11d2-9f0e-006097c686f6" 37
            /// </summary>
            public static PropertyKey PartOfSet
            {
                // PartOfSet holds 37 on 56a3372e.
                get
                {
                    // One below Media.SubTitle's 38 on the same GUID.
                    return new PropertyKey(new Guid("56a3372e-ce9c-11d2-9f0e-006097c686f6"), 37);
                }
            }

            /// <summary>
            /// System.Music.Period - Value: "64440492-4c8b-11d1-8b70-080036b11a03" 31
            /// </summary>
            public static PropertyKey Period
            {
                // Period is the second Music key on 64440492, at 31.
                get
                {
                    // Media.Publisher uses 30 on this GUID, so 31 does not clash.
                    return new PropertyKey(new Guid("64440492-4c8b-11d1-8b70-080036b11a03"), 31);
                }
            }

            /// <summary>
            /// System.Music.SynchronizedLyrics - Value: "6b223b6a-162e-4aa9-b39f-05d678fc6d77" 100
            /// </summary>
            public static PropertyKey SynchronizedLyrics
            {
                // SynchronizedLyrics uses 6b223b6a with 100.
                get
                {
                    // Constructed fresh on each read.
                    return new PropertyKey(new Guid("6b223b6a-162e-4aa9-b39f-05d678fc6d77"), 100);
                }
            }

            /// <summary>
            /// System.Music.TrackNumber - Value: "56a3372e-ce9c-11d2-9f0e-006097c686f6" 7
            /// </summary>
            public static PropertyKey TrackNumber
            {
                // TrackNumber holds 7 on 56a3372e.
                get
                {
                    // Media.Status also uses 7, but on 64440492.
                    return new PropertyKey(new Guid("56a3372e-ce9c-11d2-9f0e-006097c686f6"), 7);
                }
            }
        }

        /// <summary>
        /// Note holds two keys, Color and ColorText, each on its own GUID with number 100. They
        /// share nothing but that number, so neither key can be derived from the other.
        /// </summary>
        public static class Note
        {
            /// <summary>
            /// System.Note.Color - Value: "4776cafa-bce4-4cb1-a23e-265e76d8eb11" 100
            /// </summary>
            public static PropertyKey Color
            {
                // Color uses 4776cafa.
                get
                {
                    // Rebuilt from its literal on every read.
                    return new PropertyKey(new Guid("4776cafa-bce4-4cb1-a23e-265e76d8eb11"), 100);
                }
            }

            /// <summary>
            /// System.Note.ColorText - Value: "46b4e8de-cdb2-440d-885c-1658eb65b914" 100
            /// </summary>
            public static PropertyKey ColorText
            {
                // ColorText is listed after Color because the shorter name is a prefix of the
                // longer one.
                get
                {
                    // 46b4e8de appears only in this getter.
                    return new PropertyKey(new Guid("46b4e8de-cdb2-440d-885c-1658eb65b914"), 100);
                }
            }
        }

        /// <summary>
        /// OfflineFiles holds 15 keys on a single GUID, 25a73d40, using every number from 1 to 15
        /// exactly once. Encrypted carries 15 yet is listed third, because the listing follows
        /// names.
        /// </summary>
        public static class OfflineFiles
        {
            /// <summary>
            /// System.OfflineFiles.CreatedOffline - Value: "25a73d40-cbba-46f7-980d-b346cc767a4c" 1
            /// </summary>
            public static PropertyKey CreatedOffline
            {
                // CreatedOffline holds 1, the lowest number in the file.
                get
                {
                    // All fifteen OfflineFiles getters repeat this GUID literal.
                    return new PropertyKey(new Guid("25a73d40-cbba-46f7-980d-b346cc767a4c"), 1);
                }
            }

            /// <summary>
            /// System.OfflineFiles.DeletedOffline - Value: "25a73d40-cbba-46f7-980d-b346cc767a4c" 2
            /// </summary>
            public static PropertyKey DeletedOffline
            {
                // DeletedOffline holds 2.
                get
                {
                    // Only the integer separates it from the other fourteen OfflineFiles keys.
                    return new PropertyKey(new Guid("25a73d40-cbba-46f7-980d-b346cc767a4c"), 2);
                }
            }

            /// <summary>
            /// System.OfflineFiles.Encrypted - Value: "25a73d40-cbba-46f7-980d-b346cc767a4c" 15
            /// </summary>
            public static PropertyKey Encrypted
            {
                // Encrypted holds 15, the top of the 1 to 15 range, though it is listed third.
                get
                {
                    // A new OfflineFiles key on this GUID would need a number outside 1 to 15.
                    return new PropertyKey(new Guid("25a73d40-cbba-46f7-980d-b346cc767a4c"), 15);
                }
            }

            /// <summary>
            /// System.OfflineFiles.Modified - Value: "25a73d40-cbba-46f7-980d-b346cc767a4c" 3
            /// </summary>
            public static PropertyKey Modified
            {
                // Modified holds 3. The three longer Modified names follow at 4, 5 and 6.
                get
                {
                    // Same 25a73d40 literal.
                    return new PropertyKey(new Guid("25a73d40-cbba-46f7-980d-b346cc767a4c"), 3);
                }
            }

            /// <summary>
            /// System.OfflineFiles.ModifiedAttributes - Value: "25a73d40-cbba-46f7-980d-b346cc767a4c" 4
            /// </summary>
            public static PropertyKey ModifiedAttributes
            {
                // ModifiedAttributes holds 4.
                get
                {
                    // Rebuilt on every read.
                    return new PropertyKey(new Guid("25a73d40-cbba-46f7-980d-b346cc767a4c"), 4);
                }
            }

            /// <summary>
            /// System.OfflineFiles.ModifiedData - Value: "25a73d40-cbba-46f7-980d-b346cc767a4c" 5
            /// </summary>
            public static PropertyKey ModifiedData
            {
                // ModifiedData holds 5.
                get
                {
                    // Between ModifiedAttributes at 4 and ModifiedTime at 6.
                    return new PropertyKey(new Guid("25a73d40-cbba-46f7-980d-b346cc767a4c"), 5);
                }
            }

            /// <summary>
            /// System.OfflineFiles.ModifiedTime - Value: "25a73d40-cbba-46f7-980d-b346cc767a4c" 6
            /// </summary>
            public static PropertyKey ModifiedTime
            {
                // ModifiedTime holds 6, the last of the Modified run.
                get
                {
                    // Same GUID as all OfflineFiles keys.
                    return new PropertyKey(new Guid("25a73d40-cbba-46f7-980d-b346cc767a4c"), 6);
                }
            }

            /// <summary>
            /// System.OfflineFiles.Pinned - Value: "25a73d40-cbba-46f7-980d-b346cc767a4c" 7
            /// </summary>
            public static PropertyKey Pinned
            {
                // Pinned holds 7. The four longer Pinned names follow at 8 to 11 in name order.
                get
                {
                    // Only the integer separates this key from its siblings.
                    return new PropertyKey(new Guid("25a73d40-cbba-46f7-980d-b346cc767a4c"), 7);
                }
            }

            /// <summary>
            /// System.OfflineFiles.PinnedForComputer - Value: "25a73d40-cbba-46f7-980d-b346cc767a4c" 8
            /// </summary>
            public static PropertyKey PinnedForComputer
            {
                // PinnedForComputer holds 8.
                get
                {
                    // Rebuilt from the literal on each read.
                    return new PropertyKey(new Guid("25a73d40-cbba-46f7-980d-b346cc767a4c"), 8);
                }
            }

            /// <summary>
            /// System.OfflineFiles.PinnedForFolderRedirection - Value: "25a73d40-cbba-46f7-980d-b346cc767a4c" 9
            /// </summary>
            public static PropertyKey PinnedForFolderRedirection
            {
                // PinnedForFolderRedirection holds 9.
                get
                {
                    // Listed after PinnedForComputer because 'F' sorts after 'C'.
                    return new PropertyKey(new Guid("25a73d40-cbba-46f7-980d-b346cc767a4c"), 9);
                }
            }

            /// <summary>
            /// System.OfflineFiles.PinnedForUser - Value: "25a73d40-cbba-46f7-980d-b346cc767a4c" 10
            /// </summary>
            public static PropertyKey PinnedForUser
            {
                // PinnedForUser holds 10.
                get
                {
                    // Same 25a73d40 GUID.
                    return new PropertyKey(new Guid("25a73d40-cbba-46f7-980d-b346cc767a4c"), 10);
                }
            }

            /// <summary>
            /// System.OfflineFiles.PinnedForUserByPolicy - Value: "25a73d40-cbba-46f7-980d-b346cc767a4c" 11
            /// </summary>
            public static PropertyKey PinnedForUserByPolicy
            {
                // PinnedForUserByPolicy holds 11. It follows PinnedForUser because the shorter
                // name is a prefix of the longer one.
                get
                {
                    // Completes the Pinned run from 7 to 11.
                    return new PropertyKey(new Guid("25a73d40-cbba-46f7-980d-b346cc767a4c"), 11);
                }
            }

            /// <summary>
            /// System.OfflineFiles.Sparse - Value: "25a73d40-cbba-46f7-980d-b346cc767a4c" 12
            /// </summary>
            public static PropertyKey Sparse
            {
                // Sparse holds 12.
                get
                {
                    // Same GUID as the other OfflineFiles keys.
                    return new PropertyKey(new Guid("25a73d40-cbba-46f7-980d-b346cc767a4c"), 12);
                }
            }

            /// <summary>
            /// System.OfflineFiles.Suspended - Value: "25a73d40-cbba-46f7-980d-b346cc767a4c" 13
            /// </summary>
            public static PropertyKey Suspended
            {
                // Suspended holds 13 and SuspendedRoot holds 14.
                get
                {
                    // One below SuspendedRoot on the same GUID.
                    return new PropertyKey(new Guid("25a73d40-cbba-46f7-980d-b346cc767a4c"), 13);
                }
            }

            /// <summary>
            /// System.OfflineFiles.SuspendedRoot - Value: "25a73d40-cbba-46f7-980d-b346cc767a4c" 14
            /// </summary>
            public static PropertyKey SuspendedRoot
            {
                // SuspendedRoot holds 14, leaving 15 to Encrypted.
                get
                {
                    // The last OfflineFiles key by name.
                    return new PropertyKey(new Guid("25a73d40-cbba-46f7-980d-b346cc767a4c"), 14);
                }
            }
        }

        /// <summary>
        /// PROFILE holds two keys on the 705d8364 GUID: Path at 500 and GUID at 501. Its
        /// all-uppercase name sorts before Photo because 'R' precedes 'h'. The member named GUID
        /// does not clash with the Guid type used in its body, because C# names are case-sensitive.
        /// </summary>
        public static class PROFILE
        {
            /// <summary>
            /// System.PROFILE.GUID - Value: "705d8364-7547-468c-8c88-84860bcbed4c" 501
            /// </summary>
            public static PropertyKey GUID
            {
                // GUID is listed first by name, although its 501 is higher than Path's 500.
                get
                {
                    // Here Guid still refers to the framework type, not to this property, because
                    // the two names differ in case.
                    return new PropertyKey(new Guid("705d8364-7547-468c-8c88-84860bcbed4c"), 501);
                }
            }

            /// <summary>
            /// System.PROFILE.Path - Value: "705d8364-7547-468c-8c88-84860bcbed4c" 500
            /// </summary>
            public static PropertyKey Path
            {
                // Path holds 500, the other number on 705d8364.
                get
                {
                    // Rebuilt from the literal on every read.
                    return new PropertyKey(new Guid("705d8364-7547-468c-8c88-84860bcbed4c"), 500);
                }
            }
        }

        public static partial class Photo
        {
            /// <summary>
            /// System.Photo.Aperture - Value: "14b81da1-0135-4d31-96d9-6cbfc9671a99" 37378
            /// </summary>
            public static PropertyKey Aperture
            {
                // Photo holds 46 keys. Thirteen share the 14b81da1 GUID with numbers from 271 to
                // 41483. Each of the other 33 has a GUID of its own with number 100, so only the
                // GUID separates them. Base keys such as Aperture and their Numerator and
                // Denominator keys are independent pairs, and no key is computed from another.
                get
                {
                    // Aperture is one of the 14b81da1 keys; ExposureBias holds 37380, just above
                    // this 37378.
                    return new PropertyKey(new Guid("14b81da1-0135-4d31-96d9-6cbfc9671a99"), 37378);
                }
            }

            /// <summary>
            /// System.Photo.ApertureDenominator - Value: "e1a9a38b-6685-46bd-875e-570dc7ad7320" 100
            /// </summary>
            public static PropertyKey ApertureDenominator
            {
                // ApertureDenominator uses its own GUID, e1a9a38b, with 100.
                get
                {
                    // It shares no GUID with Aperture, so the two keys cannot be matched by GUID.
                    return new PropertyKey(new Guid("e1a9a38b-6685-46bd-875e-570dc7ad7320"), 100);
                }
            }

            /// <summary>
            /// System.Photo.ApertureNumerator - Value: "0337ecec-39fb-4581-a0bd-4c4cc51e9914" 100
            /// </summary>
            public static PropertyKey ApertureNumerator
            {
                // ApertureNumerator uses 0337ecec with 100. It is listed after the Denominator
                // because 'D' sorts before 'N'.
                get
                {
                    // Rebuilt from the literal on every read.
                    return new PropertyKey(new Guid("0337ecec-39fb-4581-a0bd-4c4cc51e9914"), 100);
                }
            }

            /// <summary>
            /// System.Photo.Brightness - Value: "1a701bf6-478c-4361-83ab-3701bb053c58" 100
            /// </summary>
            public static PropertyKey Brightness
            {
                // Brightness, unlike Aperture, uses its own GUID with 100 instead of the shared
                // 14b81da1 GUID.
                get
                {
                    // 1a701bf6 appears only here.
                    return new PropertyKey(new Guid("1a701bf6-478c-4361-83ab-3701bb053c58"), 100);
                }
            }

            /// <summary>
            /// System.Photo.BrightnessDenominator - Value: "6ebe6946-2321-440a-90f0-c043efd32476" 100
            /// </summary>
            public static PropertyKey BrightnessDenominator
            {
                // BrightnessDenominator uses 6ebe6946 with 100.
                get
                {
                    // Separate from Brightness and BrightnessNumerator by GUID alone.
                    return new PropertyKey(new Guid("6ebe6946-2321-440a-90f0-c043efd32476"), 100);
                }
            }

            /// <summary>
            /// System.Photo.BrightnessNumerator - Value: "9e7d118f-b314-45a0-8cfb-d654b917c9e9" 100
            /// </summary>
            public static PropertyKey BrightnessNumerator
            {
                // BrightnessNumerator uses 9e7d118f with 100.
                get
                {
                    // Its number matches every other single-GUID Photo key.
                    return new PropertyKey(new Guid("9e7d118f-b314-45a0-8cfb-d654b917c9e9"), 100);
                }
            }

            /// <summary>
            /// System.Photo.CameraManufacturer - Value: "14b81da1-0135-4d31-96d9-6cbfc9671a99" 271
            /// </summary>
            public static PropertyKey CameraManufacturer
            {
                // CameraManufacturer, CameraModel and CameraSerialNumber hold 271, 272 and 273 on
                // 14b81da1, the lowest numbers in that group.
                get
                {
                    // Same 14b81da1 literal as the twelve other shared-GUID Photo keys.
                    return new PropertyKey(new Guid("14b81da1-0135-4d31-96d9-6cbfc9671a99"), 271);
                }
            }

            /// <summary>
            /// System.Photo.CameraModel - Value: "14b81da1-0135-4d31-96d9-6cbfc9671a99" 272
            /// </summary>
            public static PropertyKey CameraModel
            {
                // CameraModel holds 272, between Manufacturer and SerialNumber.
                get
                {
                    // Only the integer separates it from the other 14b81da1 keys.
                    return new PropertyKey(new Guid("14b81da1-0135-4d31-96d9-6cbfc9671a99"), 272);
                }
            }

            /// <summary>
            /// System.Photo.CameraSerialNumber - Value: "14b81da1-0135-4d31-96d9-6cbfc9671a99" 273
            /// </summary>
            public static PropertyKey CameraSerialNumber
            {
                // CameraSerialNumber holds 273, completing the consecutive trio.
                get
                {
                    // Rebuilt on each read.
                    return new PropertyKey(new Guid("14b81da1-0135-4d31-96d9-6cbfc9671a99"), 273);
                }
            }

            /// <summary>
            /// System.Photo.Contrast - Value: "2a785ba9-8d23-4ded-82e6-60a350c86a10" 100
            /// </summary>
            public static PropertyKey Contrast
            {
                // Contrast uses 2a785ba9 with 100.
                get
                {
                    // Not tied to ContrastText's GUID.
                    return new PropertyKey(new Guid("2a785ba9-8d23-4ded-82e6-60a350c86a10"), 100);
                }
            }

            /// <summary>
            /// System.Photo.ContrastText - Value: "59dde9f2-5253-40ea-9a8b-479e96c6249a" 100
            /// </summary>
            public static PropertyKey ContrastText
            {
                // ContrastText uses 59dde9f2 with 100 and is listed after Contrast because the
                // shorter name is its prefix.
                get
                {
                    // Independent of Contrast in both GUID and construction.
                    return new PropertyKey(new Guid("59dde9f2-5253-40ea-9a8b-479e96c6249a"), 100);
                }
            }

            /// <summary>
            /// System.Photo.DateTaken - Value: "14b81da1-0135-4d31-96d9-6cbfc9671a99" 36867
            /// </summary>
            public static PropertyKey DateTaken
            {
                // DateTaken holds 36867 on 14b81da1.
                get
                {
                    // Same shared Photo GUID; its number lies between ExposureProgram's 34850 and
                    // Aperture's 37378.
                    return new PropertyKey(new Guid("14b81da1-0135-4d31-96d9-6cbfc9671a99"), 36867);
                }
            }

            /// <summary>
            /// System.Photo.DigitalZoom - Value: "f85bf840-a925-4bc2-b0c4-8e36b598679e" 100
            /// </summary>
            public static PropertyKey DigitalZoom
            {
                // DigitalZoom uses f85bf840 with 100.
                get
                {
                    // Like Brightness, its base key uses its own GUID rather than 14b81da1.
                    return new PropertyKey(new Guid("f85bf840-a925-4bc2-b0c4-8e36b598679e"), 100);
                }
            }

            /// <summary>
            /// System.Photo.DigitalZoomDenominator - Value: "745baf0e-e5c1-4cfb-8a1b-d031a0a52393" 100
            /// </summary>
            public static PropertyKey DigitalZoomDenominator
            {
                // DigitalZoomDenominator uses 745baf0e with 100.
                get
                {
                    // Rebuilt from the literal on every read.
                    return new PropertyKey(new Guid("745baf0e-e5c1-4cfb-8a1b-d031a0a52393"), 100);
                }
            }

            /// <summary>
            /// System.Photo.DigitalZoomNumerator - Value: "16cbb924-6500-473b-a5be-f1599bcbe413" 100
            /// </summary>
            public static PropertyKey DigitalZoomNumerator
            {
                // DigitalZoomNumerator uses 16cbb924 with 100.
                get
                {
                    // Three DigitalZoom keys, three unrelated GUIDs.
                    return new PropertyKey(new Guid("16cbb924-6500-473b-a5be-f1599bcbe413"), 100);
                }
            }

            /// <summary>
            /// System.Photo.EXIFVersion - Value: "d35f743a-eb2e-47f2-a286-844132cb1427" 100
            /// </summary>
            public static PropertyKey EXIFVersion
            {
                // EXIFVersion is listed before Event because uppercase 'X' sorts before lowercase
                // 'v'.
                get
                {
                    // d35f743a appears only here.
                    return new PropertyKey(new Guid("d35f743a-eb2e-47f2-a286-844132cb1427"), 100);
                }
            }

            /// <summary>
            /// System.Photo.Event - Value: "14b81da1-0135-4d31-96d9-6cbfc9671a99" 18248
            /// </summary>
            public static PropertyKey Event
            {
                // Event holds 18248 on 14b81da1.
                get
                {
                    // Same shared GUID as the camera and exposure base keys.
                    return new PropertyKey(new Guid("14b81da1-0135-4d31-96d9-6cbfc9671a99"), 18248);
                }
            }

            /// <summary>
            /// System.Photo.ExposureBias - Value: "14b81da1-0135-4d31-96d9-6cbfc9671a99" 37380
            /// </summary>
            public static PropertyKey ExposureBias
            {
                // ExposureBias holds 37380 on 14b81da1.
                get
                {
                    // Two above Aperture's 37378 on the same GUID.
                    return new PropertyKey(new Guid("14b81da1-0135-4d31-96d9-6cbfc9671a99"), 37380);
                }
            }

            /// <summary>
            /// System.Photo.ExposureBiasDenominator - Value: "ab205e50-04b7-461c-a18c-2f233836e627" 100
            /// </summary>
            public static PropertyKey ExposureBiasDenominator
            {
                // ExposureBiasDenominator uses ab205e50 with 100.
                get
                {
                    // Separate from ExposureBias, which is on 14b81da1.
                    return new PropertyKey(new Guid("ab205e50-04b7-461c-a18c-2f233836e627"), 100);
                }
            }

            /// <summary>
            /// System.Photo.ExposureBiasNumerator - Value: "738bf284-1d87-420b-92cf-5834bf6ef9ed" 100
            /// </summary>
            public static PropertyKey ExposureBiasNumerator
            {
                // ExposureBiasNumerator uses 738bf284 with 100.
                get
                {
                    // Rebuilt on each read.
                    return new PropertyKey(new Guid("738bf284-1d87-420b-92cf-5834bf6ef9ed"), 100);
                }
            }

            /// <summary>
            /// System.Photo.ExposureIndex - Value: "967b5af8-995a-46ed-9e11-35b3c5b9782d" 100
            /// </summary>
            public static PropertyKey ExposureIndex
            {
                // ExposureIndex uses its own GUID, 967b5af8, with 100, unlike ExposureBias and
                // ExposureTime.
                get
                {
                    // Not on 14b81da1, so its number repeats the common 100.
                    return new PropertyKey(new Guid("967b5af8-995a-46ed-9e11-35b3c5b9782d"), 100);
                }
            }

            /// <summary>
            /// System.Photo.ExposureIndexDenominator - Value: "93112f89-c28b-492f-8a9d-4be2062cee8a" 100
            /// </summary>
            public static PropertyKey ExposureIndexDenominator
            {
                // ExposureIndexDenominator uses 93112f89 with 100.
                get
                {
                    // Independent of the base ExposureIndex key.
                    return new PropertyKey(new Guid("93112f89-c28b-492f-8a9d-4be2062cee8a"), 100);
                }
            }

            /// <summary>
            /// System.Photo.ExposureIndexNumerator - Value: "cdedcf30-8919-44df-8f4c-4eb2ffdb8d89" 100
            /// </summary>
            public static PropertyKey ExposureIndexNumerator
            {
                // ExposureIndexNumerator uses cdedcf30 with 100.
                get
                {
                    // Same number as its Denominator; only the GUIDs differ.
                    return new PropertyKey(new Guid("cdedcf30-8919-44df-8f4c-4eb2ffdb8d89"), 100);
                }
            }

            /// <summary>
            /// System.Photo.ExposureProgram - Value: "14b81da1-0135-4d31-96d9-6cbfc9671a99" 34850
            /// </summary>
            public static PropertyKey ExposureProgram
            {
                // ExposureProgram holds 34850 on 14b81da1.
                get
                {
                    // ExposureProgramText below uses a different GUID and number.
                    return new PropertyKey(new Guid("14b81da1-0135-4d31-96d9-6cbfc9671a99"), 34850);
                }
            }

            /// <summary>
            /// System.Photo.ExposureProgramText - Value: "fec690b7-5f30-4646-ae47-4caafba884a3" 100
            /// </summary>
            public static PropertyKey ExposureProgramText
            {
                // ExposureProgramText uses fec690b7 with 100.
                get
                {
                    // Rebuilt from the literal on every read.
                    return new PropertyKey(new Guid("fec690b7-5f30-4646-ae47-4caafba884a3"), 100);
                }
            }

            /// <summary>
            /// System.Photo.ExposureTime - Value: "14b81da1-0135-4d31-96d9-6cbfc9671a99" 33434
            /// </summary>
            public static PropertyKey ExposureTime
            {
                // ExposureTime holds 33434 on 14b81da1, the lowest number in that group above the
                // camera trio.
                get
                {
                    // FNumber sits three higher at 33437 on the same GUID.
                    return new PropertyKey(new Guid("14b81da1-0135-4d31-96d9-6cbfc9671a99"), 33434);
                }
            }

            /// <summary>
            /// System.Photo.ExposureTimeDenominator - Value: "55e98597-ad16-42e0-b624-21599a199838" 100
            /// </summary>
            public static PropertyKey ExposureTimeDenominator
            {
                // ExposureTimeDenominator uses 55e98597 with 100.
                get
                {
                    // Not on the ExposureTime GUID.
                    return new PropertyKey(new Guid("55e98597-ad16-42e0-b624-21599a199838"), 100);
                }
            }

            /// <summary>
            /// System.Photo.ExposureTimeNumerator - Value: "257e44e2-9031-4323-ac38-85c552871b2e" 100
            /// </summary>
            public static PropertyKey ExposureTimeNumerator
            {
                // ExposureTimeNumerator uses 257e44e2 with 100.
                get
                {
                    // Constructed fresh on each read.
                    return new PropertyKey(new Guid("257e44e2-9031-4323-ac38-85c552871b2e"), 100);
                }
            }

            /// <summary>
            /// System.Photo.FNumber - Value: "14b81da1-0135-4d31-96d9-6cbfc9671a99" 33437
            /// </summary>
            public static PropertyKey FNumber
            {
                // FNumber holds 33437 on 14b81da1.
                get
                {
                    // Listed before Flash because uppercase 'N' sorts before lowercase 'l'.
                    return new PropertyKey(new Guid("14b81da1-0135-4d31-96d9-6cbfc9671a99"), 33437);
                }
            }

            /// <summary>
            /// System.Photo.FNumberDenominator - Value: "e92a2496-223b-4463-a4e3-30eabba79d80" 100
            /// </summary>
            public static PropertyKey FNumberDenominator
            {
                // FNumberDenominator uses e92a2496 with 100.
                get
                {
                    // Independent of FNumber's GUID.
                    return new PropertyKey(new Guid("e92a2496-223b-4463-a4e3-30eabba79d80"), 100);
                }
            }

            /// <summary>
            /// System.Photo.FNumberNumerator - Value: "1b97738a-fdfc-462f-9d93-1957e08be90c" 100
            /// </summary>
            public static PropertyKey FNumberNumerator
            {
                // FNumberNumerator uses 1b97738a with 100.
                get
                {
                    // Rebuilt from its literal on every read.
                    return new PropertyKey(new Guid("1b97738a-fdfc-462f-9d93-1957e08be90c"), 100);
                }
            }

            /// <summary>
            /// System.Photo.Flash - Value: "14b81da1-0135-4d31-96d9-6cbfc9671a99" 37385
            /// </summary>
            public static PropertyKey Flash
            {
                // Flash holds 37385 on 14b81da1.
                get
                {
                    // FocalLength sits one higher at 37386 on the same GUID.
                    return new PropertyKey(new Guid("14b81da1-0135-4d31-96d9-6cbfc9671a99"), 37385);
                }
            }

            /// <summary>
            /// System.Photo.FlashEnergy - Value: "14b81da1-0135-4d31-96d9-6cbfc9671a99" 41483
            /// </summary>
            public static PropertyKey FlashEnergy
            {
                // FlashEnergy holds 41483, the largest number in the file.
                get
                {
                    // Same 14b81da1 literal as the other base Photo keys.
                    return new PropertyKey(new Guid("14b81da1-0135-4d31-96d9-6cbfc9671a99"), 41483);
                }
            }

            /// <summary>
            /// System.Photo.FlashEnergyDenominator - Value: "d7b61c70-6323-49cd-a5fc-c84277162c97" 100
            /// </summary>
            public static PropertyKey FlashEnergyDenominator
            {
                // FlashEnergyDenominator uses d7b61c70 with 100.
                get
                {
                    // Separate from FlashEnergy's GUID.
                    return new PropertyKey(new Guid("d7b61c70-6323-49cd-a5fc-c84277162c97"), 100);
                }
            }

            /// <summary>
            /// System.Photo.FlashEnergyNumerator - Value: "fcad3d3d-0858-400f-aaa3-2f66cce2a6bc" 100
            /// </summary>
            public static PropertyKey FlashEnergyNumerator
            {
                // FlashEnergyNumerator uses fcad3d3d with 100.
                get
                {
                    // Rebuilt on every read.
                    return new PropertyKey(new Guid("fcad3d3d-0858-400f-aaa3-2f66cce2a6bc"), 100);
                }
            }

            /// <summary>
            /// System.Photo.FlashFired - Value: "2d152b40-ca39-40db-b2cc-573725b2fec5" 100
            /// </summary>
            public static PropertyKey FlashFired
            {
                // FlashFired uses 2d152b40 with 100, not the GUID that Flash uses.
                get
                {
                    // 2d152b40 appears only here.
                    return new PropertyKey(new Guid("2d152b40-ca39-40db-b2cc-573725b2fec5"), 100);
                }
            }

            /// <summary>
            /// System.Photo.FlashManufacturer - Value: "aabaf6c9-e0c5-4719-8585-57b103e584fe" 100
            /// </summary>
            public static PropertyKey FlashManufacturer
            {
                // FlashManufacturer uses aabaf6c9 with 100.
                get
                {
                    // Unrelated to CameraManufacturer's 14b81da1 key.
                    return new PropertyKey(new Guid("aabaf6c9-e0c5-4719-8585-57b103e584fe"), 100);
                }
            }

            /// <summary>
            /// System.Photo.FlashModel - Value: "fe83bb35-4d1a-42e2-916b-06f3e1af719e" 100
            /// </summary>
            public static PropertyKey FlashModel
            {
                // FlashModel uses fe83bb35 with 100.
                get
                {
                    // Constructed fresh on each read.
                    return new PropertyKey(new Guid("fe83bb35-4d1a-42e2-916b-06f3e1af719e"), 100);
                }
            }

            /// <summary>
            /// System.Photo.FlashText - Value: "6b8b68f6-200b-47ea-8d25-d8050f57339f" 100
            /// </summary>
            public static PropertyKey FlashText
            {
                // FlashText uses 6b8b68f6 with 100.
                get
                {
                    // Independent of Flash in GUID and number.
                    return new PropertyKey(new Guid("6b8b68f6-200b-47ea-8d25-d8050f57339f"), 100);
                }
            }

            /// <summary>
            /// System.Photo.FocalLength - Value: "14b81da1-0135-4d31-96d9-6cbfc9671a99" 37386
            /// </summary>
            public static PropertyKey FocalLength
            {
                // FocalLength holds 37386 on 14b81da1, the last shared-GUID Photo key.
                get
                {
                    // One above Flash's 37385.
                    return new PropertyKey(new Guid("14b81da1-0135-4d31-96d9-6cbfc9671a99"), 37386);
                }
            }

            /// <summary>
            /// System.Photo.FocalLengthDenominator - Value: "305bc615-dca1-44a5-9fd4-10c0ba79412e" 100
            /// </summary>
            public static PropertyKey FocalLengthDenominator
            {
                // FocalLengthDenominator uses 305bc615 with 100.
                get
                {
                    // Separate from FocalLength's GUID.
                    return new PropertyKey(new Guid("305bc615-dca1-44a5-9fd4-10c0ba79412e"), 100);
                }
            }

            /// <summary>
            /// System.Photo.FocalLengthInFilm - Value: "a0e74609-b84d-4f49-b860-462bd9971f98" 100
            /// </summary>
            public static PropertyKey FocalLengthInFilm
            {
                // FocalLengthInFilm is listed between Denominator and Numerator because 'I' sorts
                // between 'D' and 'N'.
                get
                {
                    // a0e74609 appears only here.
                    return new PropertyKey(new Guid("a0e74609-b84d-4f49-b860-462bd9971f98"), 100);
                }
            }

            /// <summary>
            /// System.Photo.FocalLengthNumerator - Value: "776b6b3b-1e3d-4b0c-9a0e-8fbaf2a8492a" 100
            /// </summary>
            public static PropertyKey FocalLengthNumerator
            {
                // FocalLengthNumerator uses 776b6b3b with 100.
                get
                {
                    // Rebuilt from the literal on every read.
                    return new PropertyKey(new Guid("776b6b3b-1e3d-4b0c-9a0e-8fbaf2a8492a"), 100);
                }
            }

            /// <summary>
            /// System.Photo.FocalPlaneXResolution - Value: "cfc08d97-c6f7-4484-89dd-ebef4356fe76" 100
            /// </summary>
            public static PropertyKey FocalPlaneXResolution
            {
                // FocalPlaneXResolution uses its own GUID, cfc08d97, with 100.
                get
                {
                    // Its base key is not on 14b81da1, unlike FocalLength.
                    return new PropertyKey(new Guid("cfc08d97-c6f7-4484-89dd-ebef4356fe76"), 100);
                }
            }

            /// <summary>
            /// System.Photo.FocalPlaneXResolutionDenominator - Value: "0933f3f5-4786-4f46-a8e8-d64dd37fa521" 100
            /// </summary>
            public static PropertyKey FocalPlaneXResolutionDenominator
            {
                // FocalPlaneXResolutionDenominator uses 0933f3f5 with 100.
                get
                {
                    // Independent of the base key's GUID.
                    return new PropertyKey(new Guid("0933f3f5-4786-4f46-a8e8-d64dd37fa521"), 100);
                }
            }

            /// <summary>
            /// System.Photo.FocalPlaneXResolutionNumerator - Value: "dccb10af-b4e2-4b88-95f9-031b4d5ab490" 100
            /// </summary>
            public static PropertyKey FocalPlaneXResolutionNumerator
            {
                // FocalPlaneXResolutionNumerator uses dccb10af with 100. It is the last member in
                // the file.
                get
                {
                    // Like every getter here, it parses the GUID literal and builds a new key on
                    // each read, so it keeps no state.
                    return new PropertyKey(new Guid("dccb10af-b4e2-4b88-95f9-031b4d5ab490"), 100);
                }
            }
        }
    }
}
