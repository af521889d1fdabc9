using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;


namespace UserInterface
{
    /// <summary>
    /// At this level every UI class should respect a set of rules.
    /// This interface will be used to enforce the first one.
    /// </summary>
    public interface IBackKeyHandler
    {
        /// <summary>
        /// For screens that react to the device back key.
        /// </summary>
        InteractiveObject BackKeyHandler { get; }

        /// <summary>
        /// Called when the back key is released.
        /// </summary>
        void BackKeyReleased();
    }


}
