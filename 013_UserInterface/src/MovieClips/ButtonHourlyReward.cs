/*
 * A button for the hourly reward. It shows the spin wheel's hourly-reward icon when the reward is
 * available. A per-frame handler matches a notification icon to availability and flags the manager
 * as notified when the icon appears.
 */
using System;
using Game.Components;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using Color = Ixtarex.Engine.Color;


namespace UserInterface.MovieClips
{
    public class ButtonHourlyReward : UIButton
    {
        public MovieClip hitzone;
        public MovieClip iconContainer;
        public UITimer timer;
        public MovieClip icon;
        public MovieClip iconNotification;

        private Sprite stars = null;
        private GameObject starsObj = null;
        private HourlyRewardManager manager = null;

        public ButtonHourlyReward() : base()
        {

        }

        public void UpdateRender()
        {
            // Returns unchanged when there is no hourly-reward definition. An unavailable reward
            // also leaves the icon as it was rather than hiding it.
            var hourlyRewardDefantion = DataManager.GetSpinWheelDefinitionFromTypeId(SpinWheelData.eSpinWheelType.HOURLY_REWARD)?.HourlyReward;
            if (hourlyRewardDefantion is null)
                return;

            var starsPath = hourlyRewardDefantion.Icon;
            if (starsPath is not null && icon is not null && HourlyRewardManager.instance?.IsAvailable() == true)
            {
                icon.Visible = true;
                icon.ContentPath = starsPath;
            }
        }

        void ButtoHourlyReward_EnterFrame(object sender, EventArgs e)
        {
            manager = HourlyRewardManager.instance;

            if (manager is null)
                return;

            var isVisible = manager.IsAvailable();

            // Only a change in availability writes anything; the notified flag is set each time
            // the icon goes from hidden to shown.
            if(iconNotification.Visible != isVisible)
            {
                iconNotification.Visible = isVisible;
                if (isVisible)
                    manager.IsNotified = true;
            }
        }
    }
}
