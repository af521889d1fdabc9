/*
 * Reads one template from a BSON or JSON text stream into a tree of TObject, TArray and TValue
 * nodes, then binds it. Load reads the whole stream into the default template and walks the nodes
 * under each "@layer" entry. A "type" entry there either records extra layer names or requests the
 * named base template as a task, and text values starting with "=" are evaluated.
 * ReadDefaultTemplate waits for those tasks before handing the tree on. GetLayerNames joins the
 * layers found in the file with the declared ones. Load does its work once, guarded by the loaded
 * flag, which Dispose clears.
 */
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
        /// <summary>
        /// The tree every read fills in; a non-null source name makes it a root, so computed values
        /// under it can resolve their paths from it.
        /// </summary>
        TObject defaultTemplate = null;
        List<TObject> localTemplates = new List<TObject>();
        /// <summary>
        /// Layer names gathered from Override or Include type entries during binding; it stays null
        /// until the first one is seen, and readers of it fall back to an empty list.
        /// </summary>
        List<string> declaredLayers = null;
        JsonReader reader;
        /// <summary>
        /// Set only when the BSON format is chosen; the same object is also held in reader.
        /// </summary>
        BsonDataReader binaryReader;
        string sourceName;
        Version version;
        bool loaded = false;

        /// <summary>
        /// Tasks for the base templates named by type entries; ReadDefaultTemplate blocks on all of
        /// them.
        /// </summary>
        List<Task<KeyValuePair<TNode, TObject>>> dependencies;

        /// <summary>
        /// Streams passed here are read as BSON; the protected constructor lets a subclass choose
        /// JSON text instead.
        /// </summary>
        [PreserveAttribute]
        public JsonTemplateReader(Stream stream, string sourceName, List<string> excludeLayers) : this(stream, sourceName, JsonTemplateFormat.BinaryJson, excludeLayers) { }

        protected JsonTemplateReader(Stream stream, string sourceName, JsonTemplateFormat jsonFormat, List<string> excludeLayers)
        {
            this.excludeLayers = excludeLayers;
            this.sourceName = sourceName;

            // The reader is only created here; no token is read until Load.
            reader = jsonFormat == JsonTemplateFormat.BinaryJson ? (binaryReader = new BsonDataReader(stream)) : new JsonTextReader(new StreamReader(stream));

            dependencies = new List<Task<KeyValuePair<TNode, TObject>>>();

            this.defaultTemplate = new TObject() { SourceName = sourceName };
        }

        bool parallelize;

        public bool Parallelize
        {
            get
            {
                return parallelize;
            }
            set
            {
                parallelize = value;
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
            // After a successful load, repeated calls return at once; loaded is set only at the
            // very end, after binding.
            if (loaded)
                return;

            // A fresh reader stands before the first token, so this step is needed for
            // LoadTemplateObject to see StartObject.
            reader.Read(); // read first token
            var parentInfo = new TemplateParentInfo("", sourceName);
            (TObject loadedTemplate, bool hasChanged) = LoadTemplateObject(reader, GetUriWithoutLayer(sourceName), null, ref parentInfo);

            if (loadedTemplate == null)
                throw new NullReferenceException(nameof(loadedTemplate));

            // Each entry under the "@layer" tag is bound against the format's root; a file with no
            // such tag binds nothing.
            foreach (var layer in (loadedTemplate.TryGet(TNode.LayerName) as TObject) ?? Enumerable.Empty<TNode>())
            {
                BindNodes(IxtarexTemplateFormat.instance.Root, layer);
            }

            loaded = true;
        }

        /// <summary>
        /// Works on those children of child that have children of their own. A "type" entry on one
        /// of them goes to BindBase, which removes that node from the tree, and its direct text
        /// values starting with "=" are evaluated in place. Finally any non-root node is split by
        /// the declared layers.
        /// </summary>
        void BindNodes(TNode parent, TNode child)
        {
            if (child is TObject)
            {
                // The list is a snapshot because BindBase removes nodes from child while the loop
                // runs.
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

                    // Each value node found is evaluated against its tree's root.
                    foreach (var value in computed)
                        if (value is TValue)
                            (value as TValue).Evaluate();
                        else
                            BindNodes((grandChild is TValue) ? child : parent, value);
                }
            }

            // Root nodes are left whole; other nodes are split using the layer names gathered so
            // far, which BindBase calls earlier in the loop may have extended.
            if (!child.IsRoot)
                TNodeExtensions.Split(child, declaredLayers);
        }

        void BindBase(TNode node, string name)
        {
            if (TemplateVersions.Override.name == name || TemplateVersions.Include.name == name)
            {
                // Null when the node has no "@layer" entry, which leaves declaredLayers untouched.
                var layer = ((TObject)(((TObject)node).TryGet(TNode.LayerName)))?.Children.Select(child => child.AsString);

                if (layer != null)
                {
                    declaredLayers = declaredLayers ?? new List<string>();
                    layer.ForEach(l => { if (l != null && !declaredLayers.Contains(l)) declaredLayers.Add(l); });
                }

                node.RemoveSelf();
                return;
            }

            // Nothing waits for this task until ReadDefaultTemplate.
            var task_node = TemplateParser.Parse(IxtarexTemplateFormat.instance, name, null);

            dependencies.Add(task_node);

            node.RemoveSelf();
        }

        public override TObject ReadDefaultTemplate()
        {
            Load();

            // The base templates that the file names are loaded before the template is handed on.
            Task.WaitAll(dependencies.ToArray());
            // If any base template task failed, WaitAll throws an AggregateException and no
            // template is returned.
            return defaultTemplate;
        }

        /// <summary>
        /// File layers come first, in file order, then declared names not already listed: file
        /// layers [base, dark] and declared [dark, mobile] give [base, dark, mobile]. No base
        /// template task is waited on here.
        /// </summary>
        public override IEnumerable<string> GetLayerNames()
        {
            Load();
            var names = ((defaultTemplate.TryGet(TNode.LayerName) as TObject) ?? Enumerable.Empty<TNode>()).Select(layer => layer.NodeName).ToList();
            foreach (var layer in declaredLayers ?? Enumerable.Empty<string>())
                if (!names.Contains(layer))
                    names.Add(layer);
            return names;
        }

        static string GetUriWithoutLayer(string uri)
        {
            // Drops everything from the first '#': "a.json#dark" gives "a.json", a name without
            // '#' comes back whole, and null stays null.
            return uri?.Split('#')[0];
        }

        /// <summary>
        /// Reads the object at the reader into the target (the default template when none is
        /// given). Keys are property names; "@name" is a tag, "[n]" an index, and "name:Type"
        /// declares the node's type.
        /// </summary>
        (TObject, bool) LoadTemplateObject(JsonReader reader, string uri, TObject target, ref TemplateParentInfo parentInfo)
        {
            // The reader must already stand on StartObject; the flag in the result is false in
            // every case.
            if (reader.TokenType != JsonToken.StartObject)
                throw new TemplateException("A template must be a JSON object: " + uri);
            target = target ?? defaultTemplate;
            ReadChildren(reader, target);
            return (target, false);
        }

        /// <summary>
        /// Reads entries up to the token that closes the container the reader stands on, adding one
        /// child to parent for each. Containers recurse, so on return the reader stands on the
        /// child's closing token and the next Read moves past it.
        /// </summary>
        void ReadChildren(JsonReader reader, TNode parent)
        {
            // Numbers array elements, which are named "[0]", "[1]" and so on.
            var index = 0;
            // Only StartArray waits for EndArray; an object, or any other starting token, waits
            // for EndObject.
            var end = reader.TokenType == JsonToken.StartArray ? JsonToken.EndArray : JsonToken.EndObject;
            while (reader.Read() && reader.TokenType != end)
            {
                TName name;
                string declaredType = null;
                if (end == JsonToken.EndArray)
                    name = new TName("[" + index++ + "]", TNameType.Integer);
                else
                {
                    var key = (string)reader.Value;
                    // Only a colon after the first character splits the key: "button:Widget" gives
                    // name "button" and type "Widget", "a:b:c" gives "a" and type "b:c", and ":x"
                    // stays a plain key.
                    var colon = key.IndexOf(':');
                    if (colon > 0)
                    {
                        declaredType = key.Substring(colon + 1);
                        key = key.Substring(0, colon);
                    }
                    // Tags lose their "@", but index keys keep their brackets, so "[2]" matches
                    // the names given to array elements.
                    name = key.StartsWith("@") ? new TName(key.Substring(1), TNameType.Tag) : key.StartsWith("[") ? new TName(key, TNameType.Integer) : new TName(key, TNameType.Property);
                    // Moves from the property name onto its value.
                    reader.Read();

                    // An excluded layer is left out of the layer list.
                    if (parent.Name == TNode.LayerName && excludeLayers != null && excludeLayers.Contains(name.Name))
                    {
                        // Skip passes over the whole value of the excluded layer, so the next Read
                        // lands on the following key.
                        reader.Skip();
                        continue;
                    }
                }

                TNode child;
                // Integers within int range are stored as int, so TValue records them as Int32: 42
                // becomes an int, while 3000000000 stays a long and is recorded as Int64.
                if (reader.TokenType == JsonToken.StartObject)
                    child = new TObject(name);
                else if (reader.TokenType == JsonToken.StartArray)
                    child = new TArray(name);
                else
                    child = new TValue(name, reader.TokenType == JsonToken.Integer && reader.Value is long && (long)reader.Value >= int.MinValue && (long)reader.Value <= int.MaxValue ? (int)(long)reader.Value : reader.Value);
                // The child is filled before its type is set and before it joins the parent.
                if (!(child is TValue))
                    ReadChildren(reader, child);
                if (declaredType != null)
                    child.DeclaredType = declaredType;
                parent.Add(child);
            }
            // A stream that ends before the closing token is a cut-off file, not an empty template.
            if (reader.TokenType != end)
                throw new TemplateException("The template ends before its closing token: " + sourceName);
        }

        /// <summary>
        /// The values of a node that are computed from others: text values starting with "=".
        /// </summary>
        static IEnumerable<TNode> ParseComputedValues(TNode parent, TObject node)
        {
            // Checks only the direct value children of node whose value is text starting with "=";
            // the list is built at call time, so later removals from node don't disturb it.
            return node.Where(child => child is TValue && (child as TValue).Value is string && ((string)(child as TValue).Value).StartsWith("=")).ToList();
        }

        public override void Dispose()
        {
            // Closes the reader and clears the loaded flag.
            loaded = false;

            reader?.Close();
        }
    }
}
