/*
 * Holds a regex, built once in the static constructor, that splits a file name at its last dot
 * into filename and extension, for example "a.b.txt" into "a.b" and "txt".
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Ixtarex.Util
{
    public static class MorePath
    {
        private static string searchedGameRootPathString;
        public static string SearchedGameRootPathString { get { return searchedGameRootPathString; } }

        private static Dictionary<string, DateTime> workaroundForDuplicateEvents;

        private static Regex fileCapture;
        static MorePath()
        {
            fileCapture = new Regex("(?<filename>.+)\\.(?<extension>[a-zA-Z0-9_-]+)(?<rndstr>_[a-zA-Z0-9]{6})?$");
        }
    }
}
