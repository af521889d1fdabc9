using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// Encapsulates a block type with
    /// initial configuration.
    /// </summary>
    public class BlockTemplate
    {
        /// <summary>
        /// Creates a new template instance.
        /// </summary>
        /// <param name="templateName">A name for the template.</param>
        /// <param name="blockname">Name of the block type to clone.</param>
        /// <param name="initializationList">Initialization list for each of the properties of the block cloned.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public BlockTemplate(string templateName, string blockname, Dictionary<string, string> initializationList, string filePath = null)
        {
            // The dictionary is kept by reference, so later edits to it change what
            // InitBlockProperties applies.
            TemplateName = templateName;
            BlockName = blockname;
            InitializationList = initializationList;
            FilePath = filePath;
        }

        /// <summary>
        /// Gets a factory interface for the block of the template.
        /// </summary>
        public BlockFactory Factory { [MethodImpl(MethodImplOptions.NoInlining)] get; }



        /// <summary>
        /// Gets the template name.
        /// </summary>
        public string TemplateName { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        /// <summary>
        /// Gets the block name.
        /// </summary>
        public string BlockName { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        /// <summary>
        /// Gets the initialization dictionary for the template.
        /// </summary>
        public Dictionary<string, string> InitializationList { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        /// <summary>
        /// Gets the path to the xml file where this block is defined.
        /// </summary>
        public string FilePath { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        /// <summary>
        /// Initializes the public properties for a block.
        /// </summary>
        /// <param name="block">The block to work on.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitBlockProperties(Block block)
        {
            // Properties are assigned in dictionary enumeration order. Each key must name a public
            // property of the block's runtime type; otherwise GetProperty returns null and
            // SetValue throws.
            foreach (KeyValuePair<string, string> entry in InitializationList)
            {
                PropertyInfo pi = block.GetType().GetProperty(entry.Key);
                // Convert.ChangeType parses strings with the current culture, so a value such as
                // "1.5" depends on the locale. Targets that are not IConvertible, such as enums,
                // throw InvalidCastException.
                pi.SetValue(block, Convert.ChangeType(entry.Value, pi.PropertyType), null);
            }
        }
    }
}
