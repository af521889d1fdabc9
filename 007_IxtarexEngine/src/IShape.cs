/*
 * Declares a shape contract whose only member is a parameterless change notification event.
 */
using System;
namespace Ixtarex.Engine
{
    public interface IShape
    {
        event System.Action OnShapeChanged;
    }
}
