using Autodesk.Extensions;
using System;
using System.Collections.Generic;

namespace Autodesk.WipDm.Client.Entities
{
    /// <summary>
    /// Keeps the folder entries whose property compares as asked.
    /// </summary>
    public class QueryFolderContentsFilterCriteria
    {
        public QueryFolderContentsOperator Operator { get; set; }

        public PropertyDescriptor Property { get; set; }

        public string Value { get; set; }
    }
}
