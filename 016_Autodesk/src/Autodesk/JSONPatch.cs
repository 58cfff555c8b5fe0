/*
 * Holds a patch as plain public fields: creation and modification dates, a hash, block size,
 * process type, and instructions each naming an input index and byte range.
 */
using System.Security.Cryptography;
using Autodesk.Model.Results;
using Newtonsoft.Json;

namespace Autodesk
{
    public class JSONPatch
    {
        public string creationDate;
        public string lastModifiedDate;
        public string originalFileSha1;
        public int blockSize;
        public Signature.PrePostProcess processType;
        public JSONInstruction[] instructions;
    }

    public class JSONInstruction
    {
        public int inputFile;
        public long startPosition;
        public long length;
    }
}
