/*
 * Declares an internal exception type that carries no message or data of its own.
 */
using System;
using System.Runtime.CompilerServices;

namespace Game.Exceptions
{
    class SaveNullifyException : System.Exception
    {
        public SaveNullifyException()
        {
        }
    }
}
