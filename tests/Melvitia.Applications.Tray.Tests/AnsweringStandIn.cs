using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace Melvitia.Applications.Tray.Tests;

/// <summary>
/// A stand-in for an interface the code under test calls: each call is answered from a table by the method's name,
/// else with an empty answer (a completed task, an empty sequence, a default value).
/// </summary>
public class AnsweringStandIn : DispatchProxy
{
    private Dictionary<string, Func<object[], object>> _answers = new();

    public static T Create<T>(params (string Method, Func<object[], object> Answer)[] answers)
    {
        var proxy = Create<T, AnsweringStandIn>();
        var standIn = (AnsweringStandIn)(object)proxy!;
        foreach (var (method, answer) in answers)
        {
            standIn._answers[method] = answer;
        }
        return proxy;
    }

    /// <summary>
    /// Builds T through its one constructor, with a stand-in for each parameter that <paramref name="given"/> holds no
    /// value for.
    /// </summary>
    public static T Build<T>(params object[] given)
    {
        var create = typeof(AnsweringStandIn).GetMethod(nameof(Create))!;
        var ctor = typeof(T).GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Single();
        var args = ctor.GetParameters().Select(p => given.FirstOrDefault(p.ParameterType.IsInstanceOfType)
            ?? create.MakeGenericMethod(p.ParameterType).Invoke(null, new object[] { Array.Empty<(string, Func<object[], object>)>() })).ToArray();
        return (T)ctor.Invoke(args);
    }

    protected override object? Invoke(MethodInfo targetMethod, object[] args)
    {
        if (_answers.TryGetValue(targetMethod.Name, out var answer))
        {
            return answer(args);
        }
        var type = targetMethod.ReturnType;
        if (type == typeof(void))
        {
            return null;
        }
        if (type == typeof(Task))
        {
            return Task.CompletedTask;
        }
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>))
        {
            return Array.CreateInstance(type.GetGenericArguments()[0], 0);
        }
        return type.IsValueType ? Activator.CreateInstance(type) : null;
    }
}
