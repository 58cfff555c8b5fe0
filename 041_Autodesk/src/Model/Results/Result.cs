/*
 * Base result with a numeric code and a description; ToString serializes the runtime object, so
 * subclass fields also appear in the JSON.
 */
namespace Autodesk.Model.Results
{
    public class Result {
        public long Code;
        public override string ToString()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }
        public string Description = "";
    }
}
