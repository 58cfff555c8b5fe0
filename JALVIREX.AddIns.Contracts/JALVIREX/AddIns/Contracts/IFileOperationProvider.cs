/*
 * Declares a provider contract that exposes file reference and file property services.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace JALVIREX.AddIns.Contracts
{
    public interface IFileOperationProvider
    {
        IFileReferenceService FileReferenceService { get; }
        IFilePropertyService FilePropertyService { get; }
        /// <summary>
        /// Hands the implementation its initialization context.
        /// </summary>
        void Initialize(IInitializationContext initContext);
    }
}
