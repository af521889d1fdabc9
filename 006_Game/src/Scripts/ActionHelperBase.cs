/*
 * Abstract base over OptimizedComponent: each subclass must supply a bool condition check and a
 * Help action, and may override the virtual hooks for start and update work.
 */
using System.Runtime.CompilerServices;
using Game.Characters;
using Game.Scripts.Stages;
using Ixtarex.Aspects;

namespace Game.Scripts
{
    public abstract class ActionHelperBase : OptimizedComponent
    {
        private GameLogic gameLogic;
        private Level level;
        private StagedLevel stagedLevel;
        private CharacterManager characterManager;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected abstract bool CheckActionHelperConditions();

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected abstract void Help();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public sealed override void OnStart()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnStartActionHelper()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public sealed override void OnOptimizedUpdate()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnUpdateActionHelper()
        {
        }
    }
}
