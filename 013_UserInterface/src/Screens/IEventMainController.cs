/*
 * Contract for a controller that an EventMain screen hands its work to. The controller holds the
 * screen through a read-write property and receives its stage-added and stage-removed events and
 * its focus-in action. It also builds the header updater for the screen.
 */
using Game.SocialEvents.ConcreteEvents;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Manhattan;
using System;
using System.Reactive.Subjects;
using UserInterface.MovieClips;

namespace UserInterface.Screens
{
    /// <summary>
    /// This interface defines the functionality for an <see cref="EventMain"/> controller.
    /// </summary>
    public interface IEventMainController
    {
        EventMain EventMain
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void OnAddedToStage(object sender, EventArgs e);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void OnRemovedFromStage(object sender, EventArgs e);

        /// <summary>
        /// Receives the stack action arguments for the Menu together with the default focus-in
        /// handler as a callback, so an implementation can choose whether and when to run the
        /// default behaviour.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void OnFocusIn(ViewsStackActionArgs<Menu> actionArgs, Action<ViewsStackActionArgs<Menu>> baseCallback);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        IEventMainHeaderUpdater CreateHeaderUpdater();
    }
}
