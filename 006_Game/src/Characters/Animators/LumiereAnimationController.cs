/*
 * On cluster activation, runs the base handling and target setup, then sends the character into
 * its "Flame" element. After transitionTime * 70 it asks the skill broadcaster for a closing cast
 * of targetFade length.
 */
using Game.Scripts;
using Game.Scripts.TapLogic;
using Ixtarex.Engine;
using System.Collections.Generic;

namespace Game.Characters.Animators
{
    [Ixtarex.Engine.Component("Animations/CharacterAnimationController/Lumiere", false)]
    class LumiereAnimationController : CharacterAnimationController
    {
        List<Tile> targetTiles;
        private const float tileZOffset = 2.5f;
        private const float transitionTime = 0.5f;
        private const float targetFade = 2f;

        protected override void OnSkillClusterActivated(Cluster cluster)
        {
            base.OnSkillClusterActivated(cluster);
            SetTargets(cluster);
            TransitionToElement("Flame");
            // The delay reuses transitionTime, the same constant that names the transition length.
            GameObject.Delayer.Set(transitionTime * 70, OnSkillOver);
        }

        void OnSkillOver()
        {
            CaptainPlanetController captainPlanet = GetSkillBroadcaster<CaptainPlanetController>();
            captainPlanet.BeginAnimationCast(targetFade, null, null, null);
        }
    }
}
