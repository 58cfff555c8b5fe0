/*
 * Serializes objects to indented XML text without a declaration, and defines the shape of a
 * redirections document. The root holds the last-save data, the old and new document locations,
 * and two lists of indexed redirections, each pairing an old and a new location. SerializeToString
 * writes through a writer whose WriteStartDocument does nothing, so no declaration appears.
 * FindRedirectionByIndex lets callers update an existing entry instead of adding a second one with
 * the same index.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace FRMWrapperUtils.XmlHelpers
{
    public static class CustomXmlSerialization
    {
        public static string SerializeToString(object toSerialize)
        {
            if (toSerialize == null)
                throw new ArgumentNullException("toSerialize");

            var nameSpace = new XmlSerializerNamespaces();
            // Mapping the empty prefix to the empty namespace keeps the serializer from adding its
            // default xsi and xsd declarations.
            nameSpace.Add("", "");
            // Built from the runtime type, because the parameter is typed only as object.
            var xmlSerializer = new XmlSerializer(toSerialize.GetType());
            using (var textWriter = new StringWriter(CultureInfo.InvariantCulture))
            {
                var xmlWriter = new XmlTextWriterFormattedNoDeclaration(textWriter);
                xmlSerializer.Serialize(xmlWriter, toSerialize, nameSpace);
                return textWriter.GetStringBuilder().ToString();
            }
        }
    }

    public class LastSave
    {
        [XmlAttribute(AttributeName = "revisionID")]
        public string RevisionID { get; set; }
        [XmlAttribute(AttributeName = "RedirectionRevID")]
        public string RedirectionRevID { get; set; }
    }

    public class Location
    {
        [XmlAttribute(AttributeName = "FullPath")]
        public string FullPath { get; set; }

        [XmlAttribute(AttributeName = "RelPath")]
        public string RelativePath { get; set; }

        [XmlAttribute(AttributeName = "LibraryName")]
        public string LibraryName { get; set; }


    }

    public class Redirection
    {
        [XmlAttribute(AttributeName = "Index")]
        public int Index { get; set; }
        public Location OldLoc { get; set; }
        public Location NewLoc { get; set; }
    }

    public class Redirections
    {
        /// <summary>
        /// XmlElement on the list writes each item directly as a child element with no wrapper; the
        /// empty name falls back to the member name.
        /// </summary>
        [XmlElement("")]
        public List<Redirection> Redirection { get; set; }
        [XmlAttribute]
        public int Count
        {
            // Computed from the list when writing, and 0 for a null list; the empty setter lets
            // reading accept the attribute and ignore it.
            get { return Redirection?.Count ?? 0; }
            set {; }
        }
    }
    [XmlRoot(ElementName = "Redirections")]
    public class RedirectionsOuterTag
    {
        public LastSave LastSave { get; set; }
        public Location OldLoc { get; set; }
        public Location NewLoc { get; set; }
        public Redirections DatabaseRedirections { get; set; }
        public Redirections DocumentRedirections { get; set; }
        [XmlAttribute]
        public string SchemaVersion { get; set; } = "1.0";

        /// <summary>
        /// Searches for a specific redirection by index
        /// </summary>
        /// <param name="redirectionIndex"></param>
        /// <param name="isDatabaseRedirection"></param>
        /// <returns></returns>
        public Redirection FindRedirectionByIndex(int redirectionIndex, bool isDatabaseRedirection)
        {
            // Picks the database or document list by the flag; a missing list gives null, and the
            // first entry with a matching index wins.
            Redirections redirections = isDatabaseRedirection ? this.DatabaseRedirections : this.DocumentRedirections;
            if (redirections == null || redirections.Redirection == null)
            {
                return null;
            }
            foreach (Redirection currentRedirection in redirections.Redirection)
            {
                if (currentRedirection.Index == redirectionIndex)
                {
                    return currentRedirection;
                }
            }
            return null;
        }
    }

    public class XmlTextWriterFormattedNoDeclaration : XmlTextWriter
    {
        public XmlTextWriterFormattedNoDeclaration(TextWriter writer)
            : base(writer)
        {
            this.Formatting = Formatting.Indented;
        }

        /// <summary>
        /// Left empty so no XML declaration is written at the start of the output.
        /// </summary>
        public override void WriteStartDocument()
        {
        }
    }
}
