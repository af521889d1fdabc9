using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Util.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Ixtarex.Engine
{
    public partial class PathQuery
    {
        private List<CompiledPath> compiledPaths = new List<CompiledPath>();

        /// <summary>
        /// Each ';'-separated part is compiled on its own. "a/b;c.d" yields two compiled paths, and
        /// an empty part between two ';' is compiled too.
        /// </summary>
        public PathQuery(string path)
        {
            foreach (string subPath in path.Split(';'))
            {
                compiledPaths.Add(PathQueryCompiler.Compile(subPath));
            }
        }

        private static partial class PathQueryCompiler
        {
            /// <summary>
            /// All three patterns match one run of characters other than '/', '.' and ':'.
            /// </summary>
            static Regex slashRegex = new Regex("(?<identifier>[^/\\.:]+)");
            static Regex colonRegex = new Regex("(?<identifier>[^/\\.:]+)");
            static Regex dotRegex = new Regex("(?<identifier>[^/\\.:]+)");


            struct PathToken
            {
                public char Separator;
                public string Value;

                public PathToken(char separator, string value)
                {
                    Separator = separator;
                    Value = value;
                }

            }
            public static CompiledPath Compile(string query)
            {
                CompiledPath result = new CompiledPath();
                int i;
                // The target name runs up to the first '/', '.' or ':'. For "Obj/child.prop" it is
                // "Obj".
                for (i = 0; i < query.Length; i++)
                {
                    if (query[i] == '/' || query[i] == '.' || query[i] == ':')
                    {
                        break;
                    }
                }

                string targetPath = query.Substring(0, i);
                result.Target = GetObjectType(targetPath);
                // A query with no separator compiles to a target only, with no selectors.
                if (i >= query.Length)
                    return result;

                string sourcePath = query.Substring(i);
                // A leading '/' makes the source GameObject. Otherwise the source equals the
                // target, and a Component target may not be re-specialised.
                if (sourcePath.StartsWith("/"))
                {
                    result.Source = PathObjectType.GameObject;
                    sourcePath = sourcePath.Substring(1);
                }
                else
                {
                    if (result.Target == PathObjectType.Component)
                        throw new ArgumentException("Cannot change Specialized types");

                    result.Source = result.Target;
                }

                var pathTokens = new List<PathToken>();

                for (i = 0; i < sourcePath.Length; i += sourcePath[i + 1] + 2)
                {
                    // Whitespace before a separator is skipped.
                    while (Char.IsWhiteSpace(sourcePath[i]))
                        i++;

                    // Each token is one separator character followed by the identifier matched
                    // from the next position.
                    char separator = sourcePath[i++];

                    // Match with a start index finds the first identifier run at or after i.
                    var identifier = slashRegex.Match(sourcePath, i);

                    pathTokens.Add(new PathToken(separator, identifier.Value));
                }

                int index = 0;
                if (result.Source == PathObjectType.GameObject)
                {
                    result.GameObjectsSelectors = new List<Func<GameObject, IEnumerable<GameObject>>>();

                    // Tokens up to the first '.' select game objects. '/' selects by child path
                    // and '&' searches recursively. '@' tests a regex on direct children's paths,
                    // and '*' tests one recursively.
                    while (pathTokens[index].Separator != '.')
                    {
                        PathToken token = pathTokens[index];
                        switch (token.Separator)
                        {
                            case '/':
                                {
                                    var path = token.Value;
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
                                    // The regex is built once at compile time and captured by the
                                    // selector.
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
                                // An unknown separator rejects the whole query at compile time.
                                throw new NotImplementedException($"{pathTokens[index].Separator} not implemented yet!");
                        }
                        index++;
                    }
                }
                if (result.Source == PathObjectType.Component)
                {
                    // Each token here assigns ComponentsSelector anew, so only the last component
                    // token before '.' takes effect.
                    while (pathTokens[index].Separator != '.')
                    {
                        PathToken token = pathTokens[index];
                        switch (token.Separator)
                        {
                            case '/':
                                {
                                    var path = token.Value;
                                    result.ComponentsSelector = comp =>
                                    {
                                        if (comp.Owner.TryGetComponent(path, out var cmp))
                                            return cmp.ToEnumerable();
                                        return EmptyEnumerable<Component>.Empty;
                                    };
                                    break;
                                }
                            case '&':
                                {
                                    var path = token.Value;
                                    result.ComponentsSelector = comp =>
                                    {
                                        if (comp.Owner.TryGetComponentRecursive(path, out var cmp))
                                            return cmp.ToEnumerable();
                                        return EmptyEnumerable<Component>.Empty;
                                    };
                                    break;
                                }
                            case '@':
                                {
                                    // The component type is resolved by name once, at compile
                                    // time.
                                    var type = Component.GetComponentType(pathTokens[index].Value);
                                    result.ComponentsSelector = comp => comp.Owner.GetComponents(type);
                                    break;
                                }
                            case '*':
                                {
                                    var regex = new Regex(token.Value);
                                    result.ComponentsSelector = comp => comp.Owner.GetComponentsRecursive(cmp => regex.IsMatch(cmp.GetType().Name));
                                    break;
                                }
                            default:
                                throw new NotImplementedException($"{pathTokens[index].Separator} not implemented yet!");
                        }
                        index++;
                    }
                }
                {

                    // Remaining tokens pick the property: '.' by name, ':' by type. Here too each
                    // token overwrites the previous selector.
                    while (index < pathTokens.Count)
                    {
                        PathToken token = pathTokens[index];
                        switch (token.Separator)
                        {
                            case '.':
                                {
                                    var path = token.Value;
                                    result.PropertySelector = comp => comp.GetProperty(path);
                                    break;
                                }
                            case ':':
                                {
                                    var type = PropertyReference.SearchForType(token.Value);
                                    result.PropertySelector = comp => comp.GetPropertyByType(type);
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
        /// A struct, so Compile hands each caller its own copy of these fields.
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
