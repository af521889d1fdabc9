/*
 * Defines an attribute for methods, properties and fields that carries one flag, which is false
 * unless the bool constructor or the Allow setter sets it.
 */
using System;

namespace Ixtarex.Util
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field)]
    public class AllowLockedEdit : Attribute
    {
        bool allow = false;

        public AllowLockedEdit()
        {
        }

        public AllowLockedEdit(bool allow) { this.allow = allow; }

        public bool Allow
        {
            set { allow = value; }
        }

    }
}
