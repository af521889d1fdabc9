using System;
using System.Collections;
using System.Collections.Generic;
using Game.Scripts;
using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// Runs coroutine bodies on game objects.
    /// </summary>
    public static class CoroutineHelper
    {
        /// <summary>
        /// Starts the body on the object as a coroutine (one step a frame), handing it the coroutine
        /// for its waits; the enumerator returned holds that coroutine.
        /// </summary>
        public static IEnumerator Iterate(GameObject gameObject, Func<Coroutine, IEnumerator<object>> body)
        {
            Coroutine coroutine = null;
            coroutine = new Coroutine(Run());
            gameObject.AddComponent(coroutine);
            return new[] { coroutine }.GetEnumerator();

            IEnumerator Run()
            {
                yield return body(coroutine);
            }
        }
    }
}
