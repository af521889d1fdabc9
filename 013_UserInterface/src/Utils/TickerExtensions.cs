/*
 * Declares the public static class TickerExtensions, which has no members.
 */
using System.Reactive;
using System.Reactive.Subjects;
using System.Reactive.Linq;
using Ixtarex.Engine.UI.Animation;
using System.Runtime.CompilerServices;

namespace UserInterface.Utils
{
    public static class TickerExtensions
    {
    }
}
