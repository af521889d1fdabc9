using Ixtarex.Engine.UI.Flash.Display;

namespace Ixtarex.Engine.UI.Utils
{
    /// <summary>
    /// Represent an object pool restricted to the DisplayObject type.
    /// </summary>
    /// <typeparam name="T">Display object type.</typeparam>
    public class DisplayObjectsPool<T> : ObjectsPool<T> where T : DisplayObject
    {
    }
}
