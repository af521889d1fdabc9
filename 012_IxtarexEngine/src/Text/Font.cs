/*
 * Keeps a font's file path and a set of characters to ignore, and notifies subscribers through
 * OnChanged whenever that set or the meta file data changes. All change paths run through
 * UpdateLookupTable, which only raises the event. Setting FilePath raises nothing.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Util.MetaFileLite;

namespace Ixtarex.Engine.Text
{
    public class Font
    {
        /// <summary>
        /// The backing delegate for OnChanged, null while nobody is subscribed.
        /// </summary>
        private ChangedDelegate OnFontChanged;

        public event ChangedDelegate OnChanged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { OnFontChanged += value; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { OnFontChanged -= value; }
        }
        public delegate void ChangedDelegate(Font font);

        HashSet<char> IgnoredCharacters = new HashSet<char>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Font()
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Font(string filepath)
            : this()
        {
            FilePath = filepath;
        }

        private string _FilePath;
        public string FilePath
        {
            get { return _FilePath; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _FilePath = value;
            }
        }


        public bool HasLookupTable
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return true; }
        }

        IFontMetaFile _MetaFileData;
        private IFontMetaFile MetaFileData
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Each assignment raises OnChanged, even when the value is the same.
                _MetaFileData = value;
                UpdateLookupTable();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddIgnoredCharacter(char chr)
        {
            // HashSet.Add returns false for a character already in the set, so adding a character
            // twice raises no second event.
            if (IgnoredCharacters.Add(chr))
                UpdateLookupTable();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemovedIgnoredCharacter(char chr)
        {
            // Removing a character that isn't in the set raises no event.
            if (IgnoredCharacters.Remove(chr))
                UpdateLookupTable();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateLookupTable()
        {
            // The characters the font draws change, so whoever lays text out with it is told.
            OnFontChanged?.Invoke(this);
        }
    }


}
