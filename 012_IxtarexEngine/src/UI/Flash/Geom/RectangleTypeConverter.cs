/*
 * Declares a TypeConverter subclass with no overrides, so every conversion uses the base
 * TypeConverter behavior.
 */
using System.ComponentModel;

namespace Ixtarex.Engine.UI.Flash.Geom
{
    public unsafe class RectangleTypeConverter : TypeConverter
    {
        public RectangleTypeConverter()
        {
        }
    }

}
