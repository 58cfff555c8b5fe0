/*
 * Lists the drawing kinds that a file-type query can report, with Unrecognized as zero.
 */
namespace DBXEngineWrapper
{
    public enum DwgFileType
    {
        Unrecognized = 0,
        Acad = 1,
        AcadSynergy = 2,
        Ace = 3,
        Inventor = 4,
        Acm = 5,
        Mdt = 6,
        Civil3d = 7
    }
}
