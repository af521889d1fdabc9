/*
 * Contract for an object that keeps an EventMainHeader and refreshes it; the header is read and
 * replaced through a property, and redrawn on request through UpdateHeader.
 */
using Ixtarex.Engine.UI.Flash.Text;

namespace UserInterface.MovieClips
{
    public interface IEventMainHeaderUpdater
    {
        /// <summary>
        /// The property name is lower case, so implementers must use this exact name.
        /// </summary>
        EventMainHeader header
        {
            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get;
            [System.Runtime.CompilerServices.MethodImpl(
                System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set;
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] void UpdateHeader();
    }
}
