/*
 * Plain holder for an int array of collision data, with a Changed event that others can subscribe
 * to.
 */
using System;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
    public class CollisionMatrix
    {
        [TemplateIgnore(false)]
        public int[] Data;

        public event Action Changed;
    }
}
