using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Resources;
using System.Runtime.CompilerServices;
using JALVIREX.AddIns.Contracts;
using JALVIREX.Providers.Contracts.SDK;

namespace JALVIREX.Providers.Contracts
{
    public interface IImageUtils
    {
        byte[] GetThumbnailAsBytes(string fileName, short maxDimensionSize, short quality);
        byte[] ScaleAndOptimize(byte[] bytes, short maxSize, bool allowScaleUp, short optQuality);
    }
}
