using System.Reflection;
using Calratec.Entities;
using Calratec.World;
using ObteRa.Entities;
using DorleZa.Shared.EntityComponentStuff;
using DorleZa.Shared.Forms;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models;
using DorleZa.Shared.Serialization;
using DorleZa.Shared.Storage;
using Microsoft.Xna.Framework.Content;
using DorleZa.Shared.Attributes;
using Shared.Entity;
using Shared.Entity.Base;
using Shared.Entity.Components;

namespace Calratec.Database.Doodad;

/// <summary>
/// The doodads the client knows, read from the doodad database: every base doodad by id and by
/// name, and for each one that is an entity a template entity system holding that one entity,
/// built from the doodad's entity components. Entities are spawned by copying a template.
/// A doodad is complex when its entity has a controller; those are kept apart from the simple,
/// static ones when a world is loaded.
/// </summary>
public static class DoodadDatabaseManager
{
    public static readonly Dictionary<Guid, BaseDoodad> BaseDoodads = new();
    public static readonly Dictionary<string, Guid> Names = new();
    public static readonly Dictionary<Guid, EntitySystem> EntitySystems = new();

    /// <summary>
    /// The arrays of EntitySystem that hold a component, by the component's name: the array's
    /// name, and the name of its component type with any "Component" ending left off.
    /// </summary>
    private static readonly Dictionary<string, FieldInfo> ComponentArrays = typeof(EntitySystem)
        .GetFields(BindingFlags.Public | BindingFlags.Instance)
        .Where(field => field.FieldType.IsArray && field.FieldType.GetElementType()!.GetCustomAttribute<EntityComponentAttribute>() != null)
        .SelectMany(field => new[]
        {
            (field.Name, field),
            (StripComponent(field.FieldType.GetElementType()!.Name), field),
        })
        .DistinctBy(pair => pair.Item1)
        .ToDictionary(pair => pair.Item1, pair => pair.field);

    /// <summary>
    /// The server's controllers, by the name that a doodad's ServerController field gives them: the
    /// type's name in lower case, without a "controller" ending (as the client's are named).
    /// </summary>
    private static readonly Dictionary<string, Type> ServerControllerMap = typeof(ServerEntityDataManager).Assembly.GetTypes()
        .Where(type => !type.IsAbstract && type.IsSubclassOf(typeof(AbstractController)))
        .Select(type => (Key: type.Name.ToLowerInvariant(), Type: type))
        .Select(pair => (Key: pair.Key.EndsWith("controller") ? pair.Key[..^"controller".Length] : pair.Key, pair.Type))
        .DistinctBy(pair => pair.Key)
        .ToDictionary(pair => pair.Key, pair => pair.Type);

    /// <summary>
    /// Worlds and their doodads carry editor data the game does not read; it is kept as extra
    /// data so the files read whole.
    /// </summary>
    public static void ConfigureReflection(CandideReflection reflection)
    {
        reflection.Configure<WorldDoodad>()
            .SetExtraDataType<(string value, string key, Guid, string type, string damage, string radius)>();
        reflection.Configure<DorleZa.Shared.Models.World>()
            .SetExtraDataType<List<(string value, string key)>>();
    }

    /// <summary>
    /// Reads the database file name.cdb from the folder below the content root. A missing or
    /// unreadable database is reported and leaves the tables as they were.
    /// </summary>
    public static void LoadDoodadDatabase(ContentManager content, string folder, string name)
    {
        string path = Path.Combine(content.RootDirectory, folder, name + ".cdb");
        var database = DoodadDatabaseReader.ReadDatabase(path, Globals.GraphicsDevice, content, Globals.Reflection);
        if (database == null)
        {
            WarningHelper.Warning($"Could not read the doodad database '{path}'.");
            return;
        }

        foreach (var doodad in database.GuidMap.Values)
        {
            AddDoodad(doodad);
        }
    }

    public static void AddDoodad(BaseDoodad doodad)
    {
        BaseDoodads[doodad.Guid] = doodad;
        if (!string.IsNullOrEmpty(doodad.Name))
        {
            Names[doodad.Name] = doodad.Guid;
        }

        if (doodad.IsEntity)
        {
            EntitySystems[doodad.Guid] = CreateTemplate(doodad);
        }
    }

    /// <summary>
    /// The server's entity templates, made once, where the local server starts, from the same
    /// doodads as the client's: each doodad's components, with the server controller that its
    /// controller component names in place of the client's.
    /// </summary>
    public static void AddServerTemplates()
    {
        if (ServerEntityDataManager.EntitySystems.Count > 0)
        {
            return;
        }

        foreach (var doodad in BaseDoodads.Values.Where(doodad => doodad.IsEntity))
        {
            ServerEntityDataManager.EntitySystems[doodad.Guid] = CreateTemplate(doodad, server: true);
        }
    }

    /// <summary>
    /// The template entity of an entity doodad.
    /// </summary>
    public static bool TryGetEntityBaseData(Guid baseId, [System.Diagnostics.CodeAnalysis.NotNullWhen(true)] out EntityWrapper? entity)
    {
        entity = EntitySystems.TryGetValue(baseId, out var template) ? template.GetWrapper(0) : null;
        return entity != null;
    }

    /// <summary>
    /// Copies the template of the doodad into the system and gives the copy a new id; its
    /// controller, when it has one, is copied but not initialized. With checkId the new id is one
    /// no entity of the system has. Without ignoreControllers the copy gets its own controller;
    /// with it, the caller attaches one. Returns null for an unknown doodad or a full system.
    /// </summary>
    public static EntityWrapper? SpawnDoodad(Guid baseId, EntitySystem system, bool checkId = true, bool ignoreControllers = false)
    {
        if (!EntitySystems.TryGetValue(baseId, out var template))
        {
            WarningHelper.Warning($"No entity doodad with id {baseId}.");
            return null;
        }

        var entity = system.NewEntityWrapper();
        if (entity == null)
        {
            return null;
        }

        EntityCopyHelper.DeepCopyEntity(template, 0, system, entity.Eid, false, ignoreControllers, Globals.Reflection);

        Guid id = Guid.NewGuid();
        while (checkId && system.GetEntityById(id) != null)
        {
            id = Guid.NewGuid();
        }

        entity.Id = id;
        return entity;
    }

    /// <summary>
    /// How many of the world's doodads are entities, simple and complex apart.
    /// </summary>
    public static (int entityCount, int complexEntityCount) CountDoodads(DorleZa.Shared.Models.World world)
    {
        int simple = 0;
        int complex = 0;
        foreach (var doodad in world.Doodads)
        {
            if (!EntitySystems.TryGetValue(doodad.Base.Guid, out var template))
            {
                continue;
            }

            if (IsComplex(template))
            {
                complex++;
            }
            else
            {
                simple++;
            }
        }

        return (simple, complex);
    }

    public static void LoadNonComplexDoodads(ExteriorWorldData worldData)
    {
        LoadWorldDoodads(worldData.SharedWorld, worldData.EntitySystem, complex: false);
    }

    public static void LoadComplexDoodads(ExteriorWorldData worldData, EntitySystem system)
    {
        LoadWorldDoodads(worldData.SharedWorld, system, complex: true);
    }

    public static void LoadDoodads(World.World world)
    {
        LoadWorldDoodads(world.SharedWorld, world.EntitySystem, complex: null);
    }

    /// <summary>
    /// Spawns the world's entity doodads where they stand, each controller initialized there (as a
    /// spawned entity's is: an exterior's reads the building being updated); complex null takes
    /// both kinds.
    /// </summary>
    private static void LoadWorldDoodads(DorleZa.Shared.Models.World world, EntitySystem system, bool? complex)
    {
        foreach (var doodad in world.Doodads)
        {
            if (!EntitySystems.TryGetValue(doodad.Base.Guid, out var template))
            {
                continue;
            }

            if (complex != null && IsComplex(template) != complex)
            {
                continue;
            }

            var entity = SpawnDoodad(doodad.Base.Guid, system, checkId: false);
            if (entity == null)
            {
                WarningHelper.Warning($"No room left for doodad {doodad.Base.Name} in world {world.Name}.");
                return;
            }

            entity.Position = doodad.Position;
            entity.Direction = doodad.Direction;
            if (entity.Mask.HasFlags(Component.Controller))
            {
                entity.Controller.EntityInitialize();
            }
        }
    }

    private static bool IsComplex(EntitySystem template)
    {
        return template.Mask[0].HasFlags(Component.Controller);
    }

    /// <summary>
    /// One entity with the doodad's look and the values of its active entity components. The
    /// controller component names the controller and AI types and their parameters, on the server
    /// the server's controller.
    /// </summary>
    private static EntitySystem CreateTemplate(BaseDoodad doodad, bool server = false)
    {
        var system = new EntitySystem(1);
        var entity = system.NewEntityWrapper()!;
        int eid = entity.Eid;

        ref var general = ref system.General[eid];
        general.BaseGuid = doodad.Guid;
        general.Name = doodad.Name ?? doodad.Guid.ToString();
        general.EntityMesh = doodad.Mesh!;
        general.MeshOffset = doodad.MeshOffset;
        general.UsePositionBasedUvs = doodad.PositionBasedUvs;
        general.Color = Color.White;
        general.Visible = true;

        foreach (var (name, component) in doodad.EntityComponents)
        {
            if (!component.IsActive)
            {
                continue;
            }

            if (Enum.TryParse(StripComponent(name), out Component flag))
            {
                system.Mask[eid] |= flag;
            }

            if (name == "Controller")
            {
                SetController(system, eid, component, server);
            }
            else if (ComponentArrays.TryGetValue(name, out var arrayField) || ComponentArrays.TryGetValue(StripComponent(name), out arrayField))
            {
                SetFields((Array)arrayField.GetValue(system)!, eid, component);
            }
        }

        return system;
    }

    /// <summary>
    /// Copies each field value onto the component field of the same name when its type fits.
    /// </summary>
    private static void SetFields(Array array, int eid, EntityComponent component)
    {
        // A component that is a class (Gatherable) has no value until a doodad gives it one.
        object boxed = array.GetValue(eid) ?? Activator.CreateInstance(array.GetType().GetElementType()!)!;
        var type = boxed.GetType();
        foreach (var (fieldName, field) in component.Fields)
        {
            var target = type.GetField(fieldName, BindingFlags.Public | BindingFlags.Instance);
            if (target != null && field.Value != null && target.FieldType.IsInstanceOfType(field.Value))
            {
                target.SetValue(boxed, field.Value);
            }
        }

        array.SetValue(boxed, eid);
    }

    private static void SetController(EntitySystem system, int eid, EntityComponent component, bool server)
    {
        var entity = system.GetWrapper(eid)!;
        if (component.Fields.TryGetValue(server ? "ServerController" : "Controller", out var controllerField)
            && controllerField.Value is ControllerFormValue controllerValue
            && (server ? ServerControllerMap : ClientEntityControllerLoader.ControllerMap).TryGetValue(controllerValue.Name, out var controllerType))
        {
            var controller = (AbstractController)Activator.CreateInstance(controllerType)!;
            var parameters = new Parameters(controllerValue.Parameters);
            // A parameter that the doodad does not set takes the value the controller declares.
            foreach (var declared in controllerType.GetCustomAttributes<ControllerParameterAttribute>())
            {
                if (declared.DefaultValue != null && !parameters.Dictionary.ContainsKey(declared.Name))
                {
                    parameters.Dictionary[declared.Name] = Convert.ToString(declared.DefaultValue, System.Globalization.CultureInfo.InvariantCulture)!;
                }
            }

            controller.AttachEntity(entity, parameters);
            system.ControllerComponent[eid].Controller = controller;

            if (!server && component.Fields.TryGetValue("Ai", out var aiField)
                && aiField.Value is ControllerFormValue aiValue
                && ClientEntityControllerLoader.AiMap.TryGetValue(aiValue.Name, out var aiType)
                && controller is EntityControllerBase entityController)
            {
                var ai = (AbstractAi)Activator.CreateInstance(aiType)!;
                ai.AttachEntityController(entityController, new Parameters(aiValue.Parameters));
                system.ControllerComponent[eid].Ai = ai;
            }
        }
        else
        {
            system.Mask[eid] &= ~Component.Controller;
        }
    }

    private static string StripComponent(string name)
    {
        return name.EndsWith("Component", StringComparison.Ordinal) ? name[..^"Component".Length] : name;
    }
}
