/*
 * A leaf node of the template tree that holds one value and records its kind whenever the value is
 * set. Computed values written as "=path" are replaced by the value found at that path from the
 * tree's root. Merging with another value node takes that node's value.
 */
using System;
using System.Diagnostics;
using System.IO;
using Ixtarex.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Templates
{
    [DebuggerDisplay("{Path}={Value}")]
    public class TValue : TNode
    {
        object value;
        /// <summary>
        /// Kept in step with value by the Value setter and read through ValueType.
        /// </summary>
        TValueType valueType;

        public TValue(TName name, object value)
             : base(name)
        {
            // Goes through the setter, so the kind is recorded from the start.
            this.Value = value;
        }
        public TValue(object value)
        {
            this.Value = value;
        }
        public object Value
        {
            get { return this.value; }
            set
            {
                this.value = value;

                // Kinds are checked in order: null, bool, int, long, float, decimal, then any
                // enum, counted as Int32. Every other type, double and string included, is
                // recorded as String. So 42 gives Int32 and 42L gives Int64.
                if (value == null)
                    valueType = TValueType.Null;
                else if (value is bool)
                    valueType = TValueType.Bool;
                else if (value is int)
                    valueType = TValueType.Int32;
                else if (value is long)
                    valueType = TValueType.Int64;
                else if (value is float)
                    valueType = TValueType.Single;
                else if (value is decimal)
                    valueType = TValueType.Decimal;
                else if (value is Enum)
                    valueType = TValueType.Int32;
                else
                    valueType = TValueType.String;
            }
        }
        public TValueType ValueType => valueType;

        /// <summary>
        /// A computed value, "=path", takes the value found at that path from the root.
        /// </summary>
        public void Evaluate()
        {
            var text = this.value as string;
            // The value is left unchanged unless it is text beginning with "=".
            if (text == null || !text.StartsWith("="))
                return;
            // Root is null for a node whose top has no source name, which gives an empty result
            // and no change. Example: "=theme.color" takes the value of theme.color when that last
            // node is a value node.
            var found = TNode.FromPath(text.Substring(1), this.Root);
            if (found.Length > 0 && found[found.Length - 1] is TValue)
                this.Value = (found[found.Length - 1] as TValue).value;
        }

        public override string ToString()
        {
            return value?.ToString();
        }

        public override void MergeWith(TNode node)
        {
            // A value merged from a value drops its own children and takes the other's raw value;
            // any other kind of node falls back to the base merge.
            if (node is TValue)
            {
                var valueNode = node as TValue;

                this.Clear();
                this.Value = valueNode.value;
            }
            else
            {
                base.MergeWith(node);
            }
        }
    }
}
