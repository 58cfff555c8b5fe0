/*
 * Answers whether running may proceed, paired with a disposable release handle.
 */
using System;
using Melvitia.Common.Utilities;

namespace Melvitia.Applications.Tray
{
    internal interface IIsOkToRunConstraint
    {
        (IDisposable releaseHandle, bool isOkToRun) IsOkToRun();
    }
}
