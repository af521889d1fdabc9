using System;
using System.Linq.Expressions;

namespace Game.Scripts
{
    public static class Helpers
    {
        /// <summary>
        /// The name the inspector shows for the property the expression reads: the property's name.
        /// </summary>
        public static string GetInspectorName<T, TValue>(Expression<Func<T, TValue>> property)
        {
            return ((MemberExpression)property.Body).Member.Name;
        }
    }
}
