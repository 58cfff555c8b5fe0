using System;

namespace Autodesk.Common.Exceptions;

/// <summary>Checks that turn a missing value into an exception that names it.</summary>
public static class ExceptionUtils
{
    /// <summary>The value, when it isn't null.</summary>
    /// <exception cref="MissingDependencyException">The value is null; the message names it and the method.</exception>
    public static T GetNonNullOrThrow<T>(this T? value, string? valueName = null, string? methodName = null)
        where T : class =>
        value ?? throw new MissingDependencyException(valueName ?? typeof(T).Name, methodName);

    /// <inheritdoc cref="GetNonNullOrThrow{T}(T, string, string)"/>
    public static T GetNonNullOrThrow<T>(this T? value, string? valueName = null, string? methodName = null)
        where T : struct =>
        value ?? throw new MissingDependencyException(valueName ?? typeof(T).Name, methodName);

    /// <summary>The value, when it isn't null.</summary>
    /// <exception cref="MissingDependencyException">The value is null; the exception carries the given message.</exception>
    public static T GetNonNullOrThrowWithCustomMessage<T>(this T? value, string message)
        where T : class =>
        value ?? throw new MissingDependencyException(message);

    /// <summary>The value, when it isn't null.</summary>
    /// <exception cref="MissingDependencyException">The value is null; the message names it and the method and holds the given details.</exception>
    public static T GetNonNullOrThrowWithCustomMessage<T>(this T? value, string valueName, string message, string? methodName = null)
        where T : class =>
        value ?? throw new MissingDependencyException($"{new MissingDependencyException(valueName, methodName).Message} {message}");
}
