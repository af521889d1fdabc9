/*
 * Engine component registered under a FlowerBed path. It has write-only Data and TileGameObject
 * properties and an exposed Initialize verb that takes LevelEditorData. The setter and method
 * bodies are empty, so both fields keep their defaults.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game.Scripts.FlowerBed
{
    [Component("Scripts/FlowerBed/Initializer", false)]
    public class Initializer : Component, IFastAccess
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Data data;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private GameObject tileGameObject;

        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        public Data Data
        {
            set
            {
            }
        }

        public GameObject TileGameObject
        {
            set
            {
            }
        }

        [Exposed]
        [Verb]
        public void Initialize(LevelEditorData levelEditorData)
        {
        }

        public Initializer()
        {
        }

        /// <summary>
        /// Routes engine writes by token through the shared static __FastAccessMap to the
        /// FastAccess helper for this Initializer.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            FastAccess.SetFastValue<Initializer>(__FastAccessMap, this, token, level, value);
        }
    }
}
