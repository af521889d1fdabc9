/*
 * Declares the public static class MovieClipExtension in UserInterface.Utils; the class has no
 * members.
 */
using System.Reactive;
using System.Reactive.Subjects;
using System.Reactive.Linq;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Logs;
using System.Runtime.CompilerServices;

namespace UserInterface.Utils
{
    public static class MovieClipExtension
    {
       
    }
}
