using System;
using Melvitia.Common.Utilities.Interfaces;


namespace Melvitia.Server.Core.Utils
{
    /// <summary>
    /// Meta data on the current api call.
    /// </summary>
    internal class WcfServiceMethodData : IAdpApiCallInfo
    {
        /// <summary>
        /// Defaults mark the caller and operation as unknown (-1) until BeforeCall fills them in.
        /// </summary>
        private WcfServiceMethodData()
        {
            BeginRequestDateTime = DateTime.UtcNow;
            CallingProcessId = -1;
            ServiceOperationIndex = -1;
            AlternateProcessName = null;
            InternalSource = null;
        }

        public static WcfServiceMethodData GetNew()
        {
            return GetWcfServiceMethodData(true);
        }

        public static void Set(WcfServiceMethodData data)
        {
            CallContextUtils.SetCallContextData(data);
        }

        public static WcfServiceMethodData Get()
        {
            return GetWcfServiceMethodData(false);
        }

        /// <summary>
        /// Any exception from the call context is swallowed and null is returned, so callers must
        /// handle null.
        /// </summary>
        private static WcfServiceMethodData GetWcfServiceMethodData(bool getNew)
        {
            WcfServiceMethodData data = null;
            try
            {
                if (getNew)
                {
                    data = new WcfServiceMethodData();
                    CallContextUtils.SetCallContextData(data);
                }
                else
                {
                    data = CallContextUtils.GetCallContextData<WcfServiceMethodData>();
                }
            }
            catch { /* irrelevant */ }
            return data;
        }

        #region IAdpApiCallInfo members

        /// <summary>
        /// Gets or sets UTC time for when api call method began executing.
        /// 
        /// Note:  does not include, for example, marshalling expense.
        /// </summary>
        public DateTime BeginRequestDateTime { get; private set; }

        /// <summary>
        /// Gets or sets UTC time for when api call method finished executing.
        /// 
        /// Note:  does not include, for example, marshalling expense.
        /// </summary>
        public DateTime EndRequestDateTime { get; set; }

        /// <summary>
        /// Gets duration between start and end of api call execution.
        /// </summary>
        public TimeSpan Duration
        {
            // Negative or meaningless until EndRequestDateTime is set; for example begin
            // 10:00:00.000 and end 10:00:00.250 give 250 ms.
            get { return EndRequestDateTime - BeginRequestDateTime; }
        }

        /// <summary>
        /// Gets or sets name of the api service.
        /// </summary>
        public string ServiceName { get; set; }

        /// <summary>
        /// Gets or sets namespace of the api service.
        /// </summary>
        public string ServiceNamespace { get; set; }

        /// <summary>
        /// Gets or sets abbreviation of the api service.
        /// </summary>
        public string ServiceAbbreviation { get; set; }

        /// <summary>
        /// Gets or sets abbreviation of the version of the api service.
        /// </summary>
        public string ServiceVersionAbbreviation { get; set; }

        /// <summary>
        /// Gets or sets index of the operation (must be unique within service contract - used for quick service initiation).
        /// </summary>
        public int ServiceOperationIndex { get; set; }

        /// <summary>
        /// Gets or sets name of the api method.
        /// </summary>
        public string MethodName { get; set; }

        /// <summary>
        /// Gets or sets process of the calling process.  -1 if unknown.
        /// </summary>
        public int CallingProcessId { get; set; }

        /// <summary>
        /// Gets or sets the name of an alternate process.
        /// </summary>
        public string AlternateProcessName { get; set; }

        /// <summary>
        /// Gets or sets the name of the internal source.
        /// </summary>
        public string InternalSource { get; set; }

        #endregion IAdpApiCallInfo members
    }
}
