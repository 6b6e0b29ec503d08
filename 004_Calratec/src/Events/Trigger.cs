/*
 * Rectangular trigger zones are built from Tiled map objects and keyed by object name; each one
 * calls a Lua callback when the player enters it. Every TriggerHandler.Update tests the player's
 * Position2 against each rectangle. On entry, a trigger whose Activated is 0 is set to 1 and its
 * Callback runs. On leaving, the flag goes back to 0 unless the trigger is Onetime, so a reusable
 * trigger fires once per entry. A one-time trigger stays spent until Unload resets it. Scripts set
 * the callback through OnEnter, and WriteIntoTable exposes the triggers to Lua by name.
 */
using DorleZa.Shared.Tiled;
using Calratec.Scripts;
using Microsoft.Xna.Framework;
using System.Collections.Generic;
using Calratec.Events;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using NLua;

namespace Calratec.Events;

public class Trigger 
{
    /// <summary>
    /// Used as a flag: 0 means the trigger is ready to fire, and Update only ever raises it to 1.
    /// </summary>
    public int Activated;
    public readonly bool Onetime;
    public Vector2 Position;
    public Vector2 Size;
    private TiledObject _tiledObject;

    public LuaFunctionWrapper Callback;

    public Trigger(TiledObject o)
    {
        _tiledObject = o;
        Position = o.GetPositionVector();
        Size = new Vector2(o.Width, o.Height);

        Onetime = o.Properties.GetBool("onetime");
    }

    public void OnEnter(LuaFunction callback)
    {
        Callback = ScriptHandler.GetFunctionWrapper(callback);
    }
}

public class TriggerHandler
{
    public readonly Dictionary<string, Trigger> Triggers = new();

    public void Update(GameTime gt)
    {
        foreach (var (_, trigger) in Triggers)
        {
            // The edges are inclusive, so a player exactly on Position.X + Size.X still counts as
            // inside.
            if (Globals.Game.Player.Position2.X < trigger.Position.X ||
                Globals.Game.Player.Position2.X > trigger.Position.X + trigger.Size.X ||
                Globals.Game.Player.Position2.Y < trigger.Position.Y ||
                Globals.Game.Player.Position2.Y > trigger.Position.Y + trigger.Size.Y)
            {
                if (!trigger.Onetime && trigger.Activated > 0)
                {
                    trigger.Activated = 0;
                }

                continue;
            }

            if (trigger.Activated == 0)
            {
                trigger.Activated++;
                trigger.Callback.Call();
            }
        }
    }

    internal void Add(TiledObject o)
    {
        // Object names are the keys, so two Tiled objects with the same name make Add throw.
        Triggers.Add(o.Name, new Trigger(o));
    }

    internal void WriteIntoTable(LuaTable tbl)
    {
        foreach (var (key, trigger) in Triggers)
        {
            tbl[key] = trigger;
        }
    }

    internal void Load()
    {
        // Running Update once on load fires the callback of any trigger the player is already
        // standing in.
        Update(Globals.GameTime);
    }

    internal void Unload()
    {
        foreach (var (_, trigger) in Triggers)
        {
            // Every trigger is re-armed here, including one-time triggers, so those can fire again
            // after the next Load.
            if (trigger.Activated > 0)
            {
                trigger.Activated = 0;
            }
        }
    }
}
