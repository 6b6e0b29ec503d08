/*
 * Drives an entity's animation by holding a list of states and the transitions between them. The
 * constructors build the states, either frame animations or spac states, with the shared AnyState
 * placed first, then resolve each transition model by name against that list. Each Update first
 * checks transitions when the current state reports done, taking the first whose condition holds,
 * and then advances the current state. For spac states it also plays the VFX triggers of each
 * newly reached frame. The model classes carry the data the constructors consume.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Calratec.Graphics.VFX;
using DorleZa.Shared.Helpers;
using DorleZa.Shared.Models.SpritesAnimationCollections;
using DorleZa.Shared.Serialization.Attributes;
using Microsoft.Xna.Framework;
using Shared.Entity;
using DorleZa.Shared.Graphics;

namespace Calratec.Entities.Animations
{
    public class AnimationStateMachine
    {
        public readonly IAnimationState[] States;
        /// <summary>
        /// The machine starts on AnyState until SetState or a transition picks another state.
        /// </summary>
        public IAnimationState CurrentState { get; private set; } = AnyState;
        private readonly AnimationStateTransition[] _transitions;

        /// <summary>
        /// A single static placeholder named "*" shared by every machine; a transition from it may
        /// fire from any current state. It has no sprite sheet.
        /// </summary>
        public static readonly AnimationState AnyState = new(new AnimationStateModel("*", new(-1, Array.Empty<int>(), true), null));

        /// <summary>
        /// Last spac frame whose triggers were played, compared by its Sprites reference so
        /// triggers fire once per frame change.
        /// </summary>
        public SpacFrame? PreviousFrame = null;

        /// <summary>
        /// Index 0 of States is always AnyState, followed by one AnimationState per model in the
        /// given order. Transitions are built only after States is assigned because their
        /// constructor looks states up by name through this machine.
        /// </summary>
        public AnimationStateMachine(AnimationStateModel[] states, AnimationTransitionModel[] transitions)
        {
            var stateList = new List<IAnimationState>() { AnyState };
            foreach (var st in states)
            {
                var state = new AnimationState(st);
                stateList.Add(state);
            }

            States = stateList.ToArray();
            
            var transitionList = new List<AnimationStateTransition>();
            foreach (var trans in transitions)
            {
                var transition = new AnimationStateTransition(this, trans.From, trans.To, trans.CanTransitionFunc);
                transitionList.Add(transition);
            }

            _transitions = transitionList.ToArray();
        }

        /// <summary>
        /// Same layout as the other constructor, but each argument becomes a PlayerSpacState on the
        /// given spac.
        /// </summary>
        public AnimationStateMachine(Spac spac,
                                     SpacAnimationArguments[] args,
                                     AnimationTransitionModel[] transitions)
        {
            var stateList = new List<IAnimationState>() { AnyState };

            foreach (var arg in args)
            {
                var state = new PlayerSpacState(spac, arg);
                stateList.Add(state);
            }
            
            States = stateList.ToArray();
            
            var transitionList = new List<AnimationStateTransition>();
            foreach (var trans in transitions)
            {
                var transition = new AnimationStateTransition(this, trans.From, trans.To, trans.CanTransitionFunc);
                transitionList.Add(transition);
            }

            _transitions = transitionList.ToArray();
        }

        /// <summary>
        /// Matches by name across all states. With duplicate names each match is set and restarted
        /// in turn, so the last one wins. An unknown name leaves the current state unchanged.
        /// </summary>
        public void SetState(string stateName)
        {
            foreach (var st in States)
            {
                if (st.StateName == stateName)
                {
                    SetState(st);
                }
            }
        }

        /// <summary>
        /// The state is restarted even when it is already current.
        /// </summary>
        public void SetState(IAnimationState state)
        {
            CurrentState = state;
            state.Restart();
        }

        public void Update(EntityWrapper entity, float dt)
        {
            // Transitions are looked at only when the current state is done, so a state with an
            // exit time blocks them until its exit point.
            if (CurrentState.IsDone())
            {
                foreach (var transition in _transitions)
                {
                    if (transition.CanTransition)
                    {
                        // A transition applies if it starts at the current state, or starts at
                        // AnyState and leads elsewhere, so an any-state transition never restarts
                        // the state it targets. Its condition is evaluated before this source
                        // check, and only the first match in array order runs.
                        if (transition.FromState == CurrentState || (transition.FromState == AnyState && transition.ToState != CurrentState))
                        {
                            transition.Invoke();
                            break;
                        }
                    }
                }
            }

            // A state entered by a transition is also advanced in this same update.
            CurrentState.Update(dt);

            if (CurrentState is PlayerSpacState spacState)
            {
                var frame = spacState.SpacState.GetCurrentFrame();
                // Triggers fire only when the sprite array reference differs from the last frame
                // seen, so a frame held over several updates plays its effects once.
                if (!PreviousFrame.HasValue || frame.Sprites != PreviousFrame.Value.Sprites)
                {
                    PreviousFrame = frame;

                    if (frame.Triggers != null)
                    {
                        foreach (var vfxTrigger in frame.Triggers)
                        {
                            if (vfxTrigger.Hidden == true)
                            {
                                continue;
                            }

                            // Trigger opacity becomes the alpha of a white tint, and trigger
                            // effects are always rendered as 3D.
                            var args = new SpacRenderingArgs()
                            {
                                Offset = vfxTrigger.Offset.ToVector3Xy(),
                                Angle = vfxTrigger.Angle,
                                DepthOffset = vfxTrigger.DepthOffset,
                                Flip = vfxTrigger.Flip,
                                TintColor = new Vector4(1, 1, 1, vfxTrigger.Opacity),
                                Scale = vfxTrigger.Scale,
                                Is3D = true,
                            };

                            // Attached effects receive the entity itself; the others receive only
                            // its position at this moment.
                            if (vfxTrigger.AttachToEntity)
                            {
                                VfxPlayer.PlaySpacAnimation(
                                    vfxTrigger.SpacId,
                                    vfxTrigger.AnimationName,
                                    entity,
                                    args);
                            }
                            else
                            {
                                VfxPlayer.PlaySpacAnimation(
                                    vfxTrigger.SpacId,
                                    vfxTrigger.AnimationName,
                                    entity.Position,
                                    args);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Data for one frame-animation state; without an exit time HasExitTime is false and ExitTime
    /// is 1.
    /// </summary>
    public class AnimationStateModel
    {
        public string Name { get; set; }
        public DorleZa.Shared.Graphics.FrameAnimation Animation { get; set; }
        public SpriteSheet? SpriteSheet { get; set; }

        public bool HasExitTime { get; set; }
        public float ExitTime { get; set; }

        public AnimationStateModel(string name, DorleZa.Shared.Graphics.FrameAnimation animation, SpriteSheet? spriteSheet, float? exitTime = null)
        {
            Name = name;
            Animation = animation;
            SpriteSheet = spriteSheet;
            
            if (exitTime != null)
            {
                HasExitTime = true;
                ExitTime = exitTime.Value;
            }
            else
            {
                HasExitTime = false;
                ExitTime = 1;
            }
        }
    }

    /// <summary>
    /// Names a source state, a target state and the condition between them; the names are resolved
    /// when the machine is built.
    /// </summary>
    public class AnimationTransitionModel
    {
        public string From { get; set; }
        public string To { get; set; }

        public Func<bool> CanTransitionFunc { get; set; }

        public AnimationTransitionModel(string from, string to, Func<bool> canTransitionFunc)
        {
            From = from;
            To = to;
            CanTransitionFunc = canTransitionFunc;
        }
    }
    
    /// <summary>
    /// A resolved transition between two states of one machine; CanTransition calls the condition
    /// function again on every read.
    /// </summary>
    public class AnimationStateTransition
    {
        public bool CanTransition => _canTransitionFunc();

        [Unmanaged]
        private readonly AnimationStateMachine _stateMachine;
        [Unmanaged]
        private readonly Func<bool> _canTransitionFunc;

        [Unmanaged]
        public readonly IAnimationState FromState;
        [Unmanaged]
        public readonly IAnimationState ToState;

        public AnimationStateTransition(AnimationStateMachine stateMachine, string fromState, string toState, Func<bool> canTransitionFunc)
        {
            // A transition from a state to itself is rejected before any lookup.
            if (fromState == toState) throw new ArgumentException("From- and To State cannot be the same.");

            _stateMachine = stateMachine;
            _canTransitionFunc = canTransitionFunc;

            foreach (var st in stateMachine.States)
            {
                // With else-if, a state matching the source name is never also taken as the
                // target, and with duplicate names the last match is kept. A name missing from
                // States leaves its field null and throws below.
                if (st.StateName == fromState) FromState = st;
                else if (st.StateName == toState) ToState = st;
            }

            if (FromState == null) throw new ArgumentException("The state " + fromState + " could not be found in the state machine's states list");
            if (ToState == null) throw new ArgumentException("The state " + toState + " could not be found in the state machine's states list");
        }
        
        /// <summary>
        /// Takes the states directly, with no lookup and no same-state check.
        /// </summary>
        public AnimationStateTransition(AnimationStateMachine stateMachine, IAnimationState fromState, IAnimationState toState, Func<bool> canTransitionFunc)
        {
            _stateMachine = stateMachine;
            FromState = fromState;
            ToState = toState;
            _canTransitionFunc = canTransitionFunc;
        }

        public void Invoke()
        {
            // Throws if the source is no longer current when invoked; AnyState sources are allowed
            // from any state.
            if (_stateMachine.CurrentState == FromState || FromState == AnimationStateMachine.AnyState)
            {
                _stateMachine.SetState(ToState);
            }
            else
            {
                throw new Exception($"Illegal state transition! Expected {FromState} but got {_stateMachine.CurrentState}");
            }
        }
    }

}
