/*
 * Forwards ball-color lookups to the first enabled container in its list, and keeps itself enabled
 * only while such a container exists. OnStart subscribes to every container's OnEnabledChanged,
 * and each change recomputes this group's Enabled. With no enabled container, ContainsBallColor
 * returns false and GetValueByBallColor returns null.
 */
namespace Game.Scripts.ChameleonBox
{
    using System.Collections.Generic;
    using System.Linq;
    using Ixtarex.Aspects;
    using Ixtarex.Engine;
    using Ixtarex.Util;
    using Scripts.ColorMixerLevelMechanic;

    [Component("Scripts/LevelMechanics/ChameleonBox/ValueByBallColorContainerGroup")]
    public class ValueByBallColorContainerGroup : ValueByBallColorContainer
    {
        #region Fields

        [Provide]
        [FastAccess]
        private List<ValueByBallColorContainer> containers;

        #endregion

        #region Properties

        public List<ValueByBallColorContainer> Containers
        {
            set => this.containers = value;
        }

        /// <summary>
        /// List order decides: if the second and third containers are enabled and the first is not,
        /// the second answers.
        /// </summary>
        private ValueByBallColorContainer ActiveContainer =>
            this.containers.FirstOrDefault(container => container.Enabled);

        #endregion

        #region Methods

        public override bool ContainsBallColor(Game.Utils.BallColorUtils.BallColor ballColor)
        {
            return this.ActiveContainer?.ContainsBallColor(ballColor) ?? false;
        }

        public override object GetValueByBallColor(Game.Utils.BallColorUtils.BallColor ballColor)
        {
            return this.ActiveContainer?.GetValueByBallColor(ballColor);
        }

        public override void OnStart()
        {
            this.containers.ForEach(StartListenContainer);
        }

        public override void OnStop()
        {
            // Only unsubscribes; this group's Enabled keeps whatever value it last had.
            this.containers.ForEach(StopListenContainer);
        }

        private void StartListenContainer(ValueByBallColorContainer container)
        {
            // The handler is attached first, so the forced change sets this group's Enabled from
            // the containers' current state.
            container.OnEnabledChanged += OnAnyContainerChanged;
            container.ForceContructorToCallOnEnabledChanged();
        }

        private void StopListenContainer(ValueByBallColorContainer container)
        {
            container.OnEnabledChanged -= OnAnyContainerChanged;
        }

        private void OnAnyContainerChanged()
        {
            // Runs for a change in any container, so a single enabled container is enough to keep
            // the group enabled.
            this.Enabled = this.ActiveContainer != null;
        }

        #endregion
    }
}
