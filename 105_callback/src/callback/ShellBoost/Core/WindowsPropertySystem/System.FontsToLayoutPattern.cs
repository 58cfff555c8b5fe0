/*
 * Supplies named property keys, each a fixed pairing of a format GUID with an integer property
 * identifier, grouped into nested static classes under a partial class named System. Every getter
 * builds a new PropertyKey on each read: it parses its GUID string with the Guid constructor and
 * passes the result, with the integer, to the PropertyKey constructor. Nothing is cached and no
 * state is shared between members, so the getters can be called in any order and any number of
 * times. A key is identified by the GUID and the number together, not by the GUID alone. Some
 * groups give each member its own GUID with identifier 100, while others reuse one GUID and vary
 * the identifier, so both parts must be kept exactly when editing.
 */
using System;

namespace callback.ShellBoost.Core.WindowsPropertySystem
{
    public static partial class System
    {
        public static partial class Fonts
        {
            /// <summary>
            /// Version has its own GUID with identifier 100, the same shape as the GPS keys below.
            /// The GUID text is parsed by the Guid constructor on every read, so a mistyped string
            /// throws FormatException only when this getter runs, not when the code compiles.
            /// </summary>
            public static PropertyKey Version
            {
                // The enclosing class is named System, so inside this namespace a qualified name
                // such as System.Guid would be looked up as a member of that class and fail. The
                // bare Guid, brought in by the using directive, is what reaches the framework
                // type, and new members should write it the same way.
                get { return new PropertyKey(new Guid("fec7952b-4bf0-4c03-b6e1-2796818b7ca9"), 100); }
            }
        }

        /// <summary>
        /// Every key in this class has identifier 100 and a GUID of its own, so only the GUID tells
        /// the keys apart. With the number fixed at 100, two members given the same GUID would
        /// produce the same pair under two different names.
        /// </summary>
        public static class GPS
        {
            /// <summary>
            /// Altitude, AltitudeNumerator, AltitudeDenominator and AltitudeRef are four
            /// independent keys as far as this code goes. No getter derives one from another, so
            /// any combining of a numerator and a denominator into a value is left to the code that
            /// reads the properties.
            /// </summary>
            public static PropertyKey Altitude
            {
                // Each call returns a newly constructed key and parses the GUID string again. A
                // caller that needs the key repeatedly can read it once and keep the result.
                get { return new PropertyKey(new Guid("827edb4f-5b73-44a7-891d-fdffabea35ca"), 100); }
            }

            public static PropertyKey AltitudeDenominator
            {
                get { return new PropertyKey(new Guid("78342dcb-e358-4145-ae9a-6bfe4e0f9f51"), 100); }
            }

            public static PropertyKey AltitudeNumerator
            {
                get { return new PropertyKey(new Guid("2dad1eb7-816d-40d3-9ec3-c9773be2aade"), 100); }
            }

            public static PropertyKey AltitudeRef
            {
                get { return new PropertyKey(new Guid("46ac629d-75ea-4515-867f-6dc4321c5844"), 100); }
            }

            public static PropertyKey AreaInformation
            {
                get { return new PropertyKey(new Guid("972e333e-ac7e-49f1-8adf-a70d07a9bcab"), 100); }
            }

            public static PropertyKey DOP
            {
                get { return new PropertyKey(new Guid("0cf8fb02-1837-42f1-a697-a7017aa289b9"), 100); }
            }

            public static PropertyKey DOPDenominator
            {
                get { return new PropertyKey(new Guid("a0be94c5-50ba-487b-bd35-0654be8881ed"), 100); }
            }

            public static PropertyKey DOPNumerator
            {
                get { return new PropertyKey(new Guid("47166b16-364f-4aa0-9f31-e2ab3df449c3"), 100); }
            }

            /// <summary>
            /// The getter body holds the only copy of this pair. Changing the GUID text or the 100
            /// changes the key every caller receives, because nothing else stores it.
            /// </summary>
            public static PropertyKey Date
            {
                get { return new PropertyKey(new Guid("3602c812-0f3b-45f0-85ad-603468d69423"), 100); }
            }

            /// <summary>
            /// Each Dest set (Bearing, Distance, Latitude, Longitude) repeats the four-member shape
            /// of value, Denominator, Numerator and Ref. Each member uses a distinct GUID with
            /// identifier 100.
            /// </summary>
            public static PropertyKey DestBearing
            {
                get { return new PropertyKey(new Guid("c66d4b3c-e888-47cc-b99f-9dca3ee34dea"), 100); }
            }

            public static PropertyKey DestBearingDenominator
            {
                get { return new PropertyKey(new Guid("7abcf4f8-7c3f-4988-ac91-8d2c2e97eca5"), 100); }
            }

            public static PropertyKey DestBearingNumerator
            {
                get { return new PropertyKey(new Guid("ba3b1da9-86ee-4b5d-a2a4-a271a429f0cf"), 100); }
            }

            public static PropertyKey DestBearingRef
            {
                get { return new PropertyKey(new Guid("9ab84393-2a0f-4b75-bb22-7279786977cb"), 100); }
            }

            public static PropertyKey DestDistance
            {
                get { return new PropertyKey(new Guid("a93eae04-6804-4f24-ac81-09b266452118"), 100); }
            }

            public static PropertyKey DestDistanceDenominator
            {
                get { return new PropertyKey(new Guid("9bc2c99b-ac71-4127-9d1c-2596d0d7dcb7"), 100); }
            }

            public static PropertyKey DestDistanceNumerator
            {
                get { return new PropertyKey(new Guid("2bda47da-08c6-4fe1-80bc-a72fc517c5d0"), 100); }
            }

            public static PropertyKey DestDistanceRef
            {
                get { return new PropertyKey(new Guid("ed4df2d3-8695-450b-856f-f5c1c53acb66"), 100); }
            }

            public static PropertyKey DestLatitude
            {
                get { return new PropertyKey(new Guid("9d1d7cc5-5c39-451c-86b3-928e2d18cc47"), 100); }
            }

            public static PropertyKey DestLatitudeDenominator
            {
                get { return new PropertyKey(new Guid("3a372292-7fca-49a7-99d5-e47bb2d4e7ab"), 100); }
            }

            public static PropertyKey DestLatitudeNumerator
            {
                get { return new PropertyKey(new Guid("ecf4b6f6-d5a6-433c-bb92-4076650fc890"), 100); }
            }

            public static PropertyKey DestLatitudeRef
            {
                get { return new PropertyKey(new Guid("cea820b9-ce61-4885-a128-005d9087c192"), 100); }
            }

            public static PropertyKey DestLongitude
            {
                get { return new PropertyKey(new Guid("47a96261-cb4c-4807-8ad3-40b9d9dbc6bc"), 100); }
            }

            public static PropertyKey DestLongitudeDenominator
            {
                get { return new PropertyKey(new Guid("425d69e5-48ad-4900-8d80-6eb6b8d0ac86"), 100); }
            }

            public static PropertyKey DestLongitudeNumerator
            {
                get { return new PropertyKey(new Guid("a3250282-fb6d-48d5-9a89-dbcace75cccf"), 100); }
            }

            public static PropertyKey DestLongitudeRef
            {
                get { return new PropertyKey(new Guid("182c1ea6-7c1c-4083-ab4b-ac6c9f4ed128"), 100); }
            }

            public static PropertyKey Differential
            {
                get { return new PropertyKey(new Guid("aaf4ee25-bd3b-4dd7-bfc4-47f77bb00f6d"), 100); }
            }

            public static PropertyKey ImgDirection
            {
                get { return new PropertyKey(new Guid("16473c91-d017-4ed9-ba4d-b6baa55dbcf8"), 100); }
            }

            public static PropertyKey ImgDirectionDenominator
            {
                get { return new PropertyKey(new Guid("10b24595-41a2-4e20-93c2-5761c1395f32"), 100); }
            }

            public static PropertyKey ImgDirectionNumerator
            {
                get { return new PropertyKey(new Guid("dc5877c7-225f-45f7-bac7-e81334b6130a"), 100); }
            }

            public static PropertyKey ImgDirectionRef
            {
                get { return new PropertyKey(new Guid("a4aaa5b7-1ad0-445f-811a-0f8f6e67f6b5"), 100); }
            }

            /// <summary>
            /// The Latitude set has a fifth member, LatitudeDecimal, beside the usual four. It is
            /// another distinct GUID with identifier 100, not a value computed from
            /// LatitudeNumerator and LatitudeDenominator.
            /// </summary>
            public static PropertyKey Latitude
            {
                get { return new PropertyKey(new Guid("8727cfff-4868-4ec6-ad5b-81b98521d1ab"), 100); }
            }

            public static PropertyKey LatitudeDecimal
            {
                get { return new PropertyKey(new Guid("0f55cde2-4f49-450d-92c1-dcd16301b1b7"), 100); }
            }

            public static PropertyKey LatitudeDenominator
            {
                get { return new PropertyKey(new Guid("16e634ee-2bff-497b-bd8a-4341ad39eeb9"), 100); }
            }

            public static PropertyKey LatitudeNumerator
            {
                get { return new PropertyKey(new Guid("7ddaaad1-ccc8-41ae-b750-b2cb8031aea2"), 100); }
            }

            public static PropertyKey LatitudeRef
            {
                get { return new PropertyKey(new Guid("029c0252-5b86-46c7-aca0-2769ffc8e3d4"), 100); }
            }

            public static PropertyKey Longitude
            {
                get { return new PropertyKey(new Guid("c4c4dbb2-b593-466b-bbda-d03d27d5e43a"), 100); }
            }

            /// <summary>
            /// LongitudeDecimal mirrors LatitudeDecimal. It is a separate key with its own GUID,
            /// and no getter here converts between it and the Longitude numerator, denominator or
            /// ref keys.
            /// </summary>
            public static PropertyKey LongitudeDecimal
            {
                get { return new PropertyKey(new Guid("4679c1b5-844d-4590-baf5-f322231f1b81"), 100); }
            }

            public static PropertyKey LongitudeDenominator
            {
                get { return new PropertyKey(new Guid("be6e176c-4534-4d2c-ace5-31dedac1606b"), 100); }
            }

            public static PropertyKey LongitudeNumerator
            {
                get { return new PropertyKey(new Guid("02b0f689-a914-4e45-821d-1dda452ed2c4"), 100); }
            }

            public static PropertyKey LongitudeRef
            {
                get { return new PropertyKey(new Guid("33dcf22b-28d5-464c-8035-1ee9efd25278"), 100); }
            }

            public static PropertyKey MapDatum
            {
                get { return new PropertyKey(new Guid("2ca2dae6-eddc-407d-bef1-773942abfa95"), 100); }
            }

            public static PropertyKey MeasureMode
            {
                get { return new PropertyKey(new Guid("a015ed5d-aaea-4d58-8a86-3c586920ea0b"), 100); }
            }

            public static PropertyKey ProcessingMethod
            {
                get { return new PropertyKey(new Guid("59d49e61-840f-4aa9-a939-e2099b7f6399"), 100); }
            }

            public static PropertyKey Satellites
            {
                get { return new PropertyKey(new Guid("467ee575-1f25-4557-ad4e-b8b58b0d9c15"), 100); }
            }

            public static PropertyKey Speed
            {
                get { return new PropertyKey(new Guid("da5d0862-6e76-4e1b-babd-70021bd25494"), 100); }
            }

            public static PropertyKey SpeedDenominator
            {
                get { return new PropertyKey(new Guid("7d122d5a-ae5e-4335-8841-d71e7ce72f53"), 100); }
            }

            public static PropertyKey SpeedNumerator
            {
                get { return new PropertyKey(new Guid("acc9ce3d-c213-4942-8b48-6d0820f21c6d"), 100); }
            }

            public static PropertyKey SpeedRef
            {
                get { return new PropertyKey(new Guid("ecf7f4c9-544f-4d6d-9d98-8ad79adaf453"), 100); }
            }

            /// <summary>
            /// GPS.Status and LOGON.Status share a simple name but live in different nested classes
            /// with different GUIDs and identifiers (100 here, 209 there). Code outside both
            /// classes must qualify the name to choose one.
            /// </summary>
            public static PropertyKey Status
            {
                get { return new PropertyKey(new Guid("125491f4-818f-46b2-91b5-d537753617b2"), 100); }
            }

            public static PropertyKey Track
            {
                get { return new PropertyKey(new Guid("76c09943-7c33-49e3-9e7e-cdba872cfada"), 100); }
            }

            public static PropertyKey TrackDenominator
            {
                get { return new PropertyKey(new Guid("c8d1920c-01f6-40c0-ac86-2f3a4ad00770"), 100); }
            }

            public static PropertyKey TrackNumerator
            {
                get { return new PropertyKey(new Guid("702926f4-44a6-43e1-ae71-45627116893b"), 100); }
            }

            public static PropertyKey TrackRef
            {
                get { return new PropertyKey(new Guid("35dbe6fe-44c3-4400-aaae-d2c799c407e8"), 100); }
            }

            /// <summary>
            /// VersionID and Fonts.Version both use identifier 100 but have different GUIDs, so the
            /// two pairs are distinct keys.
            /// </summary>
            public static PropertyKey VersionID
            {
                get { return new PropertyKey(new Guid("22704da4-c6b2-4a99-8e56-f16df8c92599"), 100); }
            }
        }

        /// <summary>
        /// Most members here reuse the GUID beginning 26b8d54f and differ by identifier alone. The
        /// 25 identifiers on that GUID run from 18 to 58 with gaps, and each appears once. A new
        /// member on this GUID needs a number not already taken, such as 20 or 23; otherwise it
        /// would return the same pair as an existing name.
        /// </summary>
        public static class Game
        {
            /// <summary>
            /// Description gives the pair (26b8d54f…, 18) and ReleaseDate gives (26b8d54f…, 19).
            /// The GUID text is identical, so only the 18 versus 19 keeps the two keys apart.
            /// </summary>
            public static PropertyKey Description
            {
                get { return new PropertyKey(new Guid("26b8d54f-371f-4aeb-8a84-9224aea4d40a"), 18); }
            }

            public static PropertyKey Developer
            {
                get { return new PropertyKey(new Guid("26b8d54f-371f-4aeb-8a84-9224aea4d40a"), 22); }
            }

            /// <summary>
            /// DeveloperNoLink (57) and Developer (22) sit on the same GUID with unrelated numbers.
            /// Members of this class are declared alphabetically, not by identifier, so their
            /// position says nothing about their values.
            /// </summary>
            public static PropertyKey DeveloperNoLink
            {
                get { return new PropertyKey(new Guid("26b8d54f-371f-4aeb-8a84-9224aea4d40a"), 57); }
            }

            public static PropertyKey Genre
            {
                get { return new PropertyKey(new Guid("26b8d54f-371f-4aeb-8a84-9224aea4d40a"), 24); }
            }

            public static PropertyKey HomepageTask
            {
                get { return new PropertyKey(new Guid("26b8d54f-371f-4aeb-8a84-9224aea4d40a"), 42); }
            }

            /// <summary>
            /// IntUpdateStatus uses its own GUID with identifier 60, as do Type (80) and
            /// UpdateStatus (99), each on a separate GUID. None of 60, 80 or 99 is used on the
            /// shared GUID, and using one there would still give a different pair because the GUID
            /// differs.
            /// </summary>
            public static PropertyKey IntUpdateStatus
            {
                get { return new PropertyKey(new Guid("bb44403b-1399-4650-95eb-03c53a57c2cf"), 60); }
            }

            public static PropertyKey LastPlayed
            {
                get { return new PropertyKey(new Guid("26b8d54f-371f-4aeb-8a84-9224aea4d40a"), 36); }
            }

            public static PropertyKey NonOptionalRatingDescriptors
            {
                get { return new PropertyKey(new Guid("26b8d54f-371f-4aeb-8a84-9224aea4d40a"), 38); }
            }

            public static PropertyKey OptionalRatingDescriptors
            {
                get { return new PropertyKey(new Guid("26b8d54f-371f-4aeb-8a84-9224aea4d40a"), 37); }
            }

            public static PropertyKey Publisher
            {
                get { return new PropertyKey(new Guid("26b8d54f-371f-4aeb-8a84-9224aea4d40a"), 21); }
            }

            public static PropertyKey PublisherNoLink
            {
                get { return new PropertyKey(new Guid("26b8d54f-371f-4aeb-8a84-9224aea4d40a"), 58); }
            }

            /// <summary>
            /// The Rating members take identifiers 28 through 35 and 39. LastPlayed (36),
            /// OptionalRatingDescriptors (37) and NonOptionalRatingDescriptors (38) are interleaved
            /// between them, so check the whole class when looking for a free number, not just this
            /// run.
            /// </summary>
            public static PropertyKey Rating
            {
                get { return new PropertyKey(new Guid("26b8d54f-371f-4aeb-8a84-9224aea4d40a"), 28); }
            }

            public static PropertyKey RatingDescription
            {
                get { return new PropertyKey(new Guid("26b8d54f-371f-4aeb-8a84-9224aea4d40a"), 30); }
            }

            public static PropertyKey RatingDescriptors
            {
                get { return new PropertyKey(new Guid("26b8d54f-371f-4aeb-8a84-9224aea4d40a"), 31); }
            }

            public static PropertyKey RatingLong
            {
                get { return new PropertyKey(new Guid("26b8d54f-371f-4aeb-8a84-9224aea4d40a"), 29); }
            }

            public static PropertyKey RatingProviderName
            {
                get { return new PropertyKey(new Guid("26b8d54f-371f-4aeb-8a84-9224aea4d40a"), 39); }
            }

            public static PropertyKey RatingResourceId
            {
                get { return new PropertyKey(new Guid("26b8d54f-371f-4aeb-8a84-9224aea4d40a"), 34); }
            }

            public static PropertyKey RatingResourcePath
            {
                get { return new PropertyKey(new Guid("26b8d54f-371f-4aeb-8a84-9224aea4d40a"), 32); }
            }

            public static PropertyKey RatingResourceType
            {
                get { return new PropertyKey(new Guid("26b8d54f-371f-4aeb-8a84-9224aea4d40a"), 33); }
            }

            public static PropertyKey RatingUrl
            {
                get { return new PropertyKey(new Guid("26b8d54f-371f-4aeb-8a84-9224aea4d40a"), 35); }
            }

            public static PropertyKey ReleaseDate
            {
                get { return new PropertyKey(new Guid("26b8d54f-371f-4aeb-8a84-9224aea4d40a"), 19); }
            }

            /// <summary>
            /// Restricted (52) and the Rich members (53 to 56), followed by DeveloperNoLink (57)
            /// and PublisherNoLink (58), fill 52 to 58 without a gap on the shared GUID.
            /// </summary>
            public static PropertyKey Restricted
            {
                get { return new PropertyKey(new Guid("26b8d54f-371f-4aeb-8a84-9224aea4d40a"), 52); }
            }

            public static PropertyKey RichApplicationName
            {
                get { return new PropertyKey(new Guid("26b8d54f-371f-4aeb-8a84-9224aea4d40a"), 53); }
            }

            public static PropertyKey RichComment
            {
                get { return new PropertyKey(new Guid("26b8d54f-371f-4aeb-8a84-9224aea4d40a"), 56); }
            }

            public static PropertyKey RichLevel
            {
                get { return new PropertyKey(new Guid("26b8d54f-371f-4aeb-8a84-9224aea4d40a"), 55); }
            }

            public static PropertyKey RichSaveName
            {
                get { return new PropertyKey(new Guid("26b8d54f-371f-4aeb-8a84-9224aea4d40a"), 54); }
            }

            public static PropertyKey Type
            {
                get { return new PropertyKey(new Guid("6ccd0131-c397-4744-b2d8-d2c13f457026"), 80); }
            }

            public static PropertyKey UpdateStatus
            {
                get { return new PropertyKey(new Guid("c9b88dba-04db-4887-a200-cf0d3afe1146"), 99); }
            }

            /// <summary>
            /// WinSPRMinimum and WinSPRRecommended use the one-GUID-per-key style with identifier
            /// 100, the same style as the GPS keys, and each has its own GUID.
            /// </summary>
            public static PropertyKey WinSPRMinimum
            {
                get { return new PropertyKey(new Guid("e6c3d9ad-7b32-4efe-a167-0a868ffdf3af"), 100); }
            }

            public static PropertyKey WinSPRRecommended
            {
                get { return new PropertyKey(new Guid("b771b352-8692-42e6-ac33-cc7b062ad950"), 100); }
            }
        }

        /// <summary>
        /// The five keys share one GUID and take consecutive identifiers 12 to 16. They are
        /// declared alphabetically rather than by number: String is 12, Integer 13, DateTime 14,
        /// Boolean 15 and FloatingPoint 16.
        /// </summary>
        public static class Generic
        {
            /// <summary>
            /// Boolean, DateTime and String match framework type names. Inside Generic, one of
            /// these written as a simple name in an expression binds to the property of type
            /// PropertyKey, not the type. The getters only name Guid and PropertyKey, so they are
            /// not affected.
            /// </summary>
            public static PropertyKey Boolean
            {
                get { return new PropertyKey(new Guid("1e3ee840-bc2b-476c-8237-2acd1a839b22"), 15); }
            }

            public static PropertyKey DateTime
            {
                get { return new PropertyKey(new Guid("1e3ee840-bc2b-476c-8237-2acd1a839b22"), 14); }
            }

            public static PropertyKey FloatingPoint
            {
                get { return new PropertyKey(new Guid("1e3ee840-bc2b-476c-8237-2acd1a839b22"), 16); }
            }

            public static PropertyKey Integer
            {
                get { return new PropertyKey(new Guid("1e3ee840-bc2b-476c-8237-2acd1a839b22"), 13); }
            }

            public static PropertyKey String
            {
                get { return new PropertyKey(new Guid("1e3ee840-bc2b-476c-8237-2acd1a839b22"), 12); }
            }
        }

        /// <summary>
        /// Keys here mostly share the GUID beginning 5cbf2787, with 28 distinct identifiers between
        /// 1 and 42. SelectionCount and TargetUrlHostName use a second GUID beginning 1ce0d6bc.
        /// </summary>
        public static class History
        {
            public static PropertyKey CodePage
            {
                // CodePage is identifier 6 on the shared GUID, between UrlExtraInfo (5) and
                // VisitCount (7).
                get { return new PropertyKey(new Guid("5cbf2787-48cf-4208-b90e-ee5e5d420294"), 6); }
            }

            public static PropertyKey DateChanged
            {
                get { return new PropertyKey(new Guid("5cbf2787-48cf-4208-b90e-ee5e5d420294"), 39); }
            }

            public static PropertyKey DownloadLocation
            {
                get { return new PropertyKey(new Guid("5cbf2787-48cf-4208-b90e-ee5e5d420294"), 10); }
            }

            public static PropertyKey DownloadSize
            {
                get { return new PropertyKey(new Guid("5cbf2787-48cf-4208-b90e-ee5e5d420294"), 11); }
            }

            public static PropertyKey FavoriteIconHash
            {
                get { return new PropertyKey(new Guid("5cbf2787-48cf-4208-b90e-ee5e5d420294"), 42); }
            }

            public static PropertyKey FavoriteIconKey
            {
                get { return new PropertyKey(new Guid("5cbf2787-48cf-4208-b90e-ee5e5d420294"), 12); }
            }

            /// <summary>
            /// Flags (40), Watch (41) and FavoriteIconHash (42) take the top of the shared GUID's
            /// range in this class, just above DateChanged at 39.
            /// </summary>
            public static PropertyKey Flags
            {
                get { return new PropertyKey(new Guid("5cbf2787-48cf-4208-b90e-ee5e5d420294"), 40); }
            }

            public static PropertyKey IconBits
            {
                get { return new PropertyKey(new Guid("5cbf2787-48cf-4208-b90e-ee5e5d420294"), 24); }
            }

            public static PropertyKey IconDate
            {
                get { return new PropertyKey(new Guid("5cbf2787-48cf-4208-b90e-ee5e5d420294"), 27); }
            }

            public static PropertyKey IsDownload
            {
                get { return new PropertyKey(new Guid("5cbf2787-48cf-4208-b90e-ee5e5d420294"), 9); }
            }

            public static PropertyKey IsFavorite
            {
                get { return new PropertyKey(new Guid("5cbf2787-48cf-4208-b90e-ee5e5d420294"), 13); }
            }

            public static PropertyKey IsFeed
            {
                get { return new PropertyKey(new Guid("5cbf2787-48cf-4208-b90e-ee5e5d420294"), 18); }
            }

            public static PropertyKey IsHistory
            {
                get { return new PropertyKey(new Guid("5cbf2787-48cf-4208-b90e-ee5e5d420294"), 8); }
            }

            public static PropertyKey IsOfflineFavorite
            {
                get { return new PropertyKey(new Guid("5cbf2787-48cf-4208-b90e-ee5e5d420294"), 14); }
            }

            public static PropertyKey IsPinnedFavorite
            {
                get { return new PropertyKey(new Guid("5cbf2787-48cf-4208-b90e-ee5e5d420294"), 15); }
            }

            public static PropertyKey IsTopLevel
            {
                get { return new PropertyKey(new Guid("5cbf2787-48cf-4208-b90e-ee5e5d420294"), 17); }
            }

            public static PropertyKey IsTypedUrl
            {
                get { return new PropertyKey(new Guid("5cbf2787-48cf-4208-b90e-ee5e5d420294"), 16); }
            }

            public static PropertyKey Keywords
            {
                get { return new PropertyKey(new Guid("5cbf2787-48cf-4208-b90e-ee5e5d420294"), 19); }
            }

            public static PropertyKey Points
            {
                get { return new PropertyKey(new Guid("5cbf2787-48cf-4208-b90e-ee5e5d420294"), 28); }
            }

            /// <summary>
            /// SelectionCount is (1ce0d6bc…, 8), while IsHistory is (5cbf2787…, 8). The numbers
            /// match but the GUIDs differ, so these are two distinct keys. TargetUrlHostName (9)
            /// and IsDownload (9) relate the same way.
            /// </summary>
            public static PropertyKey SelectionCount
            {
                get { return new PropertyKey(new Guid("1ce0d6bc-536c-4600-b0dd-7e0c66b350d5"), 8); }
            }

            public static PropertyKey Sessions
            {
                get { return new PropertyKey(new Guid("5cbf2787-48cf-4208-b90e-ee5e5d420294"), 29); }
            }

            public static PropertyKey SubscriptionCookie
            {
                get { return new PropertyKey(new Guid("5cbf2787-48cf-4208-b90e-ee5e5d420294"), 33); }
            }

            public static PropertyKey TargetUrlHostName
            {
                get { return new PropertyKey(new Guid("1ce0d6bc-536c-4600-b0dd-7e0c66b350d5"), 9); }
            }

            public static PropertyKey Tracking
            {
                get { return new PropertyKey(new Guid("5cbf2787-48cf-4208-b90e-ee5e5d420294"), 34); }
            }

            public static PropertyKey UrlExtraInfo
            {
                get { return new PropertyKey(new Guid("5cbf2787-48cf-4208-b90e-ee5e5d420294"), 5); }
            }

            /// <summary>
            /// UrlHash has the lowest identifier in the class, 1. No member here takes 2 to 4, and
            /// the next one up is UrlExtraInfo at 5.
            /// </summary>
            public static PropertyKey UrlHash
            {
                get { return new PropertyKey(new Guid("5cbf2787-48cf-4208-b90e-ee5e5d420294"), 1); }
            }

            public static PropertyKey UserDescription
            {
                get { return new PropertyKey(new Guid("5cbf2787-48cf-4208-b90e-ee5e5d420294"), 22); }
            }

            public static PropertyKey UserKeywords
            {
                get { return new PropertyKey(new Guid("5cbf2787-48cf-4208-b90e-ee5e5d420294"), 20); }
            }

            public static PropertyKey VisitCount
            {
                get { return new PropertyKey(new Guid("5cbf2787-48cf-4208-b90e-ee5e5d420294"), 7); }
            }

            public static PropertyKey Watch
            {
                get { return new PropertyKey(new Guid("5cbf2787-48cf-4208-b90e-ee5e5d420294"), 41); }
            }
        }

        /// <summary>
        /// Four keys share the GUID beginning 30c8eef4, with identifiers 2, 3, 4 and 6. The nested
        /// PropList class supplies 5 on the same GUID.
        /// </summary>
        public static class Home
        {
            public static PropertyKey Grouping
            {
                get { return new PropertyKey(new Guid("30c8eef4-a832-41e2-ab32-e3c3ca28fd29"), 2); }
            }

            public static PropertyKey IsPinned
            {
                get { return new PropertyKey(new Guid("30c8eef4-a832-41e2-ab32-e3c3ca28fd29"), 4); }
            }

            public static PropertyKey ItemFolderPathDisplay
            {
                get { return new PropertyKey(new Guid("30c8eef4-a832-41e2-ab32-e3c3ca28fd29"), 6); }
            }

            public static PropertyKey SortOrder
            {
                get { return new PropertyKey(new Guid("30c8eef4-a832-41e2-ab32-e3c3ca28fd29"), 3); }
            }

            /// <summary>
            /// Nesting changes only the name callers write, Home.PropList.Sort. The key uses the
            /// same GUID as Home's members, and its identifier 5 falls between IsPinned (4) and
            /// ItemFolderPathDisplay (6).
            /// </summary>
            public static class PropList
            {
                public static PropertyKey Sort
                {
                    get { return new PropertyKey(new Guid("30c8eef4-a832-41e2-ab32-e3c3ca28fd29"), 5); }
                }
            }
        }

        /// <summary>
        /// Members use identifier 100 with their own GUIDs, except KeyProviderName (16) and
        /// KeyProviderContext (17). Those two share one GUID and differ only by identifier.
        /// </summary>
        public static class Identity
        {
            public static PropertyKey Blob
            {
                get { return new PropertyKey(new Guid("8c3b93a4-baed-1a83-9a32-102ee313f6eb"), 100); }
            }

            public static PropertyKey DisplayName
            {
                get { return new PropertyKey(new Guid("7d683fc9-d155-45a8-bb1f-89d19bcb792f"), 100); }
            }

            public static PropertyKey InternetSid
            {
                get { return new PropertyKey(new Guid("6d6d5d49-265d-4688-9f4e-1fdd33e7cc83"), 100); }
            }

            public static PropertyKey IsMeIdentity
            {
                get { return new PropertyKey(new Guid("a4108708-09df-4377-9dfc-6d99986d5a67"), 100); }
            }

            public static PropertyKey KeyProviderContext
            {
                // KeyProviderContext (17) is declared before KeyProviderName (16). The identifier,
                // not the declaration position, fixes each key.
                get { return new PropertyKey(new Guid("a26f4afc-7346-4299-be47-eb1ae613139f"), 17); }
            }

            public static PropertyKey KeyProviderName
            {
                get { return new PropertyKey(new Guid("a26f4afc-7346-4299-be47-eb1ae613139f"), 16); }
            }

            public static PropertyKey LogonStatusString
            {
                get { return new PropertyKey(new Guid("f18dedf3-337f-42c0-9e03-cee08708a8c3"), 100); }
            }

            public static PropertyKey PrimaryEmailAddress
            {
                get { return new PropertyKey(new Guid("fcc16823-baed-4f24-9b32-a0982117f7fa"), 100); }
            }

            public static PropertyKey PrimarySid
            {
                get { return new PropertyKey(new Guid("2b1b801e-c0c1-4987-9ec5-72fa89814787"), 100); }
            }

            public static PropertyKey ProviderData
            {
                get { return new PropertyKey(new Guid("a8a74b92-361b-4e9a-b722-7c4a7330a312"), 100); }
            }

            public static PropertyKey ProviderID
            {
                get { return new PropertyKey(new Guid("74a7de49-fa11-4d3d-a006-db7e08675916"), 100); }
            }

            public static PropertyKey QualifiedUserName
            {
                get { return new PropertyKey(new Guid("da520e51-f4e9-4739-ac82-02e0a95c9030"), 100); }
            }

            public static PropertyKey UniqueID
            {
                get { return new PropertyKey(new Guid("e55fc3b0-2b60-4220-918e-b21e8bf16016"), 100); }
            }

            public static PropertyKey UserName
            {
                get { return new PropertyKey(new Guid("c4322503-78ca-49c6-9acc-a68e2afd7b6b"), 100); }
            }
        }

        /// <summary>
        /// Both keys have their own GUID with identifier 100. They do not share a GUID with any
        /// member of the Identity class, despite the similar name.
        /// </summary>
        public static class IdentityProvider
        {
            public static PropertyKey Name
            {
                get { return new PropertyKey(new Guid("b96eff7b-35ca-4a35-8607-29e3a54c46ea"), 100); }
            }

            public static PropertyKey Picture
            {
                get { return new PropertyKey(new Guid("2425166f-5642-4864-992f-98fd98f294c3"), 100); }
            }
        }

        /// <summary>
        /// Keys here come from several GUIDs. One, beginning 6444048f, carries small identifiers (3
        /// to 7 and 13). Another, beginning 14b81da1, carries large ones. The rest are single-use
        /// GUIDs with identifier 100.
        /// </summary>
        public static class Image
        {
            public static PropertyKey BitDepth
            {
                get { return new PropertyKey(new Guid("6444048f-4c8b-11d1-8b70-080036b11a03"), 7); }
            }

            public static PropertyKey ColorSpace
            {
                get { return new PropertyKey(new Guid("14b81da1-0135-4d31-96d9-6cbfc9671a99"), 40961); }
            }

            public static PropertyKey CompressedBitsPerPixel
            {
                get { return new PropertyKey(new Guid("364b6fa9-37ab-482a-be2b-ae02f60d4318"), 100); }
            }

            /// <summary>
            /// CompressedBitsPerPixel and its Denominator and Numerator are three independent keys
            /// with separate GUIDs and identifier 100. Nothing here computes one from the others.
            /// </summary>
            public static PropertyKey CompressedBitsPerPixelDenominator
            {
                get { return new PropertyKey(new Guid("1f8844e1-24ad-4508-9dfd-5326a415ce02"), 100); }
            }

            public static PropertyKey CompressedBitsPerPixelNumerator
            {
                get { return new PropertyKey(new Guid("d21a7148-d32c-4624-8900-277210f79c0f"), 100); }
            }

            public static PropertyKey Compression
            {
                get { return new PropertyKey(new Guid("14b81da1-0135-4d31-96d9-6cbfc9671a99"), 259); }
            }

            public static PropertyKey CompressionText
            {
                get { return new PropertyKey(new Guid("3f08e66f-2f44-4bb9-a682-ac35d2562322"), 100); }
            }

            public static PropertyKey Copyright
            {
                get { return new PropertyKey(new Guid("14b81da1-0135-4d31-96d9-6cbfc9671a99"), 33432); }
            }

            /// <summary>
            /// Dimensions (13) shares its GUID with HorizontalSize (3), VerticalSize (4),
            /// HorizontalResolution (5), VerticalResolution (6) and BitDepth (7). No getter builds
            /// Dimensions from the size keys.
            /// </summary>
            public static PropertyKey Dimensions
            {
                get { return new PropertyKey(new Guid("6444048f-4c8b-11d1-8b70-080036b11a03"), 13); }
            }

            public static PropertyKey HorizontalResolution
            {
                get { return new PropertyKey(new Guid("6444048f-4c8b-11d1-8b70-080036b11a03"), 5); }
            }

            public static PropertyKey HorizontalSize
            {
                get { return new PropertyKey(new Guid("6444048f-4c8b-11d1-8b70-080036b11a03"), 3); }
            }

            public static PropertyKey ImageID
            {
                get { return new PropertyKey(new Guid("10dabe05-32aa-4c29-bf1a-63e2d220587f"), 100); }
            }

            public static PropertyKey PropertyBag
            {
                get { return new PropertyKey(new Guid("14b81da1-0135-4d31-96d9-6cbfc9671a99"), 40096); }
            }

            public static PropertyKey ResolutionUnit
            {
                get { return new PropertyKey(new Guid("19b51fa6-1f92-4a5c-ab48-7df0abd67444"), 100); }
            }

            public static PropertyKey VerticalResolution
            {
                get { return new PropertyKey(new Guid("6444048f-4c8b-11d1-8b70-080036b11a03"), 6); }
            }

            public static PropertyKey VerticalSize
            {
                get { return new PropertyKey(new Guid("6444048f-4c8b-11d1-8b70-080036b11a03"), 4); }
            }
        }

        /// <summary>
        /// All three members share one GUID with identifiers 121 to 123, declared out of numeric
        /// order: StateList is 121, Values 122 and IconReferences 123.
        /// </summary>
        public static class ItemCustomState
        {
            public static PropertyKey IconReferences
            {
                get { return new PropertyKey(new Guid("fceff153-e839-4cf3-a9e7-ea22832094b8"), 123); }
            }

            public static PropertyKey StateList
            {
                get { return new PropertyKey(new Guid("fceff153-e839-4cf3-a9e7-ea22832094b8"), 121); }
            }

            public static PropertyKey Values
            {
                get { return new PropertyKey(new Guid("fceff153-e839-4cf3-a9e7-ea22832094b8"), 122); }
            }
        }

        /// <summary>
        /// Both keys use identifier 100 with separate GUIDs, so only the GUID tells them apart.
        /// </summary>
        public static class Journal
        {
            public static PropertyKey Contacts
            {
                get { return new PropertyKey(new Guid("dea7c82c-1d89-4a66-9427-a4e3debabcb1"), 100); }
            }

            public static PropertyKey EntryType
            {
                get { return new PropertyKey(new Guid("95beb1fc-326d-4644-b396-cd3ed90e6ddf"), 100); }
            }
        }

        /// <summary>
        /// All ten members share one GUID and together use every identifier from 200 to 209.
        /// Another key on this GUID would need a number outside that range to avoid repeating an
        /// existing pair.
        /// </summary>
        public static class LOGON
        {
            public static PropertyKey AuthenticationPackage
            {
                // AuthenticationPackage is (705d8364…, 201), one above LUID at 200 and one below
                // TSSession at 202.
                get { return new PropertyKey(new Guid("705d8364-7547-468c-8c88-84860bcbed4c"), 201); }
            }

            public static PropertyKey ClientName
            {
                get { return new PropertyKey(new Guid("705d8364-7547-468c-8c88-84860bcbed4c"), 207); }
            }

            public static PropertyKey DnsDomainName
            {
                get { return new PropertyKey(new Guid("705d8364-7547-468c-8c88-84860bcbed4c"), 205); }
            }

            public static PropertyKey LUID
            {
                get { return new PropertyKey(new Guid("705d8364-7547-468c-8c88-84860bcbed4c"), 200); }
            }

            public static PropertyKey LogonServer
            {
                get { return new PropertyKey(new Guid("705d8364-7547-468c-8c88-84860bcbed4c"), 204); }
            }

            public static PropertyKey LogonTime
            {
                get { return new PropertyKey(new Guid("705d8364-7547-468c-8c88-84860bcbed4c"), 203); }
            }

            public static PropertyKey Status
            {
                get { return new PropertyKey(new Guid("705d8364-7547-468c-8c88-84860bcbed4c"), 209); }
            }

            public static PropertyKey TSSession
            {
                get { return new PropertyKey(new Guid("705d8364-7547-468c-8c88-84860bcbed4c"), 202); }
            }

            public static PropertyKey UPN
            {
                get { return new PropertyKey(new Guid("705d8364-7547-468c-8c88-84860bcbed4c"), 206); }
            }

            public static PropertyKey WinStationName
            {
                get { return new PropertyKey(new Guid("705d8364-7547-468c-8c88-84860bcbed4c"), 208); }
            }
        }

        /// <summary>
        /// Seven keys share the GUID beginning 0ded77b3, with identifiers 2, 3, 6, 7, 8, 10 and 21.
        /// Order has the lowest and WinStoreCategoryId the highest.
        /// </summary>
        public static class Launcher
        {
            public static PropertyKey AppState
            {
                get { return new PropertyKey(new Guid("0ded77b3-c614-456c-ae5b-285b38d7b01b"), 7); }
            }
            
            public static PropertyKey GroupID
            {
                get { return new PropertyKey(new Guid("0ded77b3-c614-456c-ae5b-285b38d7b01b"), 3); }
            }

            public static PropertyKey Order
            {
                get { return new PropertyKey(new Guid("0ded77b3-c614-456c-ae5b-285b38d7b01b"), 2); }
            }

            public static PropertyKey SplashScreenImagePath
            {
                get { return new PropertyKey(new Guid("0ded77b3-c614-456c-ae5b-285b38d7b01b"), 10); }
            }

            /// <summary>
            /// TileSize (8) continues the run of ViewID (6) and AppState (7). SplashScreenImagePath
            /// follows at 10, and no member of this class takes 4, 5 or 9.
            /// </summary>
            public static PropertyKey TileSize
            {
                get { return new PropertyKey(new Guid("0ded77b3-c614-456c-ae5b-285b38d7b01b"), 8); }
            }
            
            public static PropertyKey ViewID
            {
                get { return new PropertyKey(new Guid("0ded77b3-c614-456c-ae5b-285b38d7b01b"), 6); }
            }

            public static PropertyKey WinStoreCategoryId
            {
                get { return new PropertyKey(new Guid("0ded77b3-c614-456c-ae5b-285b38d7b01b"), 21); }
            }
        }

        public static partial class LayoutPattern
        {
            /// <summary>
            /// The single key in this part of LayoutPattern uses identifier 500 on its own GUID.
            /// Only three Image keys in this file have larger numbers. Like every other key here,
            /// it is rebuilt on each read.
            /// </summary>
            public static PropertyKey ContentViewModeForBrowse
            {
                get { return new PropertyKey(new Guid("c9944a21-a406-48fe-8225-aec7e24c211b"), 500); }
            }
        }
    }
}
