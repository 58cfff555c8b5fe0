/*
 * Maps a file extension to a content-type string. FromExtension normalizes the extension and looks
 * it up in a static, case-insensitive table. Anything the table does not list falls back to
 * "application/others". The table is built once, when the type is first used, and is only read
 * after that. Many extensions share coarse values such as "application/image" or
 * "application/vnd.autodesk.cad", so a result often names a category of file rather than one
 * precise format. The internal constants repeat several table values so that other code in this
 * assembly can compare a lookup result against a name instead of a literal.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Melvitia.Connector.Forge.Common.A360
{
    /// <summary>
    /// Holds no per-instance state. Nothing in this class writes to the table after its initializer
    /// runs, so calls to FromExtension only ever read it.
    /// </summary>
    public static class A360MimeType
    {
        /// <summary>
        /// Same string as the table value for the "fusion360" extension, so
        /// FromExtension("fusion360") equals this constant.
        /// </summary>
        internal const string Fusion360 = "application/vnd.autodesk.fusion360";
        /// <summary>
        /// Same string as the table value for "f3d". The "f3z" archive extension maps to a
        /// different value and so does not match this constant.
        /// </summary>
        internal const string F3D = "application/vnd.autodesk.f3d";
        /// <summary>
        /// Matches the table value for the "fdoc360" extension, not for any extension named
        /// "fusiondoc", which the table does not contain.
        /// </summary>
        internal const string FusionDoc = "application/vnd.autodesk.fusiondoc";
        /// <summary>
        /// Matches the table value for "f2t".
        /// </summary>
        internal const string FusionDrawingTemplate = "application/vnd.autodesk.fusiondrawingtemplate";
        /// <summary>
        /// Matches the value for the "fusionsch" key only. The shorter "fsch" key maps to
        /// "application/vnd.autodesk.fsch", so FromExtension("fsch") never equals this constant.
        /// </summary>
        internal const string FusionEagleSchematicDesign = "application/vnd.autodesk.fusionsch";
        /// <summary>
        /// Matches the value for "fusionbrd". "fbrd" maps to "application/vnd.autodesk.fbrd" and
        /// "brd" maps to "application/vnd.autodesk.eagle.brd", so neither compares equal to this
        /// constant.
        /// </summary>
        internal const string FusionEagleBoardDesign = "application/vnd.autodesk.fusionbrd";
        /// <summary>
        /// Matches the value for "fusionprj". "fprj" maps to "application/vnd.autodesk.fprj"
        /// instead.
        /// </summary>
        internal const string FusionEagleProjectFile = "application/vnd.autodesk.fusionprj";
        /// <summary>
        /// Keys are extensions without a leading dot. The OrdinalIgnoreCase comparer makes "DWG"
        /// and "dwg" the same key. The collection initializer adds each pair in turn, so a
        /// duplicate key, including one that differs only in case, throws ArgumentException during
        /// type initialization. That failure surfaces as TypeInitializationException on first use
        /// and breaks every lookup, so any new entry must be unique ignoring case. Keys are used
        /// exactly as written, including "x_b" and "x_t" with underscores. The "others" key maps to
        /// the same string as the fallback, so it gives the same result as an unknown extension.
        /// </summary>
        private static Dictionary<string, string> mimeTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                {"123dx", "application/vnd.autodesk.cad"}, //123D Convert
                {"3dm", "application/vnd.autodesk.rhinoceros"}, //Rhino
                {"3ds", "application/vnd.autodesk.3dsmax"}, //3dsmax
                {"3g2", "application/video"},
                {"3gp", "application/video"},
                {"a", "application/vnd.autodesk.cad"}, //CATIA ASSEMBLY
                {"aac", "application/audio"},
                {"abs", "application/audio"},
                {"afe", "application/vnd.autodesk.forceeffect"},
                {"afef", "application/vnd.autodesk.forceeffect"},
                {"afem", "application/vnd.autodesk.forceeffect"},
                {"aif", "application/audio"},
                {"aifc", "application/audio"},
                {"aiff", "application/audio"},
                {"art", "application/image"},
                {"asf", "application/video"},
                {"asm", "application/vnd.autodesk.solidworks.assembly"},
                {"asx", "application/video"},
                {"au", "application/audio"},
                {"avi", "application/video"},
                {"avx", "application/video"},
                {"bat", "application/binary"},
                {"bin", "application/binary"},
                {"bmp", "application/image"},
                {"box", "application/txt"},
                {"brd", "application/vnd.autodesk.eagle.brd"},
                {"bz", "application/archive"},
                {"cam360", "application/vnd.autodesk.cam"},
                {"catpart", "application/vnd.autodesk.catia.part"},
                {"catproduct", "application/vnd.autodesk.catia.assembly"},
                {"cgr", "application/vnd.autodesk.catia.part"},
                {"collaboration", "application/vnd.autodesk.cad"},
                {"csv", "application/spreadsheet"},
                {"dae", "application/vnd.autodesk.cad"}, //Collada
                {"dat", "application/vnd.autodesk.cad"},
                {"ddx", "application/vnd.autodesk.cad"}, //AutoCAD Dynamic Blck Content
                {"ddz", "application/vnd.autodesk.cad"}, //AutoCAD Dynamic Blck Container
                {"dgk", "application/vnd.autodesk.cad"}, //DGK
                {"dgn", "application/vnd.autodesk.cad"}, //Micro Station Design File
                {"dib", "application/image"},
                {"divx", "application/video"},
                {"dlv3", "application/vnd.autodesk.catia.part"},
                {"dmt", "application/vnd.autodesk.cad"},
                {"dng", "application/vnd.autodesk.cad"},
                {"doc", "application/doc"},
                {"docm", "application/doc"},
                {"docx", "application/doc"},
                {"dot", "application/doc"},
                {"dotm", "application/doc"},
                {"dotx", "application/doc"},
                {"dv", "application/video"},
                {"dvi", "application/video"},
                {"dwf", "application/vnd.autodesk.autocad.dwf"}, //Auto CAD
                {"dwfx", "application/vnd.autodesk.autocad.dwfx"},
                {"dwg", "application/vnd.autodesk.autocad.dwg"},
                {"dwgx", "application/vnd.autodesk.cad"},
                {"dwt", "application/vnd.autodesk.autocad"},
                {"dxf", "application/vnd.autodesk.dxf"},
                {"emodel", "application/vnd.autodesk.cad"},
                {"exe", "application/binary"},
                {"exif", "application/image"},
                {"exp", "application/vnd.autodesk.catia.part"},
                {"f2d", "application/vnd.autodesk.f2d"},
                {"f2t", "application/vnd.autodesk.fusiondrawingtemplate"},
                {"f3d", "application/vnd.autodesk.f3d"},
                {"f3z", "application/vnd.autodesk.fusion360archive"},
                {"f4v", "application/video"},
                {"fbx", "application/vnd.autodesk.cad"},
                {"fbrd", "application/vnd.autodesk.fbrd"},
                {"fdoc360", "application/vnd.autodesk.fusiondoc"},
                {"flc", "application/video"},
                {"fli", "application/video"},
                {"flv", "application/video"},
                {"fprj", "application/vnd.autodesk.fprj"},
                {"fsch", "application/vnd.autodesk.fsch"},
                {"fusion360", "application/vnd.autodesk.fusion360"},
                {"fusionbrd", "application/vnd.autodesk.fusionbrd"},
                {"fusionprj", "application/vnd.autodesk.fusionprj"},
                {"fusionsch", "application/vnd.autodesk.fusionsch"},
                {"g", "application/vnd.autodesk.ProE"}, //Pro/E & Creo Direct part
                {"gbxml", "application/vnd.autodesk.cad"},
                {"gif", "application/image"},
                {"glb", "application/vnd.autodesk.cad"},
                {"gltf", "application/vnd.autodesk.cad"},
                {"gz", "application/archive"},
                {"htm", "application/others"},
                {"html", "application/others"},
                {"iam", "application/vnd.autodesk.inventor.assembly"},
                {"idw", "application/vnd.autodesk.cad"},
                {"ief", "application/image"},
                {"ifc", "application/vnd.autodesk.cad"},
                {"ige", "application/vnd.autodesk.iges"},
                {"iges", "application/vnd.autodesk.iges"},
                {"igs", "application/vnd.autodesk.iges"},
                {"instruction", "application/vnd.autodesk.cad"},
                {"instructionx", "application/vnd.autodesk.cad"},
                {"ipj", "application/vnd.autodesk.inventor.ipj"}, //Inventor
                {"ipt", "application/vnd.autodesk.inventor.part"},
                {"iso", "application/archive"},
                {"iwm", "application/vnd.autodesk.cad"}, //Implanner Drawigs
                {"jar", "application/archive"},
                {"jfif", "application/image"},
                {"jpe", "application/image"},
                {"jpeg", "application/image"},
                {"jpg", "application/image"},
                {"jt", "application/vnd.autodesk.siemens"},
                {"kar", "application/audio"},
                {"lagoa", "application/vnd.autodesk.lagoa"},
                {"lll", "application/vnd.autodesk.cad"},
                {"log", "application/vnd.autodesk.cad"},
                {"m3u", "application/audio"},
                {"mac", "application/image"},
                {"max", "application/max"},
                {"mht", "application/others"},
                {"mhtml", "application/others"},
                {"mid", "application/audio"},
                {"midi", "application/audio"},
                {"model", "application/vnd.autodesk.catia.part"},
                {"mov", "application/video"},
                {"movie", "application/video"},
                {"mp1", "application/audio"},
                {"mp2", "application/audio"},
                {"mp3", "application/audio"},
                {"mp4", "application/video"},
                {"mpa", "application/audio"},
                {"mpe", "application/video"},
                {"mpeg", "application/video"},
                {"mpega", "application/audio"},
                {"mpf", "application/vnd.autodesk.cad"},
                {"mpg", "application/video"},
                {"mpv2", "application/video"},
                {"msr", "application/vnd.autodesk.cad"},
                {"n", "application/image"},
                {"neu", "application/vnd.autodesk.ProE"}, //Pro/E
                {"number", "application/spreadsheet"},
                {"nwc", "application/vnd.autodesk.navisworks"},
                {"nwd", "application/vnd.autodesk.navisworks"},
                {"obj", "application/vnd.autodesk.wavefront.assembly"},
                {"odp", "application/ppt"},
                {"ods", "application/spreadsheet"},
                {"odt", "application/doc"},
                {"ogg", "application/video"},
                {"one", "application/others"},
                {"onetoc2", "application/others"},
                {"osb", "application/vnd.autodesk.cad"},
                {"others", "application/others"},
                {"par", "application/vnd.autodesk.cad"},
                {"pbm", "application/image"},
                {"pcbdata", "application/vnd.autodesk.cad"},
                {"pct", "application/image"},
                {"pdf", "application/pdf"},
                {"pgm", "application/image"},
                {"pic", "application/image"},
                {"pict", "application/image"},
                {"pls", "application/audio"},
                {"pmlprj", "application/vnd.autodesk.cad"},
                {"pmlprjz", "application/vnd.autodesk.cad"},
                {"png", "application/image"},
                {"pnm", "application/image"},
                {"pot", "application/ppt"},
                {"potm", "application/ppt"},
                {"potx", "application/ppt"},
                {"ppa", "application/ppt"},
                {"ppm", "application/image"},
                {"pps", "application/ppt"},
                {"ppsm", "application/ppt"},
                {"ppsx", "application/ppt"},
                {"ppt", "application/ppt"},
                {"pptm", "application/ppt"},
                {"pptx", "application/ppt"},
                {"prn", "application/spreadsheet"},
                {"props", "application/txt"},
                {"prt", "application/vnd.autodesk.solidworks.part"},
                {"ps", "application/pdf"},
                {"psd", "application/image"},
                {"psm", "application/vnd.autodesk.cad"},
                {"psmodel", "application/vnd.autodesk.cad"}, // ProStructures
                {"pub360", "application/vnd.autodesk.fusionpub"},
                {"qt", "application/video"},
                {"qti", "application/image"},
                {"qtif", "application/image"},
                {"ra", "application/audio"},
                {"rar", "application/archive"},
                {"ras", "application/image"},
                {"raw", "application/image"},
                {"rcp", "application/vnd.autodesk.recap"},
                {"rcps", "application/vnd.autodesk.cad"},
                {"rgb", "application/image"},
                {"rm", "application/video"},
                {"rtf", "application/doc"},
                {"rva", "application/vnd.autodesk.cad"},
                {"rvt", "application/vnd.autodesk.revit"},
                {"rvtx", "application/vnd.autodesk.r360"},
                {"sab", "application/vnd.autodesk.cad"},
                {"sat", "application/vnd.autodesk.cad"},
                {"sch", "application/vnd.autodesk.eagle.sch"},
                {"session", "application/vnd.autodesk.catia.part"},
                {"sh", "application/binary"},
                {"sim", "application/vnd.autodesk.simulation360"},
                {"sim360", "application/vnd.autodesk.simulation360"},
                {"simstudy", "application/vnd.autodesk.cad"},
                {"simulation360", "application/vnd.autodesk.sim360"},
                {"skp", "application/vnd.autodesk.sketchup"},
                {"sldasm", "application/vnd.autodesk.solidworks.assembly"},
                {"sldprt", "application/vnd.autodesk.solidworks.part"},
                {"slk", "application/spreadsheet"},
                {"smb", "application/vnd.autodesk.cad"},
                {"smf", "application/audio"},
                {"smt", "application/vnd.autodesk.cad"},
                {"snd", "application/audio"},
                {"sql", "application/txt"},
                {"sta", "application/vnd.autodesk.cad"},
                {"ste", "application/vnd.autodesk.step"},
                {"step", "application/vnd.autodesk.step"},
                {"stl", "application/vnd.autodesk.3dsystem"},
                {"stla", "application/vnd.autodesk.3dsystem"},
                {"stlb", "application/vnd.autodesk.3dsystem"},
                {"stp", "application/vnd.autodesk.step"},
                {"stpz", "application/vnd.autodesk.cad"},
                {"svg", "application/image"},
                {"svgz", "application/image"},
                {"swf", "application/others"},
                {"sxc", "application/spreadsheet"},
                {"sxi", "application/ppt"},
                {"sxw", "application/doc"},
                {"tar", "application/archive"},
                {"tgz", "application/archive"},
                {"tif", "application/image"},
                {"tiff", "application/image"},
                {"tika", "application/txt"},
                {"txt", "application/txt"},
                {"ulw", "application/audio"},
                {"vpb", "application/vnd.autodesk.cad"},
                {"vtfx", "application/vnd.autodesk.cad"},
                {"vue", "application/vnd.autodesk.cad"},
                {"wav", "application/audio"},
                {"wbmp", "application/image"},
                {"webm", "application/video"},
                {"wire", "application/vnd.autodesk.cad"},
                {"wmv", "application/video"},
                {"wps", "application/txt"},
                {"wsa", "application/vnd.autodesk.cad"},
                {"xas", "application/vnd.autodesk.ProE"},
                {"xbm", "application/image"},
                {"xla", "application/spreadsheet"},
                {"xlam", "application/spreadsheet"},
                {"xll", "application/spreadsheet"},
                {"xls", "application/spreadsheet"},
                {"xlsb", "application/spreadsheet"},
                {"xlsm", "application/spreadsheet"},
                {"xlsx", "application/spreadsheet"},
                {"xlt", "application/spreadsheet"},
                {"xltm", "application/spreadsheet"},
                {"xltx", "application/spreadsheet"},
                {"xlw", "application/spreadsheet"},
                {"xml", "application/others"},
                {"xpm", "application/image"},
                {"xpr", "application/vnd.autodesk.ProE"}, //Pro/E & Creo Direct assembly
                {"xwd", "application/image"},
                {"x_b", "application/vnd.autodesk.parasolid"}, //Parasolid File
                {"x_t", "application/vnd.autodesk.parasolid"}, //Parasolid File
                {"zip", "application/archive"},
            };

        /// <summary>
        /// Accepts an extension with or without a leading dot and returns a non-null string for any
        /// non-null input. For example, ".DWG" becomes "dwg" and returns
        /// "application/vnd.autodesk.autocad.dwg". An empty string, a whole file name such as
        /// "part.dwg", or a compound extension such as "tar.gz" is not a key, so each returns
        /// "application/others". A null argument throws NullReferenceException from the ToLower
        /// call before any lookup happens.
        /// </summary>
        public static string FromExtension(String extension)
        {
            // Lowercasing with the invariant culture keeps culture-specific casing rules, such as
            // the Turkish dotted and dotless I, from changing the key. TrimStart removes every
            // leading dot, so "..stp" becomes "stp". Surrounding spaces are not trimmed, so " dwg"
            // does not match.
            var ext = extension.ToLower(CultureInfo.InvariantCulture).TrimStart('.');

            // Unknown keys take the else branch rather than the indexer. The indexer would throw
            // KeyNotFoundException for a missing key.
            if (mimeTypes.ContainsKey(ext))
                return mimeTypes[ext];
            else
                return "application/others";
        }
    }
}
