/*
 * Declares the public static class MenuStackExtensions, which has no members.
 */
using System.Reactive;
using System.Reactive.Subjects;
using System.Reactive.Linq;
using Ixtarex.Engine.UI.Controls;

namespace UserInterface.Utils
{
    public static class MenuStackExtensions
    {
        
    }
}
