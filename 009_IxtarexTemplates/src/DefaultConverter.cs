using System;
using System.Collections.Generic;

namespace Ixtarex.Templates
{
	public partial class DefaultConverter : ITemplateConverter
	{
		/// <summary>
		/// Creates a fresh name-to-property map for a type, filled from
		/// Util.Extensions.GetProperties.
		/// </summary>
		static Func<Type, System.Collections.Concurrent.ConcurrentDictionary<string, Util.PropertyReference>> createPropRefDict = (type2) => new System.Collections.Concurrent.ConcurrentDictionary<string, Util.PropertyReference>(Util.Extensions.GetProperties(type2));
		System.Collections.Concurrent.ConcurrentDictionary<Type, System.Collections.Concurrent.ConcurrentDictionary<string, Util.PropertyReference>> propertyReferences;
		HashSet<Type> cachedTypes;
		Type ev;
		
		public DefaultConverter(Type type)
		{
			this.Type = type;
			this.propertyReferences = new System.Collections.Concurrent.ConcurrentDictionary<Type, System.Collections.Concurrent.ConcurrentDictionary<string, Util.PropertyReference>>();
			this.cachedTypes = new HashSet<Type>();
			// Property maps for the root type are built during construction, before any conversion
			// runs.
			this.CacheAllProperties(type);
		}
		
		public Type Type { get; private set; }
	}
}
