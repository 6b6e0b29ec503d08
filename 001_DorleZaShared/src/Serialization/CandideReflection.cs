using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Runtime.CompilerServices;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Serialization.Resolvers;
using DorleZa.Shared.Serialization.TypeHandlers;

namespace DorleZa.Shared.Serialization;

/// <summary>
/// A reflection instance that, defines a list of serializers and handlers that will be applied when serializing.
/// This one is used by default, but it can be specialized to suit more specifc needs.
/// </summary>
public sealed class CandideReflection
{
    /// <summary>
    /// Shared default instance; its maps are plain dictionaries filled lazily on lookup.
    /// </summary>
    public static readonly CandideReflection Instance = new();

    public readonly Dictionary<System.Type, ITypeHandler> TypeHandlerMap =  new();
    public readonly Dictionary<System.Type, ITypeSerializer> SerializersMap =  new();
    /// <summary>
    /// Indexed by the one-byte type code, which must be below 131 or registration throws.
    /// </summary>
    public readonly ITypeSerializer[] Serializers =  new ITypeSerializer[131];
    public readonly List<ITypeHandler> WideTypeHandlers =  new();
    public readonly Dictionary<System.Type, object?> DefaultValuesMap =  new();
    public readonly Dictionary<(string, string), System.Type> TypeNameToTypeMap =  new();
    public readonly Dictionary<Assembly, string> AssemblyNameMap =  new();
    public readonly Dictionary<System.Type, System.Func<object>> EmptyCollectionGeneratorMap =  new();
    
    public readonly InvalidTypeHandler InvalidTypeHandler =  new();
    public readonly InterfaceTypeHandler InterfaceTypeHandler =  new();

    public CandideReflection()
    {
        Register(typeof(CandideReflection).Assembly);
    }

    /// <summary>
    /// Serializers are registered before handlers so that any serialized type without its own
    /// handler can fall back to a SimpleTypeHandler wrapping its serializer.
    /// </summary>
    public void Register(Assembly assembly)
    {
        var types = assembly.GetTypes();

        foreach (var type in types)
        {
            // Serializers without a parameterless constructor are skipped silently.
            if (!typeof(ITypeSerializer).IsAssignableFrom(type) || type.IsAbstract) continue;

            var ctor = ReflectionHelper.GetEmptyConstructor(type);
            if (ctor == null) continue;
            var activator = ReflectionHelper.GetActivator(ctor);
            var instance = (ITypeSerializer) activator.Invoke(Array.Empty<object>());

            if (instance.Type != null)
            {
                // Add throws if two serializers claim the same type; a repeated type code silently
                // replaces the earlier serializer.
                SerializersMap.Add(instance.Type, instance);
            }

            Serializers[instance.TypeCode] = instance;
        }

        foreach (var type in types)
        {
            if (!typeof(ITypeHandler).IsAssignableFrom(type) || type.IsAbstract) continue;
            // Left out here because the shared InvalidTypeHandler field is used instead.
            if(type == typeof(InvalidTypeHandler)) continue;

            var ctor = ReflectionHelper.GetEmptyConstructor(type);
            if (ctor == null) continue;
            var activator = ReflectionHelper.GetActivator(ctor);
            var instance = (ITypeHandler) activator.Invoke(Array.Empty<object>());

            // Handlers with no fixed Type are asked through CanHandle on lookup.
            if (instance.Type == null)
                WideTypeHandlers.Add(instance);
            else
                TypeHandlerMap.Add(instance.Type, instance);
        }

        foreach (var (key, serializer) in SerializersMap)
        {
            if (TypeHandlerMap.ContainsKey(key))
                continue;
            
            TypeHandlerMap.Add(key, new SimpleTypeHandler(serializer));
        }
    }

    public void Register(ITypeHandler typeHandler)
    {
        if (typeHandler.Type == null)
            WideTypeHandlers.Add(typeHandler);
        else
            TypeHandlerMap.Add(typeHandler.Type, typeHandler);
    }
    
    public void Register(ITypeSerializer serializer)
    {
        if (serializer.Type is { } type)
        {
            SerializersMap.Add(type, serializer);
            
            if (!TypeHandlerMap.ContainsKey(type))
                TypeHandlerMap.Add(type, new SimpleTypeHandler(serializer));
        }

        Serializers[serializer.TypeCode] = serializer;
    }

    /// <summary>
    /// Lookup order: exact map, then wide handlers, then tuples and key-value pairs, then System
    /// types, then a generic handler. A hit on a wide or generic handler is cached.
    /// </summary>
    public ITypeHandler GetTypeHandler(System.Type type)
    {
        if(TypeHandlerMap.TryGetValue(type, out var handler))
            return handler;

        foreach (var wide in WideTypeHandlers)
        {
            if (!wide.CanHandle(this, type)) continue;
            
            TypeHandlerMap.Add(type, wide);
            return wide;
        }

        // Tuple and KeyValuePair handlers are built fresh on every call and never cached.
        if (typeof(ITuple).IsAssignableFrom(type) || (type.IsGenericType && 
                                                      type.GetGenericTypeDefinition() == typeof(KeyValuePair<,>))) 
            return new GenericTypeHandler(this, type);

        // Fallback guards for invalid types in non-personal assemblies.
        if (type.Module.Name.StartsWith("System"))
            return InvalidTypeHandler;
        
        try
        {
            var generic = new GenericTypeHandler(this, type);
            TypeHandlerMap.Add(type, generic);
            return generic;
        }
        catch (Exception)
        {
            // A type the generic handler cannot build for falls back to the invalid handler; this
            // result is not cached, so the attempt is repeated next time.
            return InvalidTypeHandler;
        }
    }

    /// <summary>
    /// Clone the given object.
    /// Might not work with un-serializable objects.
    /// Only fields will be copied, not properties.
    /// </summary>
    /// <param name="value">The object to clone.</param>
    /// <returns>The clone</returns>
    [return: NotNullIfNotNull("value")]
    public object? Clone(object? value)
    {
        if (value == null) return null;
        
        var type = value.GetType();
        var handler = GetTypeHandler(type);
        return handler.Clone(this, value);
    }
    
    /// <summary>
    /// Clone the given object.
    /// Might not work with un-serializable objects.
    /// Only fields will be copied, not properties.
    /// </summary>
    /// <param name="value">The object to clone.</param>
    /// <typeparam name="TTarget">The type.</typeparam>
    /// <returns>The clone</returns>
    [return: NotNullIfNotNull("value")]
    public TTarget? Clone<TTarget>(TTarget? value) where TTarget : class
    {
        return (TTarget?) Clone((object?) value);
    }

    /// <summary>
    /// Copy all the fields of the source into the target.
    /// Won't work with derived types.
    /// </summary>
    /// <param name="target">The target to copy the fields into.</param>
    /// <param name="source">The source of fields.</param>
    /// <typeparam name="T"></typeparam>
    public void CopyFields<T>(T target, T source)
    {
        if (target == null) return;
        if (source == null) return;
            
        // The handler is chosen by target's runtime type, so a source of another runtime type may
        // not match its fields.
        var type = target.GetType();
        var handler = GetTypeHandler(type);
        handler.CopyFields(this, target, source!);
    }
    
    /// <summary>
    /// Get the serializer of the given type code.
    /// </summary>
    /// <param name="typeCode">The type code.</param>
    /// <returns>The serializer.</returns>
    public ITypeSerializer GetSerializer(byte typeCode) => Serializers[typeCode];

    /// <summary>
    /// Get the default value of type, i.e.:
    /// - null for any refrerence type
    /// - 0/default value for any value type
    /// Caches the call for future calls.
    /// </summary>
    /// <param name="type">The type to get the default value of.</param>
    /// <returns>The default value.</returns>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public object? GetDefaultValue(System.Type type)
    {
        if (DefaultValuesMap.TryGetValue(type, out var value))
            return value;
        value = ReflectionHelper.GetDefaultValue(type);
        DefaultValuesMap.Add(type, value);
        return value;
    }

    /// <summary>
    /// Cretes a empty instance of the given collection
    /// </summary>
    /// <param name="type">The type of the instance to create.</param>
    /// <returns>The empty collection instance.</returns>
    public object GetEmptyCollectionInstance(System.Type type)
    {
        if (EmptyCollectionGeneratorMap.TryGetValue(type, out var factory))
            return factory();

        // The factory is cached per type, so reflection runs once per collection type.
        factory = GetCreateEmptyCollectionInstance(type);
        EmptyCollectionGeneratorMap[type] = factory;
        return factory();
    }
    
    private static Func<object> GetCreateEmptyCollectionInstance(System.Type type)
    {
        System.Type underType;
        // The element type comes from an array's element type, else from the first generic
        // argument, else object.
        if(type.HasElementType)
            underType = type.GetElementType()!;
        else
            underType = type.GetGenericArguments().FirstOrDefault() ?? typeof(object);

        if (type.IsArray)
            return ()=> Array.CreateInstance(underType, 0);

        var newArray = Array.CreateInstance(underType, 0);
        
        var enumType = typeof(IEnumerable<>).MakeGenericType(underType);
        // Non-array collections need a constructor taking IEnumerable of the element type, and are
        // given an empty array; without such a constructor the activator cannot be built.
        var ctor = type.GetConstructor([enumType]);
        var activator = ReflectionHelper.GetActivator(ctor);

        return ()=> activator(newArray)!;
    }

    /// <summary>
    /// Retrieve a type instance from a name.
    /// Will fallback to search code code if the type was moved.
    /// Use public-acccesors (i.e. 1.0.3.0 instead of *) for this to perform better.
    /// Caches the call for future calls.
    /// </summary>
    /// <param name="typeFullName">The type name.</param>
    /// <param name="assemblyName">The assembly name.</param>
    /// <returns>The type instance.</returns>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public System.Type? GetTypeFromName(string typeFullName, string assemblyName)
    {
        var key = (typeFullName, assemblyName);
        if (TypeNameToTypeMap.TryGetValue(key, out var type))
            return type;

        var name = typeFullName + ", " + assemblyName;
        type = System.Type.GetType(name);

        // Legacy type fallback for cached files, that contains the full qualified CitizenModel on Node instead of Node<CitizenModel>.
        if (type == null)
        {
            // Maps the old CitizenModel namespace to its current one for files written before it
            // moved.
            var newName = typeFullName.Replace("ObteRa.Models.CitizenModel", "ObteRa.Models.Citizen.CitizenModel");
            if (newName != typeFullName)
                type = System.Type.GetType(newName + ", " + assemblyName);
        }

        if (type == null)
        {
            type = System.Type.GetType(name,
                MovedTypeResolver.FindAssembly,
                MovedTypeResolver.FindType,
                false);
        }

        // Failed lookups are cached as null too, so a missing type is resolved only once.
        TypeNameToTypeMap[key] = type;
        return type;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public System.Type? GetTypeFromName(string fullyQualifiedTypeName)
    {
        // An empty assembly part keeps these keys apart from the two-part overload's keys.
        var key = (fullyQualifiedTypeName, string.Empty);
        if (TypeNameToTypeMap.TryGetValue(key, out var type))
            return type;

        type = System.Type.GetType(fullyQualifiedTypeName);

        if (type == null)
        {
            type = System.Type.GetType(fullyQualifiedTypeName,
                MovedTypeResolver.FindAssembly,
                MovedTypeResolver.FindType,
                false);
        }

        TypeNameToTypeMap[key] = type;
        return type;
    }

    public string? GetAssemblyName(Assembly assembly)
    {
        if (AssemblyNameMap.TryGetValue(assembly, out var name)) return name;
        name = assembly.GetName().Name;
        AssemblyNameMap[assembly] = name;
        return name;
    }

    /// <summary>
    /// Replaces any existing handler for T, so it can be used to override auto-detected handling.
    /// </summary>
    public GenericTypeHandler Configure<T>()
    {
        var handler = new GenericTypeHandler(this, typeof(T));
        TypeHandlerMap[typeof(T)] = handler;
        return handler;
    }
}
