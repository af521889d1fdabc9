/*
 * Carries the settings one flyer effect is built from, with public setters and internal getters so
 * only this assembly reads them back. EndWorldPosition is a FlyerPosition whose WorldPosition the
 * movements read, while the start is a plain Vector3. The copy constructor copies the eleven
 * properties one by one, so a new property must be added there as well. Reference-typed values
 * such as the callbacks and the container end up shared between both instances.
 */
using System;
using Game.Flyer;
using Ixtarex.Engine;

namespace Game.Animation.FlyerAnimator
{
    public class FlyerParameters
    {
        public string FlyerTemplateName { set; internal get; }
        public Vector3 StartWorldPosition { set; internal get; }
        public FlyerPosition EndWorldPosition { set; internal get; }
        public Time FlyDuration { set; internal get; }
        public Action OnClipEnd { internal get; set; }
        public Action<GameObject> FlyerModifier { internal get; set; }
        public Curve FallbackInterpolate { internal get; set; }
        public AnimationPathDirectionByNameContainer AnimationPathDirectionByNameContainer { internal get; set; }
        public bool UseCurve { internal get; set; }
        public Vector3 ApexPositionOffset { internal get; set; }
        public Time OutroTime { internal get; set; }

        public void Init()
        {
        }

        public FlyerParameters()
        {
        }

        public FlyerParameters(FlyerParameters flyerParameters)
        {
            FlyerTemplateName = flyerParameters.FlyerTemplateName;
            StartWorldPosition = flyerParameters.StartWorldPosition;
            EndWorldPosition = flyerParameters.EndWorldPosition;
            FlyDuration = flyerParameters.FlyDuration;
            OnClipEnd = flyerParameters.OnClipEnd;
            FlyerModifier = flyerParameters.FlyerModifier;
            FallbackInterpolate = flyerParameters.FallbackInterpolate;
            AnimationPathDirectionByNameContainer = flyerParameters.AnimationPathDirectionByNameContainer;
            UseCurve = flyerParameters.UseCurve;
            ApexPositionOffset = flyerParameters.ApexPositionOffset;
            OutroTime = flyerParameters.OutroTime;
        }
    }
}
