using System.ComponentModel;
using System.Runtime.CompilerServices;
using Ixtarex.Engine.UI.Flash.ActionScript;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Templates;
namespace Ixtarex.Engine.UI.Flash.Text
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public partial class StyleSheet
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StyleSheet()
        {
        }

        /// <summary>
        /// Appends to the list. An existing entry with the same name is not replaced, so one name
        /// can appear more than once.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetStyle(string styleName, TextFormat textFormat)
        {
            StyleSheetData styleSheetData = default(StyleSheetData);
            styleSheetData.styleName = styleName;
            styleSheetData.textFormat = textFormat;
            StyleSheetData item = styleSheetData;
            this.styleSheetList.Add(item);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Clear()
        {
            this.styleSheetList.Clear();
        }

        /// <summary>
        /// One named style paired with its text format.
        /// </summary>
        private struct StyleSheetData
        {
            public string styleName;

            public TextFormat textFormat;
        }
    }
}
