/*
 * Creates objects by reflection in two ways. From a list of arguments, it chooses a public
 * constructor whose parameter types best match the arguments' runtime types. From a native
 * pointer, it uses a constructor taking one IntPtr, which is found once per type and cached in a
 * ConcurrentDictionary.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;

namespace Ixtarex.Util
{
    public static class SuperActivator
    {
        private static Type[] intPtrConstructorTypes = new Type[] { typeof(IntPtr) };

        private static Func<Type, Type[], ConstructorInfo> grabConstructor = (Type t, Type[] constructorSignature) =>
        {
            // Keeps constructors with as many parameters as the signature and weighs each by how
            // many of its parameters have a type exactly equal to some signature type. With
            // arguments of types string and int, (string, int) weighs 2 and (object, int) weighs
            // 1.
            var weights = (from c1 in t.GetConstructors()
                           from c2 in constructorSignature
                           let ok = c1.GetParameters().Length == constructorSignature.Length
                           where ok
                           select new
                           {
                               constructor = c1,
                               weight = c1.GetParameters().Where(p1 =>
                               {
                                   var types = from cs in constructorSignature
                                               select new
                                               {
                                                   ConstraintType = cs
                                               };
                                   return types.Contains(types.FirstOrDefault(ss => ss.ConstraintType == p1.ParameterType));
                               }).Count()
                           }).OrderByDescending(w => w.weight);
            // Ties keep declaration order because OrderByDescending is stable, so the first listed
            // constructor of top weight wins. A constructor of weight 0 can still win when it is
            // the only one of the right length.
            if (!weights.Any()) return null;
            return t.GetConstructors().ElementAt(t.GetConstructors().ToList().IndexOf(weights.FirstOrDefault().constructor));

        };

        private static Func<Type, ConstructorInfo> grabIntPtrConstructor = (Type t) =>
            {
                var concat = new Type[] { typeof(IntPtr) };
                var ctorInfos = from mi in t.GetConstructors()
                                let pinfos = mi.GetParameters()
                                where pinfos.Count() == 1 && pinfos[0].ParameterType == concat[0]
                                select mi;
                return ctorInfos.Count() > 0 ? ctorInfos.FirstOrDefault() : null;
            };

        private static ConcurrentDictionary<Type, ConstructorInfo> dictIntPtrConstructor = new ConcurrentDictionary<Type, ConstructorInfo>();

        /// <summary>
        /// Creates t with the constructor that grabConstructor picks for the types of args; with no
        /// args, the parameterless constructor. Throws MissingMethodException when none fits.
        /// </summary>
        public static object CreateInstance(Type t, params object[] args)
        {
            if (args.Length == 0)
                return Activator.CreateInstance(t);
            // A null argument counts as type object, so it adds weight only to a parameter
            // declared as object.
            var constructor = grabConstructor(t, args.Select(x => x == null ? typeof(object) : x.GetType()).ToArray());
            if (constructor == null)
                throw new MissingMethodException(t.FullName, ".ctor");
            return constructor.Invoke(args);
        }

        /// <summary>
        /// Creates t around a native pointer, with its constructor taking one IntPtr, looked up
        /// once per type. Throws MissingMethodException when t has none.
        /// </summary>
        public static object CreateInstance(Type t, IntPtr pointer)
        {
            // A type without such a constructor is cached as null too, and it keeps throwing
            // without a new search.
            var constructor = dictIntPtrConstructor.GetOrAdd(t, grabIntPtrConstructor);
            if (constructor == null)
                throw new MissingMethodException(t.FullName, ".ctor(IntPtr)");
            return constructor.Invoke(new object[] { pointer });
        }
    }
}
