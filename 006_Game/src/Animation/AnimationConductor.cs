/*
 * Keeps a list of AnimationActivator members and passes event names and times on to the active
 * ones. Each call first goes to the lead (the first active member) inside a guard that swallows
 * MissingReferenceException. It then goes to every active member in list order.
 */
using System.Collections.Generic;
using Game.Scripts;

namespace Game.Animation
{
    public class AnimationConductor
    {
        List<AnimationActivator> members = new List<AnimationActivator>();
        string lastEvent;

        /// <summary>
        /// First active member in list order, or null when none is active, in which case the ?.
        /// calls below do nothing.
        /// </summary>
        AnimationActivator Lead => members.Find(activator => activator.Active);
        public void Add(AnimationActivator animationActivator)
        {
            members.Add(animationActivator);
        }

        public void Remove(AnimationActivator animationActivator)
        {
            members.Remove(animationActivator);
        }

        public void TriggerEvent(string eventName)
        {
            try
            {
                Lead?.TriggerEvent(eventName);
            }
            catch (MissingReferenceException)
            {
            }
            
            // FindAll builds a new list, so adding or removing members during these calls does not
            // disturb the loop. An exception thrown here is not caught, and lastEvent is then left
            // unchanged.
            members.FindAll(activator => activator.Active).ForEach(activator => activator.TriggerEvent(eventName));
            lastEvent = eventName;
        }

        public void SetTime(float time)
        {
            try
            {
                Lead?.SetTime(time);
            }
            catch (MissingReferenceException)
            {
            }

            members.FindAll(activator => activator.Active).ForEach(activator => activator.SetTime(time));
        }
    }
}
