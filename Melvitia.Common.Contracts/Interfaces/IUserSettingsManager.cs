using Autodesk.Common.IO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Melvitia.Common.Contracts.Interfaces;

public interface IUserSettingsManager
{
    void AddOrUpdate<T>(string userSettingName, T value);
}
