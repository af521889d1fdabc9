/*
 * Buttons for social events: the abstract, non-generic SocialEventButtonBase carries a UITimer and
 * an abstract AllowVisible flag, and the generic SocialEventButton<T> ties a button to one event
 * of type T, raises EventChanged with it, owns a CompositeDisposable and a
 * CancellationTokenSource, and leaves UpdateStatus to subclasses. It also gives subclasses SEM,
 * EventManager and CancellationToken, and implements IScoreChangeAnimation and IDisposable.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Game;
using Game.Components;
using Game.DataTables;
using Game.Scripts;
using Game.Scripts.Events;
using Game.SocialEvents;
using Game.SocialEvents.Scoring;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using Ixtarex.Engine;
using UserInterface.Components;
using System.Threading;
using System.Threading.Tasks;
using Game.Tracking;

namespace UserInterface.MovieClips
{
    /// <summary>
    /// Because this base is non-generic, code can hold or list buttons for different event types
    /// under one type and still read or set AllowVisible.
    /// </summary>
    public abstract class SocialEventButtonBase : UIButton, IFastAccess
    {
        public UITimer timer;
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        public abstract bool AllowVisible
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected SocialEventButtonBase()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }

    public abstract class SocialEventButton<T> : SocialEventButtonBase, IScoreChangeAnimation, IDisposable, IFastAccess where T : SocialEvent
    {
        /// <summary>
        /// Readonly only fixes the reference after construction; CompositeDisposable disposes every
        /// item it holds when it is itself disposed, and any item added after that is disposed at
        /// once.
        /// </summary>
        protected readonly CompositeDisposable disposables;

        private CancellationTokenSource cancellationTokenSource;

        private bool allowVisible;

        private T socialEvent;
        /// <summary>
        /// A static field in a generic class exists once per closed type, so
        /// SocialEventButton&lt;A&gt; and SocialEventButton&lt;B&gt; each get their own map.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        public override bool AllowVisible
        {
            get { return allowVisible; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        public bool VisibleAfterEventEnd
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        /// <summary>
        /// Handlers receive the event typed as T, while OnEventChanged and UpdateSocialEvent accept
        /// the base SocialEvent.
        /// </summary>
        public event Action<T> EventChanged;

        public T Event
        {
            get { return socialEvent; }
            // With a protected setter, only this class and its subclasses can change Event, while
            // any caller can read it.
            [MethodImpl(MethodImplOptions.NoInlining)]
            protected set
            {
            }
        }

        /// <summary>
        /// As get-only auto-properties, these can be assigned only in a constructor or initializer
        /// and are fixed after that.
        /// </summary>
        protected SEMComponent SEM
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        protected EventManager EventManager
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        protected CancellationToken CancellationToken
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SocialEventButton()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Dispose()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnAddedToStage(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnRemovedFromStage(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnEventChanged(SocialEvent se)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnVisibilityChanged(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnIrisAssetDownloaded(string assetName)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected abstract void UpdateStatus();

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void UpdateSocialEvent(SocialEvent se)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OnEnterFrame(object sender, EventArgs e)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }

        bool IScoreChangeAnimation.IsScoreChanged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        /// <summary>
        /// A button shows no score animation unless its event type gives it one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        Task<bool> IScoreChangeAnimation.ShowScoreAnimation()
        {
            // Task.FromResult gives an already completed task, so an await on it continues
            // synchronously with false.
            return Task.FromResult(false);
        }
    }
}
