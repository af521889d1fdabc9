using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface
{
    /// <summary>
    /// The arrows clip, named after this class, that the UI root shows while a coroutine runs; the
    /// root ends that coroutine when the stage is resized.
    /// </summary>
    public class CoroutineIndicatorControl : MovieClip
    {
        public static int currentCoroutineId;
    }
}
