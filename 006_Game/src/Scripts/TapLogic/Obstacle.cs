using System.Collections;
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game.Scripts.TapLogic
{
    /// <summary>
    /// A tile element made of child elements: the objects below it.
    /// </summary>
    public class Obstacle : Component, IEnumerable<GameObject>
    {
        public IEnumerator<GameObject> GetEnumerator() => GameObject.Children.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
