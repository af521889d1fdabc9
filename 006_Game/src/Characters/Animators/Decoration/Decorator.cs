using System;
using System.Reflection;
using Ixtarex.Engine;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Game.Scripts.TapLogic;

namespace Game.Characters.Animators.Decoration
{
	/// <summary>
	/// Base for add-ons driven by DecorableCharacterAnimationController. Both hooks do nothing by
	/// default, so a subclass overrides only the events it reacts to.
	/// </summary>
	public abstract class Decorator : Component, IDecorator, IFastAccess
	{
		private CharacterAnimationController characterAnimationController;

		public CharacterAnimationController CharacterAnimationController
		{
			protected get
			{
				return characterAnimationController;
			}
			set
			{
				characterAnimationController = value;
			}
		}

		public virtual void Animator_EventHandlers (object sender, AnimatorEventArgs eventArgs)
		{ }

		public virtual void OnSkillClusterActivated (Cluster cluster)
		{ }

		protected Decorator()
		{
		}

		/// <summary>
		/// Builds, on the first instance, the fast-access map of this decorator's class and of each
		/// decorator class between it and Decorator whose map is still unset.
		/// </summary>
		protected void InitFastAccess()
		{
			for (Type type = GetType(); type != null && typeof(Decorator).IsAssignableFrom(type); type = type.BaseType)
			{
				FieldInfo mapField = type.GetField(nameof(__FastAccessMap), BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
				if (mapField != null && mapField.GetValue(null) == null)
					mapField.SetValue(null, IFastAccessHelpers.CreateMap(null, type));
			}
		}

		void IFastAccess.SetFastValue (int token, int level, object value)
		{
			FastAccess.SetFastValue<Decorator>(__FastAccessMap, this, token, level, value);
		}


		static Dictionary<FastTokenKey, int> __FastAccessMap;

		/// <summary>
		/// The game object the decorator sits on.
		/// </summary>
		protected GameObject Node => GameObject;
	}
}
