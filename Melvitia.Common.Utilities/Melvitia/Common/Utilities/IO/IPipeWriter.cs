using System;
using System.Threading.Tasks;

namespace Melvitia.Common.Utilities.IO;

public interface IPipeWriter
{
    System.IO.Stream AsStream(bool leaveOpen = false);

    ValueTask CompleteAsync(Exception? exception = null);
}
