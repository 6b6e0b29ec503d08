/*
 * Builds compiled expression-tree delegates that call constructors, keeping the non-generic ones
 * in static dictionaries keyed by ConstructorInfo or Type so each is compiled once and reused.
 * CreateInstance goes through these activators for reference types and takes an uninitialised
 * object for value types. Default values of runtime types and fields across a class hierarchy are
 * also provided.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace DorleZa.Shared.Helpers;

public static class ReflectionHelper
{
    /// <summary>
    /// Holds parameterless activators per type; neither this nor Activators is ever cleared, so
    /// entries last for the process.
    /// </summary>
    private static readonly Dictionary<Type, SimpleObjectActivator> SimpleActivators =
        new Dictionary<Type, SimpleObjectActivator>();

    private static readonly Dictionary<ConstructorInfo, ObjectActivator> Activators =
        new Dictionary<ConstructorInfo, ObjectActivator>();

    public delegate object ObjectActivator(params object?[] args);
    public delegate T ObjectActivator<out T>(params object[]? args);
    public delegate object SimpleObjectActivator();
    
    public static ObjectActivator GetActivator(ConstructorInfo ctor)
    {
        if (Activators.TryGetValue(ctor, out var ret))
            return ret!;

        var paramsInfo = ctor.GetParameters();
        var param = Expression.Parameter(typeof(object[]), "args");
        var argsExp = new Expression[paramsInfo.Length];
        // Each argument becomes a cast of args[i] to its parameter type, so for ctor(int, string)
        // the delegate runs the constructor with (int)args[0] and (string)args[1]; a boxed value
        // of the wrong type throws InvalidCastException and too few arguments throw
        // IndexOutOfRangeException on invoke.
        for (var i = 0; i < paramsInfo.Length; i++)
        {
            var index = Expression.Constant(i);
            var paramType = paramsInfo[i].ParameterType;
            var paramAccessorExp = Expression.ArrayIndex(param, index);
            var paramCastExp = Expression.Convert(paramAccessorExp, paramType);

            argsExp[i] = paramCastExp;
        }

        Expression body = Expression.New(ctor, argsExp);
        // The delegate returns object, so a struct result needs an explicit boxing conversion for
        // the lambda to type-check.
        if (ctor.DeclaringType!.IsValueType)
        {
            body = Expression.Convert(body, typeof(object));
        }

        var lambda = Expression.Lambda<ObjectActivator>(body, param);

        var compiled = lambda.Compile();
        Activators[ctor] = compiled;
        return compiled;
    }

    /// <summary>
    /// The same argument casts, but the delegate returns T and is compiled on every call without a
    /// cache.
    /// </summary>
    public static ObjectActivator<T> GetActivator<T>(ConstructorInfo ctor)
    {
        var paramsInfo = ctor.GetParameters();
        var param = Expression.Parameter(typeof(object[]), "args");
        var argsExp = new Expression[paramsInfo.Length];
        for (var i = 0; i < paramsInfo.Length; i++)
        {
            var index = Expression.Constant(i);
            var paramType = paramsInfo[i].ParameterType;
            var paramAccessorExp = Expression.ArrayIndex(param, index);
            var paramCastExp = Expression.Convert(paramAccessorExp, paramType);

            argsExp[i] = paramCastExp;
        }

        var body = Expression.New(ctor, argsExp);
        var lambda = Expression.Lambda<ObjectActivator<T>>(body, param);

        var compiled = lambda.Compile();
        return compiled;
    }

    /// <summary>
    /// Binds the parameterless constructor, public or not, and caches the compiled delegate per
    /// type.
    /// </summary>
    public static SimpleObjectActivator GetActivator(Type type)
    {
        if (SimpleActivators.TryGetValue(type, out var ret))
            return ret;

        var ctor = GetEmptyConstructor(type);
        NewExpression body = Expression.New(ctor);
        var lambda = Expression.Lambda<SimpleObjectActivator>(body);

        var compiled = lambda.Compile();
        SimpleActivators[type] = compiled;
        return compiled;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static ConstructorInfo? GetEmptyConstructor(this Type type)
    {
        return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
            null, Type.EmptyTypes, null)!;
    }

    public static ObjectActivator GetActivator<T>()
        where T : class, new()
    {
        return GetActivator(GetEmptyConstructor(typeof(T))!);
    }
    
    public static object? CreateInstance(Type type)
    {
        // Value types get a zeroed instance with no constructor run; reference types go through
        // the cached activator and so need a parameterless constructor.
        if (type.IsValueType)
        {
            return FormatterServices.GetUninitializedObject(type);
        }
        
        return GetActivator(type).Invoke();
    }

    public static TTarget CreateInstance<TTarget>(Type type)
    {
        if (type.IsValueType)
        {
            return (TTarget)FormatterServices.GetUninitializedObject(type);
        }

        return (TTarget)GetActivator(type).Invoke();
    }

    /// <summary>
    /// Compiles a new lambda on each call; the result is null for reference types and the zero
    /// value for structs.
    /// </summary>
    public static T? GetDefaultValue<T>() => Expression.Lambda<Func<T>>(Expression.Default(typeof(T))).Compile().Invoke();

    public static object? GetDefaultValue(this Type type)
    {
        if (type == null) throw new ArgumentNullException(nameof(type));
        // default(type) is boxed to object, so typeof(int) gives a boxed 0 and typeof(string)
        // gives null.
        return Expression.Lambda<Func<object?>>(
            Expression.Convert(
                Expression.Default(type), typeof(object)
            )).Compile().Invoke();
    }
    
    public static IEnumerable<FieldInfo> GetAllFields(Type t) {
        if (t == null) {
            return Enumerable.Empty<FieldInfo>();
        }

        // DeclaredOnly makes each level return only its own fields, so walking BaseType gathers
        // private fields of base classes that one GetFields call would miss; the walk ends after
        // object, whose BaseType is null.
        var flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;
        return t.GetFields(flags).Concat(GetAllFields(t.BaseType));
    }
}
