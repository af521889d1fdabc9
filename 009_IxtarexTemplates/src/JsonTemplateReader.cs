using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Ixtarex.Templates;
using Ixtarex.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using Newtonsoft.Json.Linq;
using static Ixtarex.Templates.TObject;
using Ixtarex.Templates.Serialization;

namespace Ixtarex.Templates
{
    public partial class JsonTemplateReader : TemplateReader
    {
        static public Func<Func<KeyValuePair<TNode, TObject>>, Task<KeyValuePair<TNode, TObject>>> RunHandler;

        private List<string> excludeLayers = null;
        TObject defaultTemplate = null;
        List<TObject> localTemplates = new List<TObject>();
        List<string> declaredLayers = null;
        JsonReader reader;
        BinaryJsonReader binaryReader;
        string sourceName;
        Version version;
        bool loaded = false;

        List<Task<KeyValuePair<TNode, TObject>>> dependencies;

        [PreserveAttribute]
        public JsonTemplateReader(Stream stream, string sourceName, List<string> excludeLayers) : this(stream, sourceName, JsonTemplateFormat.BinaryJson, excludeLayers) { }

        protected JsonTemplateReader(Stream stream, string sourceName, JsonTemplateFormat jsonFormat, List<string> excludeLayers)
        {
            this.excludeLayers = excludeLayers;
            this.sourceName = sourceName;

            reader = new JsonTextReader(new StreamReader(stream));

            dependencies = new List<Task<KeyValuePair<TNode, TObject>>>();

            // The default template carries the source name as an annotation.
            this.defaultTemplate = new TObject() { SourceName = sourceName };
        }

        public bool Parallelize
        {
            set
            {
            }
        }

        protected List<string> ExcludedLayers
        {
            set
            {
                excludeLayers = value;
            }
        }

        void Load()
        {
            // Loads only once. Dispose clears the flag.
            if (loaded)
                return;

            reader.Read(); // read first token
            var parentInfo = new TemplateParentInfo("", sourceName);
            (TObject loadedTemplate, bool hasChanged) = LoadTemplateObject(reader, GetUriWithoutLayer(sourceName), null, ref parentInfo);

            // The root object must parse; a null result is treated as fatal.
            if (loadedTemplate == null)
                throw new NullReferenceException(nameof(loadedTemplate));

            // With no layer object present, the loop runs zero times. Each layer is bound against
            // the format's shared root.
            foreach (var layer in (loadedTemplate.TryGet(TNode.LayerName) as TObject) ?? Enumerable.Empty<TNode>())
            {
                BindNodes(IxtarexTemplateFormat.instance.Root, layer);
            }

            loaded = true;
        }

        void BindNodes(TNode parent, TNode child)
        {
            if (child is TObject)
            {
                // ToList takes a snapshot, because BindBase removes grandchildren from child while
                // the loop runs.
                var grandChildren = ((TObject)child).Where(g => g.Count > 0).ToList();
                foreach (var grandChild in grandChildren)
                {
                    var typeName = (grandChild as TObject)?.TryGet(TNode.TypeName)?.AsString;
                    if (typeName != null)
                    {
                        BindBase(grandChild, typeName);
                    }

                    var computed = new TNode[] { };
                    if (grandChild is TObject)
                        computed = ParseComputedValues(child, (TObject)grandChild).ToArray();

                    // Computed values are evaluated in place. Computed nodes are bound
                    // recursively.
                    foreach (var value in computed)
                        if (value is TValue)
                            (value as TValue).Evaluate();
                        else
                            BindNodes((grandChild is TValue) ? child : parent, value);
                }
            }

            // Only non-root nodes are split. The split uses the layers declared so far, which is
            // null until an Override or Include node names one.
            if (!child.IsRoot)
                TNodeExtensions.Split(child, declaredLayers);
        }

        void BindBase(TNode node, string name)
        {
            // Override and Include markers only add layer names, and start no dependency. Null
            // names and duplicate names are skipped.
            if (TemplateVersions.Override.name == name || TemplateVersions.Include.name == name)
            {
                var layer = ((TObject)(((TObject)node).TryGet(TNode.LayerName)))?.Children.Select(child => child.AsString);

                if (layer != null)
                {
                    declaredLayers = declaredLayers ?? new List<string>();
                    layer.ForEach(l => { if (l != null && !declaredLayers.Contains(l)) declaredLayers.Add(l); });
                }

                node.RemoveSelf();
                return;
            }

            // Any other type name starts a parse task, which is kept in dependencies.
            var task_node = TemplateParser.Parse(IxtarexTemplateFormat.instance, name, null);

            dependencies.Add(task_node);

            // The type node is removed in both branches, so it never stays in the loaded tree.
            node.RemoveSelf();
        }

        public override void Dispose()
        {
            loaded = false;

            reader?.Close();
        }
    }
}
