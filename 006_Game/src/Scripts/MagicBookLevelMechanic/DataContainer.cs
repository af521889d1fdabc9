/*
 * Declares DataContainer, a component under a MagicBook component path. It holds a Data instance
 * and offers two Scriptable events, ComponentCreated and DataChanged. The public Data property is
 * setter-only and sits beside a private data field.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;

using System.Runtime.CompilerServices;

using System;



#pragma warning disable 1591, 169, 807, 596, 219, 67, 414

namespace Game.Scripts.MagicBookLevelMechanic
{
    [Component("Scripts/LevelMechanics/MagicBook/MagicBookDataContainer")]
    public class DataContainer : Component, IFastAccess
    {
        /// <summary>
        /// Standard EventHandler events: subscribers receive the sender and an EventArgs. Raising
        /// either event with no subscribers needs a null check.
        /// </summary>
        [Scriptable]
        public event EventHandler ComponentCreated;

        [Scriptable]
        public event EventHandler DataChanged;

        private Data data;

        public Data Data
        {
            [Ixtarex.Util.Preserve]
            set { }
        }

        [Ixtarex.Util.Preserve]
        protected override void OnCreate()
        {
        }

        [Ixtarex.Util.Preserve]
        public DataContainer()
        {
        }

        /// <summary>
        /// Explicit implementation, reachable only through an IFastAccess reference.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
