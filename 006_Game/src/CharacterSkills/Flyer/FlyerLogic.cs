/*
 * Flyer components share this base: Init takes a total fly time, flyer parameters and a
 * world-to-VFX-local mapping, and subclasses hook OnInit and OnReset.
 */
namespace Game.CharacterSkills.Flyer
{
	using System;
	using Game.Scripts.Events;
	using Ixtarex.Aspects;
	using Ixtarex.Engine;
	using Ixtarex.Util;
	
	public abstract partial class FlyerLogic : Component, IFastAccess
	{
		protected EventManager.FlyerParameters flyerParams;
		
		public void Init(Time totalFlyTime, EventManager.FlyerParameters flyerParams, Func< Vector3, Vector2> worldToVFXLocal)
		{
		}
		
		private void Reset()
		{
		}
		
		protected virtual void OnInit()
		{
		}
		
		protected virtual void OnReset()
		{
		}
	}
}
