/*
 * Stores every projectile as a slot index into parallel component arrays, with a per-slot
 * ProjectileMask telling which components are live; a None mask marks the slot as free. Slots are
 * claimed by NewProjectile and released by RemoveProjectile. Once per frame, ApplyUpdateSystems
 * finds the highest occupied slot and ages live projectiles. It then runs spell updates, movement,
 * bounds removal, entity and terrain collision, animation and area ticks in that order, and
 * finally removes projectiles past their lifetime. Hits are filtered by the spell's hit flags,
 * factions and the per-projectile whitelist before Cast.Hit is called.
 */
using System;
using System.Collections.Generic;
using DorleZa.Shared.Collision;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Serialization.Attributes;
using Microsoft.Xna.Framework;
using Shared.Collision;
using Shared.Combat.Spells.Casting;
using Shared.Entity;
using Shared.Entity.Components;
using Shared.Interfaces.Projectiles;
using Shared.Interfaces.World;
using Shared.Models.Spells;

namespace Shared.Combat.Projectiles;

public class ProjectileSystem
{
    [Unmanaged]
    public Guid WorldId;
    [Unmanaged]
    public IWorldHandler WorldHandler;
    [Unmanaged]
    public ISpellManagerBridge SpellManager;
    public readonly int MaxProjectileCount;
    /// <summary>
    /// One past the highest occupied slot found by the last ApplyUpdateSystems; the per-frame loops
    /// scan only below it.
    /// </summary>
    public int HighestActive;
    /// <summary>
    /// The highest index that may be occupied. NewProjectile raises it and each scan lowers it to
    /// HighestActive − 1, so a slot claimed between scans is still found.
    /// </summary>
    public int HighestActiveMaxPossible;
    public readonly ProjectileMask[] Mask;
    public readonly General[] General;
    public readonly Position[] Position;
    public readonly Velocity[] Velocity;
    public readonly Drawable[] Drawable;
    public readonly ProjectileCollision[] Collision;
    public readonly Cast[] Cast;
    public readonly AnimationComponent[] Animation;
    public readonly AreaOfEffect[] AoE;
    public readonly LightSourceComponent[] LightSourceComponent;
    public readonly MeshTransformComponent[] MeshTransform;
    public readonly Attachable[] Attachable;
    /// <summary>
    /// A scratch list shared by CheckCollision and UpdateAoe; each clears it before filling it.
    /// </summary>
    private readonly List<(EntityWrapper, CollisionData)> _reusableEntityCollisionList = [];

    public ProjectileSystem(int maxCount = 4192)
    {
        MaxProjectileCount = maxCount;
        Velocity = new Velocity[MaxProjectileCount];
        Drawable = new Drawable[MaxProjectileCount];
        Collision = new ProjectileCollision[MaxProjectileCount];
        Cast = new Cast[MaxProjectileCount];
        Animation = new AnimationComponent[MaxProjectileCount];
        AoE = new AreaOfEffect[MaxProjectileCount];
        LightSourceComponent = new LightSourceComponent[MaxProjectileCount];
        MeshTransform = new MeshTransformComponent[MaxProjectileCount];
        Attachable = new Attachable[MaxProjectileCount];

        General = new General[MaxProjectileCount];
        Position = new Position[MaxProjectileCount];
        Mask = new ProjectileMask[MaxProjectileCount];
    }
    
    /// <summary>
    /// Returns the lowest free slot after resetting its lifetime and extra collisions. It sets no
    /// mask bit, so the caller must set one, or the same slot is handed out again. When every slot
    /// is in use, it returns 0.
    /// </summary>
    public int NewProjectile()
    {
        for (var i = 0; i < MaxProjectileCount; i++)
        {
            if (Mask[i] != ProjectileMask.None) continue;
            
            General[i].TimeLived = 0;
            General[i].MaxLifeLength = 120;
            Collision[i].ExtraCollisions = null;
            if (HighestActiveMaxPossible < i)
            {
                HighestActiveMaxPossible = i;
            }
            return i;
        }
        return 0;
    }
    
    /// <summary>
    /// Only clears the mask; component data stays in the arrays until the slot is reused and
    /// overwritten.
    /// </summary>
    public virtual void RemoveProjectile(int id)
    {
        Mask[id] = ProjectileMask.None;
    }

    /// <summary>
    /// Removes the `space` longest-lived projectiles. The list is sorted by TimeLived, descending,
    /// and the counter drops before each removal, so space 2 removes two and space 0 removes none.
    /// </summary>
    public void FreeSpace(int space)
    {
        var projectileLifetimeList = new List<(int, float)>();
        for (var i = 0; i < MaxProjectileCount; i++)
        {
            if (Mask[i] > 0)
            {
                projectileLifetimeList.Add((i, General[i].TimeLived));
            }
        }
        
        //Sorts by time living
        projectileLifetimeList.Sort((x, y) => y.Item2.CompareTo(x.Item2));

        foreach (var projectile in projectileLifetimeList)
        {
            if (--space < 0)
            {
                return;
            }

            RemoveProjectile(projectile.Item1);
        }
    }

    public void MoveAll(Vector3 offset)
    {
        for (var i = 0; i < MaxProjectileCount; i++)
        {
            if (Mask[i].HasFlags(ProjectileMask.Position))
            {
                Position[i].Vector += offset;
            }
        }
    }
    
    public void ApplyUpdateSystems(GameTime gameTime)
    {
        var dt = (float)gameTime.ElapsedGameTime.TotalSeconds;
        
        // The rescan only goes up to HighestActiveMaxPossible. For example, if slots 0 and 5 were
        // live and 5 was removed, HighestActive becomes 1 and HighestActiveMaxPossible becomes 0.
        // With no slot live, it becomes −1, and NewProjectile's check raises it again for slot 0.
        HighestActive = 0;
        for (var i = 0; i <= HighestActiveMaxPossible; i++)
        {
            if (Mask[i] != ProjectileMask.None)
            {
                HighestActive = i + 1;
            }
        }
        HighestActiveMaxPossible = HighestActive - 1;

        
        if (HighestActive <= 0)
        {
            return;
        }
        
        // Ageing runs before any system. A projectile present at the start of the frame therefore
        // has TimeLived above zero, while one created by a system during this frame still has 0
        // and is skipped by the TimeLived == 0 checks until the next frame.
        for (var i = 0; i < HighestActive; i++)
        {
            if (Mask[i] > 0)
            {
                General[i].TimeLived += dt;
            }
        }
        
        // Movement runs before the bounds check and collision so that they test this frame's
        // positions.
        UpdateCastSpells(dt);
        UpdateMove(dt);
        KillOutsideScreen();

        CheckCollision(dt);
        UpdateAnimation(dt);
        UpdateAoe(dt);

        // TimeLived and MaxLifeLength are in seconds, because dt comes from
        // ElapsedGameTime.TotalSeconds. A projectile is removed once TimeLived exceeds
        // MaxLifeLength.
        for (var i = 0; i < HighestActive; i++)
        {
            if (Mask[i] <= 0 || General[i].TimeLived <= General[i].MaxLifeLength)
            {
                continue;
            }
            
            RemoveProjectile(i);
        }
    }

    private void CheckCollision(float dt)
    {
        var entityCollisionGroup = WorldHandler.GetEntityCollisionGroup();

        for (var i = 0; i < HighestActive; i++)
        {
            if (!Mask[i].HasFlags(ProjectileMask.Collidable) || General[i].TimeLived == 0)
            {
                continue;
            }
            
            _reusableEntityCollisionList.Clear();
            entityCollisionGroup.CheckCollisionsAgainstEntities(Position[i].Vector, Collision[i].Shape, Collision[i].ExtraCollisions, Collision[i].Mask, _reusableEntityCollisionList);

            if (_reusableEntityCollisionList.Count > 0)
            {
                OnProjectileHitEntities(_reusableEntityCollisionList, i);
            }
            
            // If a hit removed the projectile, its mask is None, this test fails and no terrain
            // check follows. Only casted projectiles without IgnoreTerrain test terrain, and they
            // report a null victim.
            if (!Mask[i].HasFlags(ProjectileMask.Casted) || Collision[i].IgnoreTerrain)
            {
                continue;
            }
            
            var data = WorldHandler.CheckProjectileVsTerrainCollision(Position[i].Vector, Collision[i].Shape, Collision[i].Mask);
            if (data.Collision)
            {
                Cast[i].Hit(null, data, i);
            }
        }
    }
    
    private void OnProjectileHitEntities(List<(EntityWrapper, CollisionData)> hitEntities, int id)
    {
        // A projectile without a cast spell deals a fixed 4 true damage to the first movable
        // entity in the list. It knocks that entity back along its velocity only if damage was
        // dealt, then frees its own slot at once.
        if (!Mask[id].HasFlags(ProjectileMask.Casted))
        {
            foreach (var (entity, _) in hitEntities)
            {
                if (entity.Immovable)
                {
                    continue;
                }
                
                if (SharedCombatHandler.ApplyTrueDamage(entity, 4, Position[id].Vector, Velocity[id].Vector) > 0)
                {
                    SharedCombatHandler.ApplyKnockback(entity, Velocity[id].Vector, 0.05f);   
                }

                Mask[id] = ProjectileMask.None;
                break;
            }
            
            return;
        }
        
        
        var spell = Cast[id].Spell;
        var hitFlags = spell.CanHit;
        foreach (var (entity, collisionData) in hitEntities)
        {
            // The owner can be hit only when CanHit includes Caster; every other entity is sorted
            // by faction.
            if (entity.Equals(Cast[id].Spell.Owner))
            {
                if (!hitFlags.HasFlags(ProjectileHitFlags.Caster))
                {
                    continue;
                }
            }
            else
            {
                var sharedFaction = false;
                if (entity.Mask.HasFlags(Component.Faction))
                {
                    var entityMask = entity.FactionMask;
                    var castMask = spell.FactionMask;
                    // Factions count as shared when the entity has a Faction component, the
                    // spell's mask is not None and the two masks share any bit. Shared entities
                    // then need SharedFaction in CanHit; all others need NoSharedFaction.
                    sharedFaction = castMask != FactionMask.None && entityMask.HasAnyFlags(castMask);
                }

                if (sharedFaction)
                {
                    if (!hitFlags.HasFlags(ProjectileHitFlags.SharedFaction))
                    {
                        continue;
                    }
                }
                else
                {
                    if (!hitFlags.HasFlags(ProjectileHitFlags.NoSharedFaction))
                    {
                        continue;
                    }
                }
            }

            if (Mask[id].HasFlags(ProjectileMask.Collision))
            {
                ref var collision = ref Collision[id];

                // A negative stored time blocks the entity on every check. A
                // MinimumTimeBetweenDamage of zero or less blocks any entity already listed.
                // Otherwise the entity waits until TimeLived reaches timeAtHit +
                // MinimumTimeBetweenDamage: a hit at 1.0 s with 0.5 s is skipped before 1.5 s.
                if (collision.Whitelist.TryGetValue(entity.Id, out var timeAtHit))
                {
                    if (timeAtHit < 0 || collision.MinimumTimeBetweenDamage <= 0 || timeAtHit + collision.MinimumTimeBetweenDamage > General[id].TimeLived)
                    {
                        continue;
                    }
                }
            }

            if (entity.Mask.HasFlags(Component.Controller))
            {
                // A controller may decline the hit. Declining records the current time in the
                // whitelist, so the gate above delays the next attempt.
                if (entity.Controller.OnProjectileHit(id, Cast[id].Spell))
                {
                    Cast[id].Hit(entity, collisionData, id);
                }
                else if (Mask[id].HasFlags(ProjectileMask.Collision))
                {
                    Collision[id].Whitelist[entity.Id] = General[id].TimeLived;
                }
            }
            else
            {
                Cast[id].Hit(entity, collisionData, id);
            }

            // Stops once a hit has freed the slot, so a removed projectile hits no further
            // entities.
            if (Mask[id] == ProjectileMask.None)
            {
                return;
            }
        }
    }

    public void UpdateCastSpells(float dt)
    {
        for (var i = 0; i < HighestActive; i++)
        {
            if (!Mask[i].HasFlags(ProjectileMask.Casted) || General[i].TimeLived == 0)
            {
                continue;
            }
            
            Cast[i].Spell.Update(dt, i);
        }
    }

    public void UpdateMove(float dt)
    {
        for (int i = 0; i < HighestActive; i++)
        {
            // Movable needs both Position and Velocity. An attached projectile adds its velocity
            // to its offset from the owner instead of to its world position.
            if (Mask[i].HasFlags(ProjectileMask.Movable))
            {
                if (General[i].TimeLived == 0)
                {
                    continue;
                }
                if (!Mask[i].HasFlags(ProjectileMask.Attachable)) 
                {
                    Position[i].Vector += Velocity[i].Vector * dt;
                }
                else
                {
                    Attachable[i].RelativePosition += Velocity[i].Vector * dt;
                }
            }

            if (Mask[i].HasFlags(ProjectileMask.Attachable))
            {
                // The position is rebuilt from the owner each frame. If the owner id no longer
                // resolves, casted projectiles are removed and others keep their last position.
                var entity = SpellManager.GetEntityFromId(Attachable[i].EntityOwnerId);
                
                if (entity != null)
                {
                    Position[i].Vector = entity.Position + Attachable[i].RelativePosition;
                }
                else if (Mask[i].HasFlags(ProjectileMask.Casted))
                {
                    RemoveProjectile(i);
                }
            }
        }
    }
    
    

    public void KillOutsideScreen()
    {
        var bounds = WorldHandler.GetWorldBounds();
        
        for (var i = 0; i < HighestActive; i++)
        {
            // Only X and Y are tested against the world bounds; height is ignored.
            if (!Mask[i].HasFlags(ProjectileMask.Position) || General[i].TimeLived == 0 || bounds.Contains(Position[i].Vector.ToVector2()))
            {
                continue;
            }
            RemoveProjectile(i);
        }
    }

    public void UpdateAnimation(float dt)
    {
        for (var i = 0; i < HighestActive; i++)
        {
            if (!Mask[i].HasFlags(ProjectileMask.Animated))
            {
                continue;
            }
            
            Animation[i].FrameAnimation.Update(dt * Animation[i].TimeScale);
        }
    }

    public void UpdateAoe(float dt)
    {
        var collisionGroup = WorldHandler.GetEntityCollisionGroup();
        
        for (var i = 0; i < HighestActive; i++)
        {
            if (!Mask[i].HasFlags(ProjectileMask.Aoe) || General[i].TimeLived == 0)
            {
                continue;
            }
            
            ref var aoe = ref AoE[i];
            
            // The timer counts down and is topped up by TimeBetweenTicks rather than reset, so
            // leftover time carries over. With a 0.5 s interval and 0.016 s frames, the first tick
            // fires on the first processed frame and the timer then stands at 0.484.
            aoe.TickTimer -= dt;
            if (aoe.TickTimer > 0)
            {
                continue;
            }
            
            aoe.TickTimer += aoe.TimeBetweenTicks;

            var position = Position[i].Vector;

            if (Mask[i].HasFlags(ProjectileMask.Aoe))
            {
                _reusableEntityCollisionList.Clear();

                // Collects entities touching a circle of Radius around the XY position, within
                // heights Z to Z + Height. Immovable entities count only when CanAffectEnvironment
                // is set. They then pass the same hit filtering as collisions, with no collision
                // data.
                foreach (var entity in collisionGroup.GetEntitiesTouchingCircle(aoe.Radius, position.ToVector2(), position.Z, position.Z + aoe.Height))
                {
                    if (aoe.CanAffectEnvironment || !entity.Immovable)
                    {
                        _reusableEntityCollisionList.Add((entity, CollisionData.NoCollision));
                    }
                }

                if (_reusableEntityCollisionList.Count > 0)
                {
                    OnProjectileHitEntities(_reusableEntityCollisionList, i);
                }
            }
        }
    }

    public void Clear()
    {
        RemoveAll();
    }

    public void RemoveAll()
    {
        // Scans all slots rather than only those below HighestActive, so projectiles created since
        // the last update are removed too.
        for (var i = 0; i < MaxProjectileCount; i++)
        {
            if (Mask[i] <= 0)
            {
                continue;
            }
            
            RemoveProjectile(i);
        }
    }

    /// <summary>
    /// Matches projectiles by cast id below HighestActive. A part index of −1 removes every
    /// matching part; any other value removes only the first match and returns. A null
    /// casterEntityId matches only spells without an owner.
    /// </summary>
    public void RemoveCastSpellProjectile(ushort castId, short projectilePartIndex, Guid? casterEntityId)
    {
        for (var i = 0; i < HighestActive; i++)
        {
            if (!Mask[i].HasFlags(ProjectileMask.Casted))
            {
                continue;
            }
            
            var cast = Cast[i];
            var spell = cast.Spell;
            
            if (spell.CastSpellArgs.CastId != castId)
            {
                continue;
            }
            
            if (projectilePartIndex != -1 && cast.ProjectilePartIndex != projectilePartIndex)
            {
                continue;
            }

            if (casterEntityId != null)
            {
                if (spell.Owner == null || spell.Owner.Id != casterEntityId)
                {
                    continue;
                }
            }
            else if (spell.Owner != null)
            {
                continue;
            }
            
            RemoveProjectile(i);
                
            if (projectilePartIndex != -1)
            {
                return;
            }
        }
    }

    public void SortDrawableOrderList(List<int> indices)
    {
        // Sorts the indices ascending by Y + Z + SortOffset of each projectile's slot.
        indices.Sort((x, y) =>
        {
            var xValue = Position[x].Vector.Y + Position[x].Vector.Z + Drawable[x].SortOffset;
            var yValue = Position[y].Vector.Y + Position[y].Vector.Z + Drawable[y].SortOffset;

            return xValue < yValue ? -1 : 1;
        });
    }
}
