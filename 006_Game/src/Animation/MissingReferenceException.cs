using System;

namespace Game
{
    /// <summary>
    /// Thrown where a component or object that the caller needs is missing or already gone.
    /// </summary>
    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message)
        {
        }
    }
}
