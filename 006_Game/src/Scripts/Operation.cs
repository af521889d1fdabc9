using System;
using System.Collections;
using System.Collections.Generic;
using Game.Components;
using Ixtarex.Engine;

namespace Game.Scripts
{
    /// <summary>
    /// A chain of steps run one after another on a component's object: actions, waits of a given
    /// time, and waits until the board's input is no longer blocked.
    /// </summary>
    public class Operation
    {
        private readonly List<Func<IEnumerator>> steps = new List<Func<IEnumerator>>();

        public Operation(Action action)
        {
            Append(action);
        }

        public Operation Append(Action action)
        {
            steps.Add(() => Run(action));
            return this;
        }

        /// <summary>
        /// Waits the given time, counted by each frame's time.
        /// </summary>
        public Operation AppendWait(Time delay)
        {
            steps.Add(() => Wait(delay));
            return this;
        }

        /// <summary>
        /// Waits until no open <see cref="InputBlockScope"/> blocks all input.
        /// </summary>
        public Operation AppendWaitForInput()
        {
            steps.Add(WaitForInput);
            return this;
        }

        /// <summary>
        /// Runs the steps on the component's object, one frame after another; the chain ends with
        /// the object.
        /// </summary>
        public Coroutine Execute(Component owner)
        {
            var coroutine = new Coroutine(RunSteps());
            owner.GameObject.AddComponent(coroutine);
            return coroutine;
        }

        private IEnumerator RunSteps()
        {
            foreach (var step in steps)
                yield return step();
        }

        private static IEnumerator Run(Action action)
        {
            action();
            yield break;
        }

        private static IEnumerator Wait(Time delay)
        {
            float left = delay;
            while (left > 0f)
            {
                yield return null;
                left -= Time.DeltaTime;
            }
        }

        private static IEnumerator WaitForInput()
        {
            while (InputHandler.BlocksOnAll > 0)
                yield return null;
        }
    }
}
