/*
 * An animation controller that passes its events on to the decorator components on the same game
 * object. OnStart collects every Decorator there and gives each a back reference to this
 * controller, which decorators use to force animations. The sealed overrides for skill cluster
 * activation and animator events first run an overridable _Base hook, which is empty here. They
 * then call each decorator in the order GetComponents returned them. Because those overrides are
 * sealed, subclasses extend behaviour through the hooks.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using Game.Scripts.TapLogic;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game.Characters.Animators.Decoration
{
	public class DecorableCharacterAnimationController : CharacterAnimationController, IFastAccess
	{
		protected IEnumerable<Decorator> Decorators;

		public override void OnStart ()
		{
			base.OnStart ();

			var me = this;
			// Decorators are gathered only here, so a decorator added to the object after OnStart
			// is not called unless the list is replaced through fast access.
			Decorators = me.GameObject.GetComponents<Decorator> ();
			Decorators.ForEach (decorator => decorator.CharacterAnimationController = me);
		}

		protected sealed override void OnSkillClusterActivated (Cluster cluster)
		{
			// The controller's own hook runs before any decorator sees the cluster.
			OnSkillClusterActivated_Base (cluster);
			Decorators.ForEach (decorator => decorator.OnSkillClusterActivated (cluster));
		}

		protected sealed override void Animator_EventHandlers (object sender, AnimatorEventArgs eventArgs)
		{
			Animator_EventHandlers_Base (sender, eventArgs);
			Decorators.ForEach (decorator => decorator.Animator_EventHandlers (sender, eventArgs));
		}

		protected virtual void OnSkillClusterActivated_Base (Cluster cluster)
		{ }

		protected virtual void Animator_EventHandlers_Base (object sender, AnimatorEventArgs eventArgs)
		{ }

		public DecorableCharacterAnimationController()
		{
			InitFastAccess();
		}

		/// <summary>
		/// Builds this class's fast-access map on the first instance.
		/// </summary>
		private void InitFastAccess()
		{
			__FastAccessMap = IFastAccessHelpers.CreateMap(__FastAccessMap, typeof(DecorableCharacterAnimationController));
		}

		void IFastAccess.SetFastValue (int token, int level, object value)
		{
			// Apart from the Decorators field, these tokens call methods. For the two event
			// handlers, the value is an object array with the sender at index 0 and the event args
			// at index 1.
			switch (token)
			{
				case 796:
					{
						switch (level)
						{
							case 0:
								Decorators = (IEnumerable<Decorator>)value;
								break;
						}
						break;
					}
				case 5504:
					{
						switch (level)
						{
							case 0:
								OnStart();
								break;
						}
						break;
					}
				case 5540:
					{
						switch (level)
						{
							case 0:
								OnSkillClusterActivated_Base((Cluster)value);
								break;
						}
						break;
					}
				case 5527:
					{
						switch (level)
						{
							case 0:
								OnSkillClusterActivated((Cluster)value);
								break;
						}
						break;
					}
				case 5552:
					{
						switch (level)
						{
							case 0:
								Animator_EventHandlers_Base(((object[])value)[0], (AnimatorEventArgs)((object[])value)[1]);
								break;
						}
						break;
					}
				case 15186:
					{
						switch (level)
						{
							case 0:
								Animator_EventHandlers(((object[])value)[0], (AnimatorEventArgs)((object[])value)[1]);
								break;
						}
						break;
					}
			}
		}


		static Dictionary<FastTokenKey, int> __FastAccessMap;

		/// <summary>
		/// Offset from the target of where the impact effect shows.
		/// </summary>
		protected Vector3 ImpactFxWorldPositionOffset { get; set; }

		/// <summary>
		/// Switches the character's effects (the objects of its particle systems) on or off.
		/// </summary>
		internal void ActivateFxs(bool value)
		{
			foreach (ParticleSystemComponent fx in GameObject.GetComponentsInChildren<ParticleSystemComponent>())
				fx.GameObject.Enabled = value;
		}
	}
}
