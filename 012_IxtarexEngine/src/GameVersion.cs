/*
 * Parses a dotted version string into major, minor and hotfix numbers plus trailing letters, and
 * orders versions by those parts in that sequence.
 */
using System;

namespace Ixtarex.Engine
{
    public class GameVersion : IComparable<GameVersion>, IComparable
    {
        private string fullVersion;
        private int majorVersion, minorVersion, hotfix;
        private string trailingLetters;

        public string FullVersion
        {
            get => fullVersion;
            private set => this.fullVersion = value;
        }

        public int MajorVersion
        {
            get => majorVersion;
            private set => this.majorVersion = value;
        }

        public int MinorVersion
        {
            get => minorVersion;
            private set => this.minorVersion = value;
        }

        public int Hotfix
        {
            get => hotfix;
            private set => this.hotfix = value;
        }

        public string TrailingLetters
        {
            get => trailingLetters;
            private set => this.trailingLetters = value;
        }

        public GameVersion(string verison)
        {
            Parse(verison);
        }

        private void Parse(string version)
        {
            fullVersion = version;
            int commaIndex = FullVersion.IndexOf(".");
            // Major Version : X
            MajorVersion = int.Parse(FullVersion.Substring(0, commaIndex));
            // Minor Version : Y
            int nextCommaIndex = FullVersion.IndexOf(".", commaIndex + 1);
            MinorVersion = int.Parse(FullVersion.Substring(commaIndex + 1, nextCommaIndex - commaIndex - 1));
            // Hotfix version
            int thirdCommaIndex = FullVersion.IndexOf(".", nextCommaIndex + 1);
            bool foundHotfix = thirdCommaIndex < 0 ? false : true;

            int hotfixStartIndex = nextCommaIndex + 1;
            int hotfixSize = foundHotfix ? (thirdCommaIndex - nextCommaIndex - 1) : (FullVersion.Length - nextCommaIndex - 1);

            Hotfix = int.Parse(FullVersion.Substring(hotfixStartIndex, hotfixSize));
            // trailing letters
            TrailingLetters = "";
            // Only text after a third dot is scanned, and every non-digit character is kept, so
            // "1.2.3.4.rc" yields ".rc".
            foreach (char letter in foundHotfix ? FullVersion.Substring(thirdCommaIndex + 1) : "")
                if (!char.IsDigit(letter))
                    TrailingLetters += letter;
        }

        /// <summary>
        /// A null other sorts before this instance. Parts compare numerically, so 1.10.0 is above
        /// 1.9.0. Letters compare last by ordinal order, where an empty string comes before any
        /// letters.
        /// </summary>
        public int CompareTo(GameVersion other)
        {
            if (other == null)
                return 1;

            int result = MajorVersion.CompareTo(other.MajorVersion);
            if (result != 0)
                return result;

            result = MinorVersion.CompareTo(other.MinorVersion);
            if (result != 0)
                return result;

            result = Hotfix.CompareTo(other.Hotfix);
            if (result != 0)
                return result;

            return string.CompareOrdinal(TrailingLetters, other.TrailingLetters);
        }

        /// <summary>
        /// Any object that is not a GameVersion becomes null and so compares as smaller.
        /// </summary>
        public int CompareTo(object obj)
        {
            return CompareTo(obj as GameVersion);
        }
    }
}
