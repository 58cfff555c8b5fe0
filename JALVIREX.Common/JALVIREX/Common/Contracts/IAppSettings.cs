using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace JALVIREX.Common.Contracts
{
    public interface IAppSettings
    {
        bool VerboseLogging { get; }
        IEnumerable<string> GetAllKeys();
        string GetAppSettingValue(string key);
        string GetOptionalAppSettingValue(string key);
    }
}
