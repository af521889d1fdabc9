/*
 * A MovieClip subclass that subscribes its own handler to AddedToStage when it is constructed and
 * implements IFastAccess through an explicit SetFastValue, adding no fields of its own.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using System;
using UserInterface.Components;

namespace UserInterface.MovieClips
{
    [Ixtarex.Aspects.FastAccess]
    public class LoadingGeneric : MovieClip, IFastAccess
    {
        public LoadingGeneric()
            : base()
        {
            AddedToStage += LoadingGeneric_AddedToStage;
        }

        private void LoadingGeneric_AddedToStage(object sender, EventArgs e)
        {
            
        }


        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
