/*
 * Base MovieClip for the age-gate steps; the consent, gender, Google and numbers panels derive
 * from it.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.MovieClips
{
    public class AgeGatePanel : MovieClip, IFastAccess
    {
        /// <summary>
        /// Static, so one token is shared by every panel instance of every subclass.
        /// </summary>
        private static TweenCancellationToken tweenCancellationToken;
        private const float AnimTime = 200f;

        /// <summary>
        /// Only sets Visible to true, with no tween, so the panel appears at once.
        /// </summary>
        public void Show()
        {
            Visible = true;
        }

        #region IFastAccess
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
        #endregion
    }
}
