/*
 * Connects NLua scripts to the game. Script builds a Lua state, runs the init code and then the
 * script text, and keeps the callback functions it finds. Calls go through the Lua functions
 * _ccreate and _cresume, and scripts left waiting are later continued with ResumeStoppable.
 * LuaMethods collects static helpers for scripts, which reach game state through the static
 * ScriptHandler. ScriptHandler tracks the active script, a queue of event scripts, dialogue state
 * and scripts paused by Wait; its Update resumes them once their timer runs out or their Condition
 * is done. Helpers such as Wait and CreateOption act on ActiveScript, so it must be set before
 * they run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Calratec.Events;
using Calratec.Graphics;
using Calratec.Graphics.Effects;
using Calratec.Sound;
using Calratec.World;
using Microsoft.Xna.Framework;
using NLua;
using NLua.Exceptions;
using Shared.Entity;

namespace Calratec.Scripts
{
    /// <summary>
    /// Pairs a Lua function with the Script it came from, so a later Call runs it through that
    /// script's create-and-resume path.
    /// </summary>
    public class LuaFunctionWrapper
    {
        private readonly Script _script;
        private readonly LuaFunction _function;

        public LuaFunctionWrapper(Script script, LuaFunction function)
        {
            _script = script;
            _function = function;
        }

        public void Call(params object[] args)
        {
            _script.Call(_function, args);
        }
    }

    /// <summary>
    /// Static helpers for Lua scripts; most work on the main world, the player or ScriptHandler.
    /// </summary>
    public static class LuaMethods
    {
        /// <summary>
        /// Names of this class's public methods, filled once by the static constructor; overloaded
        /// names such as Wait appear once per overload.
        /// </summary>
        public static readonly string[] Methods;

        /// <summary>
        /// The fade shared by FadeOut and FadeIn; null until the first FadeOut.
        /// </summary>
        private static FadeEffect _fade;

        /// <summary>
        /// Named numbers set and read through SetValue and GetValue. Being static, they are shared
        /// by all scripts and outlive any one of them.
        /// </summary>
        public static readonly Dictionary<string, double> ValueDict = new Dictionary<string, double>();

        public static int DialogueBlockState;

        public static DarkEffect DarkEffect;

        static LuaMethods()
        {
            List<string> methods = new List<string>();

            foreach (MethodInfo method in typeof(LuaMethods).GetMethods())
            {
                methods.Add(method.Name);
            }

            Methods = methods.ToArray();
        }

        #region General Globals

        #region Entity Globals

        public static EntityWrapper Eid(int id)
        {
            return OldInteriorWorldHandler.MainWorld.EntitySystem.GetWrapper(id);
        }

        public static EntityWrapper GetPlayer()
        {
            return Globals.Game.Player;
        }

        public static List<EntityWrapper> GetAllEntities()
        {
            return OldInteriorWorldHandler.MainWorld.EntitySystem.GetEntityWrappersList();
        }

        /// <summary>
        /// Case-insensitive name match; returns the first match in enumeration order, or null.
        /// </summary>
        public static EntityWrapper GetEntity(string name)
        {
            name = name.ToLowerInvariant();

            foreach (var entity in OldInteriorWorldHandler.MainWorld.EntitySystem.GetEntityWrappers())
            {
                if (entity.Name.ToLowerInvariant() == name)
                {
                    return entity;
                }
            }

            return null;
        }

        /// <summary>
        /// skips is the number of matches to pass over: 0 returns the first match and 2 the third.
        /// Returns null when there are fewer matches.
        /// </summary>
        public static EntityWrapper GetEntitySkip(string name, int skips)
        {
            name = name.ToLowerInvariant();

            foreach (var entity in OldInteriorWorldHandler.MainWorld.EntitySystem.GetEntityWrappers())
            {
                if (entity.Name.ToLowerInvariant() == name)
                {
                    if (skips-- == 0)
                    {
                        return entity;
                    }
                }
            }

            return null;
        }

        #endregion

        public static void DebugPrint(string line)
        {
        }

        #endregion

        #region Dialogue Globals

        /// <summary>
        /// The first call starts the dialogue; while one is active, later calls go to
        /// ShowNextDialoguePart instead.
        /// </summary>
        public static void ShowDialogue(int id)
        {
            if (ScriptHandler.DialogueIsActive)
            {
                ScriptHandler.ShowNextDialoguePart(id);
            }
            else
            {
                ScriptHandler.StartDialogue(id);
            }
        }

        /// <summary>
        /// Reads each value of options as an index into the active script's Options list, so those
        /// options must already exist through CreateOption.
        /// </summary>
        public static void CreateDialogue(string img, string name, int index, string font, int speed, string text, LuaTable options)
        {
            var o = new Option[options.Values.Count];
            int i = 0;
            foreach (System.Collections.DictionaryEntry option in options)
            {
                o[i] = ScriptHandler.ActiveScript.Options[Convert.ToInt32(option.Value)];
                i++;
            }
        }

        /// <summary>
        /// Adds to the active script, which is the one whose code is running during Script's
        /// constructor or ResumeStoppable.
        /// </summary>
        public static void CreateOption(string text, LuaFunction action, int tone, bool available)
        {
            ScriptHandler.ActiveScript.Options.Add(new Option(text, action, tone, available));
        }

        public static void DebugType(object o)
        {
        }

        public static void DebugToString(object o)
        {
        }

        public static void PlayEvent(string eventname)
        {
            SoundPlayer.PlayEventOneShot(eventname, 1f, 1);
        }

        public static void Play3DEvent(string eventname, int xPos, int yPos)
        {
            SoundPlayer.Play3DEventOneShot(eventname, new Vector3(xPos, yPos, 0), 1f, 1);
        }

        public static void Play3DEventAtPlayer(string eventname)
        {
            SoundPlayer.Play3DEventOneShot(eventname, Globals.Game.Player.Position, 1f, 1);
        }

        public static void Leave()
        {
            ScriptHandler.LeaveDialogue();
        }

        public static EntityWrapper NewEntity()
        {
            return OldInteriorWorldHandler.MainWorld.EntitySystem.NewEntityWrapper();
        }

        /// <summary>
        /// Adds to the active script's timer; ScriptHandler.Update resumes the script when the
        /// timer runs out.
        /// </summary>
        public static void Wait(float waitTime)
        {
            ScriptHandler.SetWait(waitTime);
        }

        public static void Wait(Condition waitCondition)
        {
            ScriptHandler.SetWait(waitCondition);
        }

        /// <summary>
        /// Starts a new fade only when none exists or the previous one is done; otherwise the call
        /// is ignored.
        /// </summary>
        public static void FadeOut(float r, float g, float b, float time)
        {
            if (_fade == null || _fade.IsDone())
            {
                _fade = new FadeEffect(new Vector3(r, g, b), time);
                Globals.Game.UiPostProcess.AddEffect(_fade);
            }
        }

        /// <summary>
        /// Reverses the existing fade instead of creating one: it runs again from zero over time
        /// seconds with FadeOut off. Does nothing before any FadeOut.
        /// </summary>
        public static void FadeIn(float time)
        {
            if (_fade == null) return;
            _fade.FadeOut = false;
            _fade.Timer = 0;
            _fade.EndTime = time;
        }

        public static void ChangeWorld(string map)
        {
            // Particles and projectiles are cleared before the new map loads.
            ParticleSystem.RemoveAll();
            Calratec.GameModels.GameState.ProjectileSystem.RemoveAll();

            var world = OldInteriorWorldHandler.Load(map, false);
            OldInteriorWorldHandler.QueueTransport(world);

            // Keeps the current position when the new map defines no start position.
            Globals.Game.Player.Position = world.SharedWorld.PlayerStartPosition ?? Globals.Game.Player.Position;
        }

        public static void DebugTime()
        {
        }

        public static void SetValue(string name, double value)
        {
            ValueDict[name] = value;
        }

        public static double GetValue(string name)
        {
            var success = ValueDict.TryGetValue(name, out var val);
            // A missing name gives -1, so a stored -1 cannot be told apart from a missing one.
            return success ? val : -1;
        }

        public static void ActivateEvent(string name)
        {
        }

        public static Vector2 Vec2(float x, float y)
        {
            return new Vector2(x, y);
        }

        public static Vector3 Vec3(float x, float y, float z)
        {
            return new Vector3(x, y, z);
        }

        public static Vector4 Vec4(float x, float y, float z, float w)
        {
            return new Vector4(x, y, z, w);
        }

        public static void EndScreen()
        {
        }

        public static void DialogueBlock(int state)
        {
            DialogueBlockState = state;
        }

        /// <summary>
        /// Creates and registers the effect once. After DisableDark has marked it done, the same
        /// instance is added to the post-process again.
        /// </summary>
        public static void EnableDark()
        {
            if (DarkEffect == null)
            {
                DarkEffect = new DarkEffect(Globals.Game);
                Globals.Game.PostProcess.AddEffect(DarkEffect);
            }

            if (DarkEffect.Done)
            {
                DarkEffect.Done = false;
                Globals.Game.PostProcess.AddEffect(DarkEffect);
            }
        }

        public static void DisableDark()
        {
            // Only marks the effect done; the instance is kept so EnableDark can reuse it.
            if (DarkEffect == null) return;
            DarkEffect.Done = true;
        }

        #endregion
    }

    /// <summary>
    /// A dialogue choice made by CreateOption. Activate runs its Lua function through whichever
    /// script is ScriptHandler.ActiveScript at the time of the call, not the script that created
    /// it.
    /// </summary>
    public class Option
    {
        internal readonly string Text;
        internal readonly LuaFunction Action;
        internal readonly int Tone;
        internal readonly bool Available;

        public Option(string text, LuaFunction action, int tone, bool available)
        {
            Text = text;
            Action = action;
            Tone = tone;
            Available = available;
        }

        internal void Activate()
        {
            ScriptHandler.ActiveScript.Call(Action);
        }
    }

    /// <summary>
    /// One loaded Lua script with its own Lua state, callbacks, dialogue options and wait timer.
    /// </summary>
    public class Script
    {
        public readonly LuaFunction StartHandling;
        public readonly LuaFunction Update;
        public readonly LuaFunction OnEntityCollision;
        public readonly LuaFunction OnTerrainCollision;
        public readonly LuaFunction OnProjectileHit;
        public readonly LuaFunction OnOutOfHealth;
        public readonly LuaFunction OnInteract;
        public readonly string Name;
        public EntityWrapper Owner { get; }

        public List<Option> Options { get; } = new List<Option>();
        public List<CandideDialogue> Dialogues { get; } = new List<CandideDialogue>();

        public readonly Lua State;

        /// <summary>
        /// Seconds left before ScriptHandler.Update resumes this script; SetWait adds to it.
        /// </summary>
        internal float WaitTimer;
        private readonly LuaFunction _cCreate;
        private readonly LuaFunction _cResume;

        public Script(string input, string name, EntityWrapper owner)
        {
            Name = name;
            Owner = owner;

            State = new Lua();
            State.LoadCLRPackage();

            // Globals visible to the script; "player" is a lowercase alias for the same object.
            State["Owner"] = owner;
            State["Player"] = Globals.Game.Player;

            State["player"] = State["Player"];

            State.NewTable("triggers");
            dynamic triggers = State["triggers"];

            // Made active before any Lua runs, so helpers such as CreateOption called by top-level
            // script code attach to this script.
            ScriptHandler.SetCurrentScript(this);

            //Sets metatables for script calls
            State.DoString(Globals.LuaInit);

            // These come from the init code, so they are read only after it has run.
            _cCreate = State["_ccreate"] as LuaFunction;
            _cResume = State["_cresume"] as LuaFunction;

            State.DoString(input);

            // Each callback is null when the script defines no global function of that name.
            StartHandling = State["startHandling"] as LuaFunction;
            Update = State["update"] as LuaFunction;
            OnEntityCollision = State["onEntityCollision"] as LuaFunction;
            OnTerrainCollision = State["onTerrainCollision"] as LuaFunction;
            OnProjectileHit = State["onProjectileHit"] as LuaFunction;
            OnOutOfHealth = State["onOutOfHealth"] as LuaFunction;
            OnInteract = State["onInteract"] as LuaFunction;
        }

        public void SetStoppable(LuaFunction func)
        {
            _cCreate.Call(func);
        }

        public void ResumeStoppable(params object[] args)
        {
            // Makes this script active first, so helper calls made while it runs, such as Wait,
            // act on it.
            ScriptHandler.SetCurrentScript(this);

            try
            {
                _cResume.Call(args);
            }
            catch (LuaScriptException)
            {
                //Ignore it. Lua doesn't want us to crash, so they send an exception.
                //Sad.
            }
        }

        //This is here to make it easier for me
        public void Call(LuaFunction func, params object[] args)
        {
            // The steps run in this order, so every call passes func to _ccreate before _cresume
            // receives the arguments.
            SetStoppable(func);
            ResumeStoppable(args);
        }
    }

    /// <summary>
    /// Static state for running scripts: the active script, queued events, dialogue flags and
    /// pending waits.
    /// </summary>
    public static class ScriptHandler
    {
        /// <summary>
        /// True while an event script is being started; LoadEvent only queues while it is set.
        /// </summary>
        public static bool PlayerBusy { get; private set; }
        public static bool DialogueIsActive { get; private set; }

        private static readonly Queue<Script> EventQueue = new Queue<Script>();
        private static readonly List<Script> WaitingScripts = new List<Script>();
        private static readonly List<ScriptConditionWait> ConditionWaitingScripts = new List<ScriptConditionWait>();

        /// <summary>
        /// Set by StartEvent, SetCurrentScript and ExitActiveEvent; LuaMethods helpers act on
        /// whatever script it holds.
        /// </summary>
        public static Script ActiveScript { get; private set; } = null;

        public static int ContentX, ContentY;

        public static void Initialize()
        {
            RedoDialogueProperties();
        }

        public static void RedoDialogueProperties()
        {
            var baseFontSize = 32;
            
            // With InterfaceScale 2 this gives ContentX 320 and ContentY 64.
            ContentX = baseFontSize * 5 * Globals.InterfaceScale;
            ContentY = baseFontSize * 1 * Globals.InterfaceScale;
        }

        /// <summary>
        /// If there is something playing now, it will go in queue, otherwise
        /// it will start immediately.
        /// </summary>
        public static void LoadEvent(Script e)
        {
            // Always queues first, then takes the oldest event when the player is free, so with
            // nothing queued the given script starts at once.
            EventQueue.Enqueue(e);

            if (PlayerBusy) return;
            StartEvent(EventQueue.Dequeue());
        }

        /// <summary>
        /// Immediately starts the event, interrupting the current one.
        /// </summary>
        private static void StartEvent(Script e)
        {
            // ExitActiveEvent runs right away. With an empty queue it clears ActiveScript and
            // PlayerBusy again; otherwise it starts the next queued script the same way, until the
            // queue is empty.
            PlayerBusy = true;
            ActiveScript = e;
            ExitActiveEvent();
        }

        internal static void SetCurrentScript(Script script)
        {
            ActiveScript = script;
        }

        /// <summary>
        /// Binds to the script active now, so the wrapper keeps pointing at it after ActiveScript
        /// changes.
        /// </summary>
        public static LuaFunctionWrapper GetFunctionWrapper(LuaFunction function)
        {
            return new LuaFunctionWrapper(ActiveScript, function);
        }

        /// <summary>
        /// Sets whatever event is in the queue to the wanted one
        /// </summary>
        private static void ExitActiveEvent()
        {
            if (EventQueue.Count == 0)
            {
                ActiveScript = null;
                PlayerBusy = false;
            }
            else StartEvent(EventQueue.Dequeue());
        }

        /// <summary>
        /// Blocks world input and parses the dialogue at index id of the active script; id must be
        /// a valid index into its Dialogues.
        /// </summary>
        public static void StartDialogue(int id)
        {
            Globals.Game.WorldCanSeeInput = false;

            int width = Globals.GraphicsDevice.Viewport.Width;
            int height = Globals.GraphicsDevice.Viewport.Height;
            int baseFontSize = 32;
            int textBoxHeight = baseFontSize * 5;

            int xPos = width / 2 / Globals.InterfaceScale;
            int yPos = textBoxHeight / 2;

            int yToBottomPos = height / Globals.InterfaceScale - yPos;

            DialogueIsActive = true;

            ActiveScript.Dialogues[id].ConvertText();
        }

        public static void ShowNextDialoguePart(int id)
        {
        }

        /// <summary>
        /// Restores the world input blocked by StartDialogue.
        /// </summary>
        public static void LeaveDialogue()
        {
            DialogueIsActive = false;
            Globals.Game.WorldCanSeeInput = true;
        }

        public static void Update(GameTime gt)
        {
            float sec = (float)gt.ElapsedGameTime.TotalSeconds;

            //Waits
            foreach (var wait in WaitingScripts)
            {
                // A resumed script that calls Wait again gets waitTime added to its already
                // negative timer, so the overshoot carries over. A timer of 0.1 with a 0.15 s
                // frame ends at -0.05, and Wait(1) then makes it 0.95, which keeps the script in
                // the list.
                wait.WaitTimer -= sec;
                if (wait.WaitTimer <= 0)
                {
                    wait.ResumeStoppable();
                }
            }

            // Runs after the loop, because removing from a list while enumerating it throws. A
            // script that waited again above has a positive timer and stays.
            WaitingScripts.RemoveAll(script => script.WaitTimer <= 0);

            //Conditional Waits
            var resumed = new List<ScriptConditionWait>();
            // Iterates a copy, so a resumed script can add new condition waits; those are first
            // checked on the next Update.
            foreach (var wait in ConditionWaitingScripts.ToList())
            {
                if (wait.Condition.Done())
                {
                    resumed.Add(wait);
                    wait.Script.ResumeStoppable();
                }
            }

            // Removes only the waits whose scripts were resumed in the loop above.
            ConditionWaitingScripts.RemoveAll(resumed.Contains);
        }

        /// <summary>
        /// This method is ran on an open script if you want it to keep the Update function
        /// busy for a certain amount of seconds.
        /// </summary>
        internal static void SetWait(float waitTime)
        {
            // Adds rather than sets, so two Wait calls in a row sum their times; the list never
            // holds the same script twice.
            ActiveScript.WaitTimer += waitTime;
            if (!WaitingScripts.Contains(ActiveScript)) WaitingScripts.Add(ActiveScript);
        }
        internal static void SetWait(Condition waitCondition)
        {
            // Each call adds a separate entry, even for the same script.
            ConditionWaitingScripts.Add(new ScriptConditionWait(ActiveScript, waitCondition));
        }
    }

    /// <summary>
    /// Pairs a paused script with the Condition that releases it.
    /// </summary>
    class ScriptConditionWait
    {
        internal readonly Script Script;
        internal readonly Condition Condition;

        public ScriptConditionWait(Script script, Condition condition)
        {
            Script = script;
            Condition = condition;
        }
    }
}
