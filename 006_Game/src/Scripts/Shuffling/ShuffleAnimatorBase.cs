/*
 * Base for shuffle animators. Shuffle stores the changes and the callback, then blocks input while
 * it freezes the board. Next it adds a Coroutine component running the subclass's Animate. It then
 * unfreezes the board and invokes the callback. All of these steps happen within the one Shuffle
 * call, in that order. Animate receives the change map only when it holds at least three entries,
 * and null otherwise. Start and stop are sealed, so derived animators supply only Animate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Game.Components;
using Ixtarex.Aspects;
using Ixtarex.Util;
using Ixtarex.Engine;

namespace Game.Scripts.Shuffling
{
    public abstract class ShuffleAnimatorBase : Component, IShuffleAnimator
    {
        private Level level;
        private InputHandler inputHandler;
        private IDictionary<Tile, ShuffleChange> changes;
        private Action onShuffleComplete;
        private BoardFreezer boardFreezer;

        protected abstract IEnumerator Animate(IDictionary<Tile, ShuffleChange> changes);

        /// <summary>
        /// Routes the interface call to the protected abstract Animate, so callers through
        /// IShuffleAnimator get the subclass's coroutine.
        /// </summary>
        IEnumerator IShuffleAnimator.Animate(IDictionary<Tile, ShuffleChange> changes) => Animate(changes);

        public bool IsRunning { get; }

        private IDictionary<Tile, ShuffleChange> ValidChanges
        {
            get
            {
                const int minChangeCount = 3;
                // 2 changes give null and 3 give the dictionary itself. The LINQ Count uses the
                // dictionary's own Count, and a null map throws here.
                return changes.Count() >= minChangeCount ? changes : null;
            }
        }

        public sealed override void OnStart()
        {
            
        }
        
        public sealed override void OnStop()
        {

        }

        public void Shuffle(IDictionary<Tile, ShuffleChange> changes, Action onShuffleComplete = null)
        {
            this.changes = changes;
            this.onShuffleComplete = onShuffleComplete;
            
            BeforeShuffle();

            GameObject.AddComponent(new Coroutine(Animate(ValidChanges)));

            AfterShuffle();
            
            // Runs after the unfreeze. A null callback is skipped.
            this.onShuffleComplete?.Invoke();
        }

        private void BeforeShuffle()
        {
            // The input block lasts only for this using block, so input is unblocked again once
            // the freeze call returns. IShuffleAnimator components are excluded from the block.
            using (var blockScope = inputHandler.MetaController.BlockScope())
            {
                blockScope.AddBlockExclusions(component => component is IShuffleAnimator);
                boardFreezer.FreezeBoard();
            }
        }

        private void AfterShuffle()
        {
            // Undoes the freeze applied in BeforeShuffle.
            boardFreezer.UnfreezeBoard();
        }

        /// <summary>
        /// The object whose transform the animation follows.
        /// </summary>
        protected GameObject FollowTransform { get; private set; }

        public void SetFollowTransform(GameObject target)
        {
            FollowTransform = target;
        }
    }
}
