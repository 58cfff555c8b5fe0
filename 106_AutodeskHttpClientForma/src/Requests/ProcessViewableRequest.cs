using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;

namespace Autodesk.HttpClient.Forma.Requests
{
    public class ProcessViewableRequest
    {
        private readonly IEnumerable<string> _fileVersionUrnList;
        private readonly string _projectId;

        /// <summary>
        /// Both arguments must be non-null. A leading "b." on the project ID, in any case, is
        /// stripped, so "B.123" becomes "123".
        /// </summary>
        public ProcessViewableRequest(string projectId, IEnumerable<string> fileVersionUrnList)
        {
            if (projectId is null)
                throw new ArgumentNullException(nameof(projectId));
            
            //Remove the "b." from the project ID if it exists.
            if (projectId.StartsWith("b.", StringComparison.InvariantCultureIgnoreCase))
                _projectId = projectId.Substring(2);
            else
                _projectId = projectId;

            _fileVersionUrnList = fileVersionUrnList ?? throw new ArgumentNullException(nameof(fileVersionUrnList));
        }

        public string ProjectId => _projectId;

        public StringContent GetRequestContent()
        {
            var sb = new StringBuilder();
            sb.Append("{");
            sb.Append("\"urns\": [");
            // Each URN is inserted between quotes as is, without JSON escaping, and is followed by
            // a comma.
            foreach (var fileVersionUrn in _fileVersionUrnList)
            {
                sb.Append("\"" + fileVersionUrn + "\",");
            }

            // Removes the trailing comma after the last URN. With an empty list the last character
            // is "[", so the body is {"urns": []}.
            if (sb[sb.Length - 1] == ',')
                sb.Remove(sb.Length - 1, 1);
            sb.Append("]");
            sb.Append("}");
            var httpContent = new StringContent(sb.ToString(), Encoding.UTF8, "application/json");
            return httpContent;
        }
    }
}
