using Ixtarex.Engine;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Ixtarex.Sequences
{
  /// <summary>
  ///   Defines a block based on the engine defined classes.
  /// </summary>
  public class SimpleBlockDefinition
  {
    /// <summary>
    /// Static and shared by every definition. The key is the block name, so two blocks with the
    /// same name cannot both be kept.
    /// </summary>
    private static Dictionary<String, SimpleBlockDefinition> definitions;

    /// <summary>
    /// A field despite the method-like name. It is separate from NeedInstance.
    /// </summary>
    private bool CreateInstance;

    /// <summary>
    /// Private copies next to the public ClassType, ReturnType and Name properties. The two are set
    /// independently, so both must be kept in step.
    /// </summary>
    private System.Type type;
    private System.Type returnType;
    private string name;

    /// <summary>
    ///   A dictionary of entry points. The key is the name of the entry point.
    /// </summary>
    private Dictionary<String, MethodInfo> entrypoints;

    /// <summary>
    ///   A dictionary of parameters the method needs (value and name).
    /// </summary>
    private Dictionary<String, FieldOrPropertyInfo> parameters;

    /// <summary>
    ///   A dictionary of results (value and name).
    /// </summary>
    private Dictionary<String, FieldOrPropertyInfo> results;

    /// <summary>
    /// A collection of output names.
    /// </summary>
    private IEnumerable<String> outputNames;

    /// <summary>
    ///   Gets a value indicating whether this <see cref="SimpleBlockDefinition"/> needs an instance (object).
    /// </summary>
    public bool NeedInstance { get; private set; }

    /// <summary>
    ///   Gets the type of the return of the method (param) that defines this block.
    /// </summary>
    public System.Type ReturnType { get; private set; }

    /// <summary>
    ///   Gets the type that defines this block.
    /// </summary>
    public System.Type ClassType { get; private set; }

    /// <summary>
    ///   Gets the name of the block.
    /// </summary>
    public string Name { get; private set; }

    /// <summary>
    ///   Gets the entry points as a dictionary. The key is the name of the entry point.
    /// </summary>
    public Dictionary<string, MethodInfo> Entrypoints { get; private set; }

    /// <summary>
    ///   Gets the parameters (value and name) as a strings dictionary.
    /// </summary>
    public Dictionary<string, FieldOrPropertyInfo> Parameters { get; private set; }

    /// <summary>
    ///   Gets all results (value and name) of the method that defines this block.
    /// </summary>
    public Dictionary<string, FieldOrPropertyInfo> Results { get; private set; }

    /// <summary>
    ///   Gets list of outputs for methods and properties results.
    /// </summary>
    public IEnumerable<string> OutputNames { get; private set; }

    /// <summary>
    ///   Gets the known block definitions.
    /// </summary>
    public IEnumerable<SimpleBlockDefinition> Definitions
    {
      // Returns only the values and drops the block-name keys. The query is deferred, so it reads
      // the dictionary when enumerated, and enumerating while the dictionary is modified throws
      // InvalidOperationException. It is an instance property but reads the static dictionary, so
      // every instance sees the same set.
      get { return definitions.Select((definition) =>{return definition.Value;});}
    }

    /// <summary>
    ///   Initializes the <see cref="SimpleBlockDefinition"/> class.
    /// </summary>
    static SimpleBlockDefinition()
    {
    }

    /// <summary>
    /// Creates the dictionary of methods defining our block from an assembly.
    /// </summary>
    /// <param name="assembly">The assembly containing our classes.</param>
    private static void CreateAssemblyDefinitions(Assembly assembly)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="SimpleBlockDefinition"/> class from a method.
    /// </summary>
    /// <param name="name">The name of the block.</param>
    /// <param name="type">The type of the block.</param>
    public SimpleBlockDefinition(string name, System.Type type)
    {
    }
  }
}
