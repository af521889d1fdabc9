/*
 * Collects performance options from providers and passes each option to appliers. Providers are
 * only stored; options are pushed when an applier is added, and then only to that new applier, by
 * flattening every provider's Options in provider order. OnDestroy drops all providers and
 * appliers.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	[DependsOn(typeof(GameDefinitionSystem))]
	[DependsOn(typeof(SystemLoader))]
	public class PerformanceOptionSystem : ISystem
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Preserve]
        public PerformanceOptionSystem()
        {
            created = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
		public void AddProvider(IPerformanceOptionProvider provider)
		{
			providers.Add(provider);
		}
        
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RemoveProvider(IPerformanceOptionProvider provider)
		{
			providers.Remove(provider);
		}
        
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddApplier(IPerformanceOptionApplier applier)
		{
			appliers.Add(applier);
			// The new applier gets every option of the current providers at once; a provider added
			// later is not applied to appliers already registered.
			Apply(new IPerformanceOptionApplier[] { applier });
		}
        
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RemoveApplier(IPerformanceOptionApplier applier)
		{
			appliers.Remove(applier);
		}
        
		[MethodImpl(MethodImplOptions.NoInlining)]
		void ApplyPerformanceOption(string option, object value, IEnumerable<IPerformanceOptionApplier> applierList)
		{
			foreach (IPerformanceOptionApplier applier in applierList)
			{
				// One option may reach several appliers; each applies the names it knows and
				// ignores the rest. A name offered by two providers is applied twice, in provider
				// order.
				applier.ApplyPerformanceOption(option, value);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void Apply(IEnumerable<IPerformanceOptionApplier> applierList)
		{
			// SelectMany is lazy, so each provider's Options are read during the loop below; with
			// no providers nothing is applied.
			IEnumerable<KeyValuePair<string, object>> options = providers.SelectMany(optionProvider => optionProvider.Options);

			foreach (var option in options)
				ApplyPerformanceOption(option.Key, option.Value, applierList);
		}

        #region ISystem implementation

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ISystem.OnCreate()
		{
			created = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ISystem.OnUpdate(double dt)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ISystem.OnDestroy()
		{
			// Clearing here means a later OnCreate starts with no providers or appliers.
			providers.Clear();
			appliers.Clear();
			created = false;
		}

		#endregion

		bool created;
		List<IPerformanceOptionProvider> providers = new List<IPerformanceOptionProvider>();
		List<IPerformanceOptionApplier> appliers = new List<IPerformanceOptionApplier>();
	}
}
