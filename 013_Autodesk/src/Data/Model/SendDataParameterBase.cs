/*
 * Base for requests with a body: POST by default, and an empty body unless overridden.
 */
namespace Autodesk.Data.Model
{
    public class SendDataParameterBase : ParameterBase
    {
        public virtual string DataToSend { get { return ""; } }

        public override string HttpMethod { get { return "POST"; } }
    }
}
