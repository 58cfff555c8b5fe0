/*
 * Result that also carries a thread number with its code and description.
 */
namespace Autodesk.Model.Results
{
    public class CreateChecksumResult : Result
    {
       public long ThreadNumber;
    }
}
