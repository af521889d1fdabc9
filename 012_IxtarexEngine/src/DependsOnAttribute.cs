using System;using Ixtarex.Templates;
using System.Runtime.CompilerServices;
namespace Ixtarex.Engine
{
    /// <summary>
    /// A <see cref="DependsOnAttribute"/> describes a component's hard dependancies. 
    /// A component must depend on another if it reqiures another component. ex. a <see cref="MeshComponent"/> requires a 
    /// <see cref="TransformComponent"/> since it has to be in the world and have a position.
    /// 
    /// Components are also <see cref="DependsOfAttribute"/> for soft deps
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class DependsOnAttribute : Attribute
    {
        /// <summary>
        /// The dependency
        /// </summary>
        public readonly Type Dependency;
        /// <summary>
        /// Initializes a new instance of the <see cref="DependsOnAttribute"/> class.
        /// </summary>
        /// <param name="dependency">The dependency.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DependsOnAttribute(Type dependency)
        {
            // AllowMultiple lets one component declare several hard dependencies, one attribute
            // each; the type is stored as given, with no check that it is a component and no
            // rejection of null.
            this.Dependency = dependency;
        }
    }
}
