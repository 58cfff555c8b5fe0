/*
 * Bit flags whose values combine with bitwise OR; None is zero and Checkable is the single defined
 * bit.
 */
using System;

namespace Melvitia.Applications.Tray.Commands
{
    [Flags]
    enum RenderedCommandOptions
    {
        None = 0,
        Checkable = 1,
    }
}
