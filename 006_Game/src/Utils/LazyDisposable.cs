/*
 * Declares a disposable wrapper around Lazy<T>, where T must be disposable and have a public
 * parameterless constructor, with an overload that takes a factory.
 */
using System;

namespace Game.Utils
{
    public class LazyDisposable<T> : IDisposable
        where T : IDisposable, new()
    {
        private Lazy<T> lazy;
        private IDisposable content;

        public bool IsValueCreated { get; }
        public T Value { get; }

        public LazyDisposable()
        {
        }

        public LazyDisposable(Func<T> valueFactory)
        {
        }

        public void Dispose()
        {
        }
    }
}
