/*
 * Bit flags that choose which property groups are read or written; All has the value zero, so it
 * sets no bit.
 */
using System;

namespace DBXEngineWrapper
{
    [Flags]
    public enum FilePropertiesSet
    {
        All = 0x0,
        Block = 0x1,
        Dictionary = 0x2,
        Dwg = 0x4,
        DwgType = 0x8,
        General = 0x10,
        GeoSpatialData = 0x20,
        Summary = 0x40,
        Thumbnail = 0x80,
        Table = 0x100,
        UserDefined = 0x200
    }
}
