/*
 * A generic table row with an id of type T, an integer weight and an EnabledInContainer flag.
 */
using Ixtarex.Engine.TableLoader;
using Newtonsoft.Json;

namespace Game.DataTables
{
    public class WeightedElement<T> : GenericElement<T>
    {
        public T Id { set; get; }
        public int Weight { set; get; }
        public bool EnabledInContainer { set; get; }
    }
}
