/*
 * A MovieClip exposing four numbered UIButton children. Each is written with its full
 * UserInterface.Components type because that namespace is not imported here.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.MovieClips
{
    using TouchEventArgs = Ixtarex.Engine.UI.Flash.Display.TouchEventArgs;

    public class AgeGateSilverGrub : MovieClip, IFastAccess
    {
        public UserInterface.Components.UIButton button_1;
        public UserInterface.Components.UIButton button_2;
        public UserInterface.Components.UIButton button_3;
        public UserInterface.Components.UIButton button_4;

        #region IFastAccess
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
        #endregion
    }
}
