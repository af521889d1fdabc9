/*
 * Maps integer ranges to components. A selector holds a list of range and component pairs and
 * returns the first pair whose inclusive range holds a value, so overlapping ranges resolve in
 * list order.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Ixtarex.Engine;


namespace Game.Scripts.TenLevelChallengePianoFeature
{
	[Component("Scripts/TenLevelChallenge/ComponentSelector")]
	public class ComponentSelector<TComponent> : Component
	{
		#region Properties
		public List<ComponentByRange<TComponent>> AllComponentByRange
		{
			set => _allComponentByRange = value;
			get => _allComponentByRange;
		}
		#endregion

		#region Components
		private List<ComponentByRange<TComponent>> _allComponentByRange;
		#endregion

		/// <summary>
		/// The component whose range holds the value (bounds included); the default when none does.
		/// </summary>
		public TComponent ComponentFromNormalizedValue(int value)
		{
			// With ranges 1–2 and 3–5, the value 3 returns the second entry's component. A null
			// list or no match gives default, which is null for class types.
			var entry = _allComponentByRange?.FirstOrDefault(item => item.Range.Min <= value && value <= item.Range.Max);
			return entry == null ? default : entry.Component;
		}
	}
	
	public class ComponentByRange<TComponent>
	{
		#region Properties
		public Range<int> Range
		{
			set => _range = value;
			get => _range;
		}
		public TComponent Component
		{
			set => _component = value;
			get => _component;
		}
		#endregion
		#region Components
		private Range<int> _range;
		private TComponent _component;
		#endregion
	}
}
