/*
 * Collects named text formats and tells listeners through InnerChanged each time the collection
 * changes. SetStyle appends an entry even when the name is already there, so a name can occur more
 * than once, and Clear removes every entry. A Textfield subscribes to InnerChanged when the sheet
 * is assigned to it and unsubscribes when the sheet is replaced.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Templates;
namespace Ixtarex.Engine.UI.Flash.Text
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public partial class StyleSheet
    {
        private readonly System.Collections.Generic.List<StyleSheetData> styleSheetList = new System.Collections.Generic.List<StyleSheetData>();

        /// <summary>
        /// Raised when a style is set or the sheet is cleared, so the text fields using it format
        /// again.
        /// </summary>
        public event System.Action InnerChanged;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StyleSheet()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetStyle(string styleName, TextFormat textFormat)
        {
            // Each call adds a new entry after the existing ones, and listeners run only after the
            // add.
            StyleSheetData styleSheetData = default(StyleSheetData);
            styleSheetData.styleName = styleName;
            styleSheetData.textFormat = textFormat;
            StyleSheetData item = styleSheetData;
            this.styleSheetList.Add(item);
            this.InnerChanged?.Invoke();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Clear()
        {
            this.styleSheetList.Clear();
            this.InnerChanged?.Invoke();
        }

        private struct StyleSheetData
        {
            public string styleName;

            public TextFormat textFormat;
        }
    }
}
