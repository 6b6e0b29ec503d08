/*
 * Copies entity data between EntitySystem instances by reflecting over the public array fields of
 * EntitySystem, treating each as indexed by entity id. DeepCopyEntity clones every slot and then
 * rebuilds the controller and AI for the target. ShallowCopyEntity moves slot values unchanged,
 * and TransferEntity also repoints the moved wrapper. CopySystem and CopyEntitiesWithMask take
 * fresh ids from NewEntity, so target ids generally differ from source ids.
 */
using System.Reflection;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Serialization;
using Microsoft.Xna.Framework;
using Shared.Entity.Base;
using Shared.Entity.Components;

namespace Shared.Entity;

public static class EntityCopyHelper
{
    /// <summary>
    /// Built once in the static constructor, so an array field added to EntitySystem is picked up
    /// by every copy method.
    /// </summary>
    private static readonly FieldInfo[] FieldInfos;

    static EntityCopyHelper()
    {
        var fields = new List<FieldInfo>(32);
        FieldInfo[] info = typeof(EntitySystem).GetFields();
        foreach (FieldInfo fieldInfo in info)
        {
            if (fieldInfo.FieldType.IsArray)
            {
                fields.Add(fieldInfo);
            }
        }

        FieldInfos = fields.ToArray();
    }

    public static void DeepCopyEntity(EntitySystem sourceSystem, int sourceId, EntitySystem targetSystem, int targetId,
        bool initializeControllers, bool ignoreControllers, CandideReflection reflection)
    {
        // Cloning every array slot can overwrite these target values with the source's, so they
        // are read first and written back after the loop.
        EntityWrapper wrapper = targetSystem.General[targetId].Wrapper;
        int incId = targetSystem.General[targetId].IncId;
        foreach (FieldInfo fi in FieldInfos)
        {
            Array sourceArray = (Array)fi.GetValue(sourceSystem)!;
            Array destinationArray = (Array)fi.GetValue(targetSystem)!;
            object sourceObject = sourceArray.GetValue(sourceId)!;
            object clonedObj = reflection.Clone(sourceObject);
            destinationArray.SetValue(clonedObj, targetId);
        }

        targetSystem.General[targetId].Wrapper = wrapper;
        targetSystem.General[targetId].IncId = incId;

        // With ignoreControllers set, only the cloned array data is kept, and no controller or AI
        // is built.
        if (ignoreControllers)
        {
            return;
        }

        // The controller is cloned for the target's wrapper and attached first, because the AI
        // below attaches to that new controller; both get fresh Parameters copied from the source.
        if (targetSystem.Mask[targetId].HasFlags(Component.Controller))
        {
            // Duplicate the controller instance
            targetSystem.ControllerComponent[targetId].Controller =
                sourceSystem.ControllerComponent[sourceId].Controller.Clone(wrapper);
            targetSystem.ControllerComponent[targetId].Controller!.AttachEntity(wrapper,
                new Parameters(sourceSystem.ControllerComponent[sourceId].Controller!.Parameters));
            AbstractAi sourceAiController = sourceSystem.ControllerComponent[sourceId].Ai;
            if (sourceAiController != null)
            {
                EntityControllerBase controller =
                    (EntityControllerBase)(object)targetSystem.ControllerComponent[targetId]
                        .Controller!;
                targetSystem.ControllerComponent[targetId].Ai =
                    CandideReflection.Instance.Clone<AbstractAi>(sourceAiController);
                targetSystem.ControllerComponent[targetId].Ai
                    ?.AttachEntityController(controller, new Parameters(sourceAiController.Parameters));
            }

            if (initializeControllers)
            {
                targetSystem.ControllerComponent[targetId].Controller!.EntityInitialize();
            }
        }
    }

    /// <summary>
    /// Nothing is cloned: reference-type elements end up shared by both systems, and the target
    /// slot keeps nothing of its own.
    /// </summary>
    public static void ShallowCopyEntity(EntitySystem source, int sourceId, EntitySystem target, int targetId)
    {
        foreach (FieldInfo fi in FieldInfos)
        {
            Array sourceArray = (Array)fi.GetValue(source)!;
            Array destinationArray = (Array)fi.GetValue(target)!;
            object sourceObject = sourceArray.GetValue(sourceId)!;
            destinationArray.SetValue(sourceObject, targetId);
        }
    }

    public static void TransferEntity(EntitySystem source, int sourceId, EntitySystem target, int targetId)
    {
        ShallowCopyEntity(source, sourceId, target, targetId);
        // The wrapper arrived with the source slot, so it is redirected to the target system and
        // id.
        target.General[targetId].Wrapper.System = target;
        target.General[targetId].Wrapper.Eid = targetId;
    }

    public static void CopySystem(EntitySystem source, EntitySystem target, CandideReflection reflection)
    {
        for (var i = 0; i < source.MaxEntities; i++)
        {
            // Slots with mask None count as empty.
            if (source.Mask[i] != Component.None)
            {
                int id = target.NewEntity();
                // A result of -1 means the target is full; copying stops, and the entities already
                // copied are kept.
                if (id == -1)
                {
                    WarningHelper.Warning($"Could not fully copy system, target is full. Ended at index {i}.");
                    return;
                }

                DeepCopyEntity(source, i, target, id, true, false, reflection);
            }
        }
    }

    public static void CopyEntitiesWithMask(EntitySystem source, EntitySystem target, Component mask,
        CandideReflection reflection)
    {
        for (var i = 0; i < source.MaxEntities; i++)
        {
            if (source.Mask[i].HasFlags(mask))
            {
                int id = target.NewEntity();
                if (id == -1)
                {
                    WarningHelper.Warning($"Could not fully entities, target is full. Ended at index {i}.");
                    return;
                }

                DeepCopyEntity(source, i, target, id, true, false, reflection);
            }
        }
    }
}
