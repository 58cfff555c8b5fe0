/*
 * Declares four logging calls: information text, warning text, and errors given either as a string
 * or as an Exception.
 */
using System;

namespace Melvitia.Server.Core
{
    /// <summary>
    /// Operating system logger.
    /// </summary>
    public interface IOperatingSystemLogger
    {
        void Information(string informationToPost);

        void Warning(string warningToPost);

        void ErrorString(string errorToPost);

        void ErrorException(Exception exceptionToPost);
    }
}
