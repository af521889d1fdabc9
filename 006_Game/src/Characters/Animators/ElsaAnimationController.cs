/*
 * Elsa's impact FX end point is shifted by MagicOffset before the base call. An end point of (2,
 * 3, 0) with offset (0, 0.5, 0) lands at (2, 3.5, 0).
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Game.Scripts;
using Ixtarex.Sequences;
using Game.Utils;
using System;

namespace Game.Characters.Animators
{
    public class ElsaAnimationController : CharacterAnimationController, IFastAccess
    {
        public Vector3 MagicOffset { set; private get; }
        public override void StartImpactFX(Vector3 endWorldPosition, Action OnClipEnd = null)
        {
            base.StartImpactFX(endWorldPosition + MagicOffset ,OnClipEnd);
        }
    }
}
