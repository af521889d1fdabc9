using System.Collections.Concurrent;
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Ixtarex.VSS
{
    /// <summary>
    /// The sound system as the audio components call it: contexts, actors, actions, variables,
    /// banks and settings, each handed on to the framework's native calls.
    /// </summary>
    public static class VssInteropApi
    {
        /// <summary>
        /// The id of the application's game object, which holds the audio settings.
        /// </summary>
        public const string APPLICATION_GUID = "00000000-0000-0000-0000-000000000001";

        /// <summary>
        /// Where an actor starts: its location, its front and up directions, and its scale.
        /// </summary>
        public struct ActorPositionInfo
        {
            public Vector3 Location;
            public Vector3 Forward;
            public Vector3 Up;
            public Vector3 Scale;

            public ActorPositionInfo(Vector3 location, Vector3 forward, Vector3 up, Vector3 scale)
            {
                Location = location;
                Forward = forward;
                Up = up;
                Scale = scale;
            }
        }

        /// <summary>
        /// Each context's global actor, as the native system gave it when the context was made.
        /// </summary>
        private static readonly ConcurrentDictionary<ulong, ulong> s_globalActors = new ConcurrentDictionary<ulong, ulong>();

        /// <summary>
        /// Each actor's label, as it was last named.
        /// </summary>
        private static readonly ConcurrentDictionary<ulong, string> s_actorLabels = new ConcurrentDictionary<ulong, string>();

        /// <summary>
        /// A new context; 0 when the native system refuses.
        /// </summary>
        public static ulong CreateContext()
        {
            ulong globalActorId;
            ulong contextId = VoxSoundSystemFramework.CreateContext(out globalActorId);
            if (contextId != 0)
            {
                s_globalActors[contextId] = globalActorId;
            }
            return contextId;
        }

        public static void DestroyContext(ulong contextId)
        {
            ulong globalActorId;
            s_globalActors.TryRemove(contextId, out globalActorId);
            VoxSoundSystemFramework.DestroyContext(contextId);
        }

        /// <summary>
        /// 0 for a context that this API didn't make.
        /// </summary>
        public static ulong GetGlobalActor(ulong contextId)
        {
            ulong globalActorId;
            s_globalActors.TryGetValue(contextId, out globalActorId);
            return globalActorId;
        }

        /// <summary>
        /// The native system commits the changes of every context at once.
        /// </summary>
        public static void CommitContext(ulong contextId)
        {
            VoxSoundSystemFramework.Commit();
        }

        /// <summary>
        /// Pauses or resumes everything that plays in the context, through its global actor.
        /// </summary>
        public static void ContextSetPause(ulong contextId, bool pause)
        {
            if (pause)
            {
                VoxSoundSystemFramework.PauseMasterBus(GetGlobalActor(contextId));
            }
            else
            {
                VoxSoundSystemFramework.ResumeMasterBus(GetGlobalActor(contextId));
            }
        }

        public static void ContextSetVariable(ulong contextId, string variableLabel, float value)
        {
            VoxSoundSystemFramework.SetVariable(variableLabel, value, contextId);
        }

        public static void StopAllContainers(ulong contextId)
        {
            VoxSoundSystemFramework.StopAllContainers(GetGlobalActor(contextId));
        }

        /// <summary>
        /// An actor of the template of that label in the default context, placed as the position
        /// says; 0 when it can't be made.
        /// </summary>
        public static ulong CreateActor(string templateLabel, string actorLabel, ActorPositionInfo positionInfo)
        {
            ulong actorId = CreateActor(templateLabel, actorLabel);
            if (actorId != 0)
            {
                SetActorPosition(actorId, positionInfo.Location);
                SetActorDirection(actorId, positionInfo.Forward);
            }
            return actorId;
        }

        public static ulong CreateActor(string templateLabel, string actorLabel)
        {
            ulong actorId = VoxSoundSystemFramework.CreateActor(templateLabel, AudioContextComponent.DefaultContextId, actorLabel);
            if (actorId != 0 && actorLabel != null)
            {
                s_actorLabels[actorId] = actorLabel;
            }
            return actorId;
        }

        public static void SetActorLabel(ulong actorId, string actorLabel)
        {
            s_actorLabels[actorId] = actorLabel;
        }

        /// <summary>
        /// Null for an actor never named.
        /// </summary>
        public static string GetActorLabel(ulong actorId)
        {
            string actorLabel;
            s_actorLabels.TryGetValue(actorId, out actorLabel);
            return actorLabel;
        }

        public static void DestroyActor(ulong actorId)
        {
            string actorLabel;
            s_actorLabels.TryRemove(actorId, out actorLabel);
            VoxSoundSystemFramework.DestroyActor(actorId);
        }

        public static void SetActorPosition(ulong actorId, Vector3 position)
        {
            VoxSoundSystemFramework.SetActorPosition(actorId, position.X, position.Y, position.Z);
        }

        public static void SetActorDirection(ulong actorId, Vector3 direction)
        {
            VoxSoundSystemFramework.SetActorDirection(actorId, direction.X, direction.Y, direction.Z);
        }

        /// <summary>
        /// Starts the action of that label on the actor; a label that no bank holds starts nothing.
        /// </summary>
        public static void TriggerAction(ulong actorId, string actionLabel)
        {
            VoxSoundSystemFramework.StartActionFromLabel(actionLabel, actorId);
        }

        public static void SetVariableValue(ulong objectId, string variableLabel, float value)
        {
            VoxSoundSystemFramework.SetVariable(variableLabel, value, objectId);
        }

        /// <summary>
        /// A state is a variable whose value is the state's name.
        /// </summary>
        public static void SetStateValue(ulong objectId, string stateSetLabel, string state)
        {
            VoxSoundSystemFramework.SetVariable(stateSetLabel, state, objectId);
        }

        /// <summary>
        /// A playback of the action of that label in the context, for a track to start, pause and
        /// release; 0 when it can't be made.
        /// </summary>
        public static ulong CreateContainerInstance(ulong contextId, string actionLabel)
        {
            return VoxSoundSystemFramework.AudioSyncReferenceCreate(actionLabel, GetGlobalActor(contextId));
        }

        public static void StartContainer(ulong instanceId)
        {
            VoxSoundSystemFramework.AudioSyncReferenceStart(instanceId);
        }

        public static void PauseContainer(ulong instanceId)
        {
            VoxSoundSystemFramework.AudioSyncReferencePause(instanceId);
        }

        public static void ReleaseContainerInstance(ulong instanceId)
        {
            VoxSoundSystemFramework.AudioSyncReferenceDestroy(instanceId);
        }

        /// <summary>
        /// The bank's id, or 0 when it could not be loaded.
        /// </summary>
        public static uint LoadFileBank(string bankPath)
        {
            return VoxSoundSystemFramework.LoadDataBank(bankPath);
        }

        public static void UnloadBank(uint bankId)
        {
            VoxSoundSystemFramework.UnloadDataBank(bankId);
        }

        /// <summary>
        /// The native system's messages below this level (a VoxSoundSystemFramework.LogLevel
        /// number) are dropped.
        /// </summary>
        public static void SetLogLevel(int level)
        {
            switch ((VoxSoundSystemFramework.LogLevel)level)
            {
                case VoxSoundSystemFramework.LogLevel.Debug: VoxSoundSystemFramework.SetLogLevel(Ixtarex.Logs.LogLevel.Debug); break;
                case VoxSoundSystemFramework.LogLevel.Info: VoxSoundSystemFramework.SetLogLevel(Ixtarex.Logs.LogLevel.Info); break;
                case VoxSoundSystemFramework.LogLevel.Warning: VoxSoundSystemFramework.SetLogLevel(Ixtarex.Logs.LogLevel.Warning); break;
                case VoxSoundSystemFramework.LogLevel.Error: VoxSoundSystemFramework.SetLogLevel(Ixtarex.Logs.LogLevel.Error); break;
                case VoxSoundSystemFramework.LogLevel.Fatal: VoxSoundSystemFramework.SetLogLevel(Ixtarex.Logs.LogLevel.Fatal); break;
                case VoxSoundSystemFramework.LogLevel.None: VoxSoundSystemFramework.SetLogLevel(Ixtarex.Logs.LogLevel.None); break;
                default: VoxSoundSystemFramework.SetLogLevel(Ixtarex.Logs.LogLevel.Invalid); break;
            }
        }

        public static Dictionary<string, IVssUserParameter> GetUserParameters()
        {
            return VoxSoundSystemFramework.GetUserParameters();
        }
    }
}
