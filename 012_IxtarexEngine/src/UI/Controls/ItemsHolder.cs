/*
 * A ContainerControl whose only added behavior is IFastAccess: SetFastValue forwards to
 * FastAccess.SetFastValue typed as ItemsHolder, with the class's static token map.
 */
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Util;
using Ixtarex.Templates;
using Ixtarex.Aspects;

namespace Ixtarex.Engine.UI.Controls
{
    public class ItemsHolder : ContainerControl, IFastAccess
    {
        public ItemsHolder()
        {
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            FastAccess.SetFastValue<ItemsHolder>(__FastAccessMap, this, token, level, value);
        }

        private static System.Collections.Generic.Dictionary<FastTokenKey, int> __FastAccessMap;
    }
}
