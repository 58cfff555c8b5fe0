namespace Autodesk.Model.Results
{
    /// <summary>
    /// Result of CreateBucket call.
    /// </summary>
    public class CreateBucketResult : GetBucketInfoResult
    {
        public CreateBucketResult() { }
        /// <summary>
        /// Parsing is inherited, so the reply is read as a GetBucketInfoResponse.
        /// </summary>
        public CreateBucketResult(Result objResult):base(objResult)
        {
           
        }
    }
}
