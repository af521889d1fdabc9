/*
 * Moves the object from one game object's position toward another's over time.
 */
using System.ComponentModel;
using Ixtarex.Engine;
using Ixtarex.Aspects;

namespace Game.Scripts
{
    [Component("Scripts/Moving")]
    public class Moving : Component
    {
        #region Exposed fields
        public GameObject Start
        {   set
            {
                start = value;
            }
        }
        
        public GameObject End
        {   set
            {
                end = value;
            }
        }

        public float Duration
        {
            set
            {
                duration = value;
            }
        }
        #endregion

        #region Private fields
        GameObject start;
        GameObject end;
        float duration;
        float elapsed;
        #endregion

        #region Public Methods
        public override void OnStart()
        {
            // Translate moves relative to the current position, so this lands on the start
            // position only when the object begins at the origin.
            transform.Translate(start.transform.Position);
        }

        public override void OnUpdate()
        {
            // Lerp factor is duration times elapsed time, e.g. 2 × 0.5 s = 1. Duration 0
            // always gives the start position.
            elapsed += Time.DeltaTime;
            Vector3 target = Vector3.Lerp(start.transform.Position, end.transform.Position, duration * elapsed);
            // Translating by the difference puts the object on the lerp target; with duration 2,
            // after 0.25 s the factor is 0.5, halfway. Start and end positions are read every
            // frame, so moving endpoints are followed.
            transform.Translate(target - transform.Position);
        }
        #endregion
    }
}
