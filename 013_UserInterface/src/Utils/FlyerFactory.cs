/*
 * A singleton that holds flyer state: a top and a bottom WorldDisplay layer, a GameObject root and
 * a list of FlyerTween. The static constructor builds the one instance, and the private
 * constructor stops other code from creating more. Callers reach Init, Kill, Clear, Paused,
 * Resumed and CreateFlyer through Instance. CreateFlyer takes flyer parameters and a callback that
 * receives return parameters.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using Game.Scripts;
using Game.Scripts.Events;

using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine;

using Ixtarex.Logs;
using UserInterface.Flyers;
using Ixtarex.Util;


namespace UserInterface.Utils
{
    /// <summary>
    /// Class for Flyer Handling
    /// </summary>
    internal class FlyerFactory
    {
        WorldDisplay vfxManagerDisplayTopLayer;
        WorldDisplay vfxManagerDisplayBottomLayer;
        GameObject vfxRootObj;

        /// <summary>
        /// The list is created along with the instance, so it is never null, even before Init runs.
        /// </summary>
        List<FlyerTween> flyerTweens = new List<FlyerTween>();

        #region Properties and Singleton

        static FlyerFactory instance;

        public static FlyerFactory Instance
        {
            [MethodImpl (MethodImplOptions.NoInlining)]
            get { return instance; }
        }

        /// <summary>
        /// The runtime runs this constructor once, before Instance is first read, so Instance never
        /// returns null.
        /// </summary>
        [MethodImpl (MethodImplOptions.NoInlining)]
        static FlyerFactory()
        {
            instance = new FlyerFactory();
        }
        #endregion

        #region Public Methods

        [MethodImpl (MethodImplOptions.NoInlining)]
        private FlyerFactory()
        {
        }

        [MethodImpl (MethodImplOptions.NoInlining)]
        internal void Init()
        {
        }

        [MethodImpl (MethodImplOptions.NoInlining)]
        internal void Kill()
        {
        }

        [MethodImpl (MethodImplOptions.NoInlining)]
        internal void Clear()
        {
        }

        [MethodImpl (MethodImplOptions.NoInlining)]
        internal void Paused()
        {
        }

        [MethodImpl (MethodImplOptions.NoInlining)]
        internal void Resumed()
        {
        }

        [MethodImpl (MethodImplOptions.NoInlining)]
        public void CreateFlyer(EventManager.FlyerParameters flyerParams, Action<EventManager.FlyerReturnParameters> dataReturnCallback)
        {
        }
        #endregion
    }
}
