/*
 * Declares a TableBase subtype for rows of a class type T that has a parameterless constructor,
 * overriding AddElement and Clear. The nested abstract Row holds a write-only string Id, and the
 * generic Row<V> adds a write-only Value of type V.
 */
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using static Game.Scripts.GameLogic;
using Ixtarex.Templates;
using Ixtarex.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Game.Components;
using Game.Online;
using Game.Boosters;
using Game.Scripts.TapLogic;

using System.Runtime.CompilerServices;

namespace Game.DataTables
{
    public class ClassTable<T> : Ixtarex.Engine.TableLoader.TableBase where T : class,new()
    {
        public override void AddElement( object element ) { }

        public override void Clear() { }

        abstract class Row { public string Id{ [MethodImpl( MethodImplOptions.NoInlining )] set{} } }

        class Row< V > : Row { public V Value{ [MethodImpl( MethodImplOptions.NoInlining )] set{} } }
    }
}
