using System;

namespace Melvitia.Common.Utilities.Interfaces;

public interface IConsole
{
    void WriteLine(string message);

    void WriteLineInColor(string message, ConsoleColor color);

    string? ReadLine();
}
