/*
 * Declares IconCurrencies, a MovieClip subclass with a parameterless constructor and one that
 * takes a type string, both with empty bodies. Also declares IconCurrenciesSmall, which adds
 * nothing to IconCurrencies.
 */
using Ixtarex.Aspects;
using Game.Components;
using Game.DataTables;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI;

using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Filters;

using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash;


namespace UserInterface.MovieClips
{
    public class IconCurrencies : Ixtarex.Engine.UI.Flash.Display.MovieClip
    {
        public IconCurrencies()
        {

        }

        public IconCurrencies(string type)
        {

        }
    }


    public class IconCurrenciesSmall : IconCurrencies
    {
    }
}
