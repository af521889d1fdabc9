/*
 * Adds a configured offset to flyer parameters produced by the flyer animator. OnStart registers
 * FlyerParametersModifier on the static AutoFlyerParametersModifiers event. Each call then adds
 * the configured ending point offset and real ending point to the parameters passed in.
 */
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Game.Animation;
using Game.Animation.FlyerAnimator;
using Ixtarex.Aspects;

namespace Game.Characters.Animators.Decoration
{
	[ComponentAttribute ("Animations/CharacterAnimationControllerDecorators/FlyerParamatersOffsetModifier", false)]
	public class FlyerParamatersOffsetModifier : Decorator, IFastAccess
	{
		private FlyerParameters flyerParamatersOffset;

		public FlyerParameters FlyerParamatersOffset
		{
			set
			{
				flyerParamatersOffset = value;
			}
		}

		public override void OnStart ()
		{
			base.OnStart ();

			FlyerAnimator.AutoFlyerParametersModifiers += FlyerParametersModifier;
		}

		private void FlyerParametersModifier (FlyerParameters flyerParamaters)
		{
			// Once game time is past the flyer's ending time, the handler unregisters itself, yet
			// it still applies the offset on that final call.
			var flyerEnded = Game.GameTime > flyerParamaters.EndingTime;
			if (flyerEnded)
			{
				FlyerAnimator.AutoFlyerParametersModifiers -= FlyerParametersModifier;
			}

			// Offsets are added to what is already there: an ending point offset of (2,0,0) plus a
			// configured (0,1,0) becomes (2,1,0).
			flyerParamaters.EndingPointOffset += flyerParamatersOffset.EndingPointOffset;
			flyerParamaters.RealEndingPoint += flyerParamatersOffset.RealEndingPoint;
		}

		public FlyerParamatersOffsetModifier()
		{
			InitFastAccess();
		}

		void IFastAccess.SetFastValue (int token, int level, object value)
		{
			// One token writes the offset at level 0 and another runs OnStart, which registers the
			// modifier again.
			switch (token)
			{
				case 811:
					{
						switch (level)
						{
							case 0:
								flyerParamatersOffset = (FlyerParameters)value;
								break;
						}
						break;
					}
				case 5510:
					{
						switch (level)
						{
							case 0:
								OnStart();
								break;
						}
						break;
					}
			}
		}


		static Dictionary<FastTokenKey, int> __FastAccessMap;
	}
}
