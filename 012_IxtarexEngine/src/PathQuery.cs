/*
 * Compiles a path query into selector delegates: the string is split on ';' and each part becomes
 * one CompiledPath. Compile reads the target kind from the text before the first '/', '.' or ':',
 * cuts the rest into tokens that each hold one separator character and an identifier, and then
 * walks the tokens in sections. GameObject selectors come until the first '.', then component
 * selectors for a Component source, then property selectors. Each token becomes a closure over its
 * name, its compiled regex or the type it names, so the text is parsed once and the delegates are
 * applied later.
 */
using Ixtarex.Engine;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Ixtarex.Engine
{
    public partial class PathQuery
    {
        /// <summary>
        /// One compiled path per ';'-separated part, in the order written.
        /// </summary>
        private List<CompiledPath> compiledPaths = new List<CompiledPath>();

        public PathQuery(string path)
        {
            // An empty part, such as one after a trailing ';', has no target name, so
            // GetObjectType throws from this constructor.
            foreach (string subPath in path.Split(';'))
            {
                compiledPaths.Add(PathQueryCompiler.Compile(subPath));
            }
        }

        private static partial class PathQueryCompiler
        {
            /// <summary>
            /// Matches the next run of characters that are not '/', '.' or ':'.
            /// </summary>
            static Regex slashRegex = new Regex("(?<identifier>[^/\\.:]+)");
            static Regex colonRegex = new Regex("(?<identifier>[^/\\.:]+)");
            static Regex dotRegex = new Regex("(?<identifier>[^/\\.:]+)");


            struct PathToken
            {
                /// <summary>
                /// The single character in front of the identifier; only '/', '&amp;', '@', '*',
                /// '.' and ':' are handled, and any other one throws later.
                /// </summary>
                public char Separator;
                public string Value;

                public PathToken(char separator, string value)
                {
                    Separator = separator;
                    Value = value;
                }

            }
            /// <summary>
            /// The kind of object a query's target names: "Object", "Component" or "Property", in
            /// any case.
            /// </summary>
            static PathObjectType GetObjectType(string name)
            {
                PathObjectType type;
                // TryParse ignores case here, so "object" and "OBJECT" both parse.
                if (!Enum.TryParse(name, true, out type))
                    throw new ArgumentException("A path query starts with Object, Component or Property, not " + name);
                return type;
            }

            /// <summary>
            /// The public instance property or field of that name, or null.
            /// </summary>
            static PropertyReference GetProperty(object instance, string name)
            {
                // Names are compared with ordinal, case-sensitive equality, and the first match
                // wins.
                return Extensions.GetProperties(instance.GetType()).Where(entry => entry.Key == name).Select(entry => entry.Value).FirstOrDefault();
            }

            /// <summary>
            /// The first public instance property or field of that type, or null.
            /// </summary>
            static PropertyReference GetPropertyByType(object instance, Type type)
            {
                // A property matches when its type can be assigned to the requested type, so
                // asking for a base type also finds properties of derived types; a null type
                // matches nothing.
                return Extensions.GetProperties(instance.GetType()).Select(entry => entry.Value).FirstOrDefault(property => type != null && type.IsAssignableFrom(property.Type));
            }

            public static CompiledPath Compile(string query)
            {
                CompiledPath result = new CompiledPath();
                int i;
                for (i = 0; i < query.Length; i++)
                {
                    if (query[i] == '/' || query[i] == '.' || query[i] == ':')
                    {
                        break;
                    }
                }

                string targetPath = query.Substring(0, i);
                result.Target = GetObjectType(targetPath);
                // A query with no separator, such as "Object", compiles to a target alone with
                // every selector null.
                if (i >= query.Length)
                    return result;

                string sourcePath = query.Substring(i);
                // A leading '/' makes the source GameObject; it stays as the first token's
                // separator. Otherwise the source equals the target, and a Component target may
                // not be re-specialised.
                if (sourcePath.StartsWith("/"))
                {
                    result.Source = PathObjectType.Object;
                }
                else
                {
                    if (result.Target == PathObjectType.Component)
                        throw new ArgumentException("Cannot change Specialized types");

                    result.Source = result.Target;
                }

                var pathTokens = new List<PathToken>();

                // Example: "/Player/Gun.Ammo" gives the tokens ('/', "Player"), ('/', "Gun") and
                // ('.', "Ammo"); whitespace before a separator is skipped.
                for (i = 0; i < sourcePath.Length;)
                {
                    while (Char.IsWhiteSpace(sourcePath[i]))
                        i++;

                    char separator = sourcePath[i++];

                    // Match with a start index searches from that position onward, so the
                    // identifier is the next run after the separator.
                    var identifier = slashRegex.Match(sourcePath, i);

                    pathTokens.Add(new PathToken(separator, identifier.Value));
                    // The next token starts after this identifier (at the end when no identifier
                    // follows).
                    i = identifier.Success ? identifier.Index + identifier.Length : sourcePath.Length;
                }

                int index = 0;
                // This section takes every token before the first '.' and adds one selector per
                // token, in token order; any separator not listed below, ':' included, throws
                // NotImplementedException.
                if (result.Source == PathObjectType.Object)
                {
                    result.GameObjectsSelectors = new List<Func<GameObject, IEnumerable<GameObject>>>();

                    while (index < pathTokens.Count && pathTokens[index].Separator != '.')
                    {
                        PathToken token = pathTokens[index];
                        switch (token.Separator)
                        {
                            case '/':
                                {
                                    var path = token.Value;
                                    // In the example, "Player" and then "Gun" each add a selector
                                    // here, and the '.' token ends the section.
                                    result.GameObjectsSelectors.Add(go => go.GetComponentsInChildren(path));
                                    break;
                                }
                            case '&':
                                {
                                    var path = token.Value;
                                    result.GameObjectsSelectors.Add(go => go.GetComponentsInChildrenRecursive(path));
                                    break;
                                }
                            case '@':
                                {
                                    // Each regex is built once, at compile time, and shared by
                                    // every call of its closure; an invalid pattern throws here,
                                    // not when the path is used.
                                    var regex = new Regex(token.Value);
                                    result.GameObjectsSelectors.Add(go => go.GetComponentsInChildren(childGo => regex.IsMatch(childGo.Path)));
                                    break;
                                }
                            case '*':
                                {
                                    var regex = new Regex(token.Value);
                                    result.GameObjectsSelectors.Add(go => go.GetComponentsInChildrenRecursive(childGo => regex.IsMatch(childGo.Path)));
                                    break;
                                }
                            default:
                                throw new NotImplementedException($"{pathTokens[index].Separator} not implemented yet!");
                        }
                        index++;
                    }
                }
                if (result.Source == PathObjectType.Component)
                {
                    // Here each token replaces ComponentsSelector, so only the last token before
                    // the first '.' takes effect.
                    while (index < pathTokens.Count && pathTokens[index].Separator != '.')
                    {
                        PathToken token = pathTokens[index];
                        switch (token.Separator)
                        {
                            case '/':
                                {
                                    var path = token.Value;
                                    result.ComponentsSelector = comp =>
                                    {
                                        if (comp.TryGetComponent(path, out var cmp))
                                            return new[] { cmp };
                                        return Enumerable.Empty<Component>();
                                    };
                                    break;
                                }
                            case '&':
                                {
                                    var path = token.Value;
                                    result.ComponentsSelector = comp =>
                                    {
                                        if (comp.TryGetComponentRecursive(path, out var cmp))
                                            return new[] { cmp };
                                        return Enumerable.Empty<Component>();
                                    };
                                    break;
                                }
                            case '@':
                                {
                                    // The type is looked up once, when the query is compiled.
                                    var type = PropertyReference.SearchForType(pathTokens[index].Value);
                                    result.ComponentsSelector = comp => comp.GetComponents(type);
                                    break;
                                }
                            case '*':
                                {
                                    var regex = new Regex(token.Value);
                                    result.ComponentsSelector = comp => comp.GetComponentsRecursive(cmp => regex.IsMatch(cmp.GetType().Name));
                                    break;
                                }
                            default:
                                throw new NotImplementedException($"{pathTokens[index].Separator} not implemented yet!");
                        }
                        index++;
                    }
                }
                {

                    // This section runs for every source kind and takes all remaining tokens, so
                    // after the first '.' only '.' and ':' are accepted. Each of those replaces
                    // PropertySelector, so the last one wins; for "Property.Speed" the first two
                    // sections are skipped and the selector looks up "Speed".
                    while (index < pathTokens.Count)
                    {
                        PathToken token = pathTokens[index];
                        switch (token.Separator)
                        {
                            case '.':
                                {
                                    var path = token.Value;
                                    result.PropertySelector = comp => GetProperty(comp, path);
                                    break;
                                }
                            case ':':
                                {
                                    var type = PropertyReference.SearchForType(token.Value);
                                    result.PropertySelector = comp => GetPropertyByType(comp, type);
                                    break;
                                }
                            default:
                                throw new NotImplementedException($"{pathTokens[index].Separator} not implemented yet!");
                        }
                        index++;
                    }

                }

                return result;
            }
        }

        /// <summary>
        /// GameObjectsSelectors is set only for an Object source and ComponentsSelector only for a
        /// Component source; any field left unset stays null.
        /// </summary>
        private struct CompiledPath
        {
            public PathObjectType Target;

            public PathObjectType Source;

            public List<Func<GameObject, IEnumerable<GameObject>>> GameObjectsSelectors;

            public Func<GameObject, IEnumerable<Component>> ComponentsSelector;

            public Func<object, PropertyReference> PropertySelector;
        }
    }
}
