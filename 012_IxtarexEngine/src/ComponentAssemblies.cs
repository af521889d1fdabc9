/*
 * Builds the engine's set of game assemblies and the component types found in them. The
 * constructor reads a JSON list of assembly entries into GameAssembliesInfo, then
 * ReloadGameAssembly loads each listed DLL into GameAssemblies and raises GameAssemblyReloaded.
 * OnCreate later scans those assemblies through ComponentTypes and hands the types to the
 * component tables. Types are filtered by IsValidDataComponent and by a per-type headless and
 * editor check that is cached in createSettingsDict. All state is static, so a second instance or
 * a later reload replaces what every caller sees; StartGeneratingGameAssemblies separately runs a
 * task over the entries not marked DoNotRecompile.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.IO;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine
{
    [DependsOn(typeof(FileSystemManager))]
    public partial class ComponentAssemblies: ISystem
    {
        /// <summary>
        /// One entry of the game assembly list, as built by ReadGameAssembliesInfo; there, DllName
        /// is either rooted as given or joined to the program folder.
        /// </summary>
        public class GameAssemblyInfo
        {
            public GameAssemblyInfo(string dllName, string csprojPath, string csFolder, string defaultNamespace, string buildPlatform, bool doNotRecompile)
            {
                DllName = dllName;
                CsProjPath = csprojPath;
                CsFolder = csFolder;
                DefaultNamespace = defaultNamespace;
                BuildPlatform = buildPlatform;
                DoNotRecompile = doNotRecompile;
            }
            public string DllName { get; private set; }
            public string CsProjPath { get; private set; }
            public string CsFolder { get; private set; }
            public bool DoNotRecompile { get; private set; }
            public string BuildPlatform { get; private set; }
            public string DefaultNamespace { get; private set; }
            public List<GameAssemblyInfo> Dependencies
            {
                set
                {
                    dependencies = value;
                }
            }
            public int DependencyLevel
            {
                set
                {
                    dependencyLevel = value;
                }
            }
            /// <summary>
            /// Example: a DllName of /app/Game.Logic.dll gives Game.Logic, because only the last
            /// extension is dropped.
            /// </summary>
            public string AssemblyName
            {
                get
                {
                    return Path.GetFileNameWithoutExtension(DllName);
                }
            }

            private List<GameAssemblyInfo> dependencies;
            private int dependencyLevel;
        }
        /// <summary>
        /// Fallback for BuildPlatform when an entry gives none.
        /// </summary>
        private static readonly string AnyCpu = "Any CPU";
        private static Task gameAssembliesTask;
        /// <summary>
        /// Null until ReloadGameAssembly first runs, so GameAssemblies, Assemblies and
        /// ComponentTypes need the constructor or a reload to have run first.
        /// </summary>
        private static List<Assembly> gameAssemblies;
        /// <summary>
        /// The list of game assemblies that a start reads when the command line names none; it
        /// ships in the data folder.
        /// </summary>
        public const string DefaultGameAssembliesFile = "GameAssemblies.json";

        /// <summary>
        /// Reads the list of game assemblies and loads them, so that OnCreate finds their
        /// component types.
        /// </summary>
        [Preserve]
        public ComponentAssemblies()
        {
            // The command-line name takes precedence over the default. Either name is then
            // resolved through FileSystemManager's data folder; if that system or the lookup
            // yields null, the bare name is used relative to the working directory.
            var file = GameApplication.Instance?.Args?.GameAssembliesFile ?? DefaultGameAssembliesFile;
            ReadGameAssembliesInfo(GameApplication.Instance?.FindSystem<FileSystemManager>()?.FindDataFile(file) ?? file);
            // Must follow the read, because the reload loads exactly the entries just read; a
            // missing list file therefore leaves GameAssemblies empty.
            ReloadGameAssembly();
        }

        /// <summary>
        /// The file is a JSON array with one object an assembly: DllName (relative to the folder of
        /// the program), and optionally CsProjPath, CsFolder, DefaultNamespace, BuildPlatform and
        /// DoNotRecompile.
        /// </summary>
        static void ReadGameAssembliesInfo(string file)
        {
            // Cleared first so that each read replaces the list; when the file is missing, the
            // list stays empty.
            GameAssembliesInfo.Clear();
            if (!File.Exists(file))
            {
                Ixtarex.Logs.Log.Warning("ComponentAssemblies", "No list of game assemblies: " + file + " is missing");
                return;
            }
            // Each array element must be a JSON object, or the cast in the foreach throws.
            foreach (JObject item in JArray.Parse(File.ReadAllText(file)))
            {
                var dllName = (string)item["DllName"];
                // Example: Game.dll becomes AppContext.BaseDirectory joined with Game.dll. An
                // entry without DllName passes null to Path.Combine, which throws
                // ArgumentNullException.
                if (!Path.IsPathRooted(dllName))
                    dllName = Path.Combine(AppContext.BaseDirectory, dllName);
                GameAssembliesInfo.Add(new GameAssemblyInfo(
                    dllName,
                    (string)item["CsProjPath"],
                    (string)item["CsFolder"],
                    (string)item["DefaultNamespace"],
                    (string)item["BuildPlatform"] ?? AnyCpu,
                    (bool?)item["DoNotRecompile"] ?? false));
            }
        }

        /// <summary>
        /// A component type that a template can create: a concrete class derived from Component.
        /// </summary>
        static bool IsValidDataComponent(Type type)
        {
            // ContainsGenericParameters drops open generic definitions such as Foo<T>, which
            // cannot be instantiated as they stand.
            return type.IsClass && !type.IsAbstract && !type.ContainsGenericParameters && typeof(Component).IsAssignableFrom(type);
        }

        /// <summary>
        /// A headless application keeps only the component types marked [KeepInHeadlessMode(true)];
        /// [EditorOnly] types are kept only in the editor. The answer is cached a type.
        /// </summary>
        static bool ShouldKeepTypeInHeadless(Type type)
        {
            // The attribute lookups run once per type, and MainLoop.IsEditor is read at that first
            // query and not again.
            var settings = createSettingsDict.GetOrAdd(type, t =>
            {
                var keep = t.GetCustomAttributes(typeof(KeepInHeadlessModeAttribute), true).Cast<KeepInHeadlessModeAttribute>().FirstOrDefault();
                return new CreateTypeSettings
                {
                    KeepInHeadless = keep != null && keep.Keep,
                    RemoveBecauseOfEditorOnly = !MainLoop.IsEditor && t.IsDefined(typeof(EditorOnlyAttribute), true),
                };
            });
            if (settings.RemoveBecauseOfEditorOnly)
                return false;
            // A missing application or missing arguments count as not headless, so the type is
            // kept. Example: in a headless run, an unmarked type and one marked
            // [KeepInHeadlessMode(false)] both return false.
            return GameApplication.Instance?.Args?.Headless != true || settings.KeepInHeadless;
        }
        static private void CompileGameAssemblies(IEnumerable<GameAssemblyInfo> gameAssembliesToCompile)
        {

        }

        /// <summary>
        /// Collects the entries not marked DoNotRecompile inside a task started with
        /// Task.Factory.StartNew and passes them on. The task is stored in gameAssembliesTask and
        /// not waited on here, and it reads GameAssembliesInfo as it stands when the task runs.
        /// </summary>
        static public void StartGeneratingGameAssemblies()
        {
            List<GameAssemblyInfo> gameAssembliesToCompile = new List<GameAssemblyInfo>();

            gameAssembliesTask = Task.Factory.StartNew(() =>
            {
                foreach(var gameAssemblyInfo in GameAssembliesInfo)
                {
                    if(gameAssemblyInfo.DoNotRecompile)
                    {
                        continue;
                    }
                    gameAssembliesToCompile.Add(gameAssemblyInfo);
                }

                CompileGameAssemblies(gameAssembliesToCompile);
            });

        }

        public static List<Assembly> GameAssemblies
        {
            get
            {
                return gameAssemblies;
            }
        }

        public static List<GameAssemblyInfo> GameAssembliesInfo { get; } = new List<GameAssemblyInfo>();

        public static event EventHandler<string> Loading;
        public static event EventHandler<string> Loaded;

        /// <summary>
        /// Yields from GameAssemblies only when enumerated, so it reflects the latest reload.
        /// </summary>
        public static IEnumerable<Assembly> Assemblies
        {
            get
            {
                foreach(var a in GameAssemblies)
                {
                    yield return a;
                }
            }
        }

        /// <summary>
        /// Only assemblies that reference Ixtarex.Engine by name, or hold the engine themselves, are
        /// scanned, and the query is evaluated anew on each enumeration. GetTypes throws
        /// ReflectionTypeLoadException if any type in a scanned assembly cannot be loaded.
        /// </summary>
        public static IEnumerable<Type> ComponentTypes
        {
            get
            {
                return Assemblies
                        .Where(a => a == typeof(Component).Assembly || a.GetReferencedAssemblies().Any(r => r.Name == "Ixtarex.Engine"))
                        .SelectMany(a => a.GetTypes().Where(t => IsValidDataComponent(t)))
                        .Where(t=>ShouldKeepTypeInHeadless(t));
            }
        }

        void ISystem.OnCreate()
        {
            // ComponentTypes is a fresh query each time, so this call and the loop below each
            // rescan the assemblies.
            ComponentTableContainer.Instance.PrepareTypes(ComponentTypes);
            // Each type is described, so the worlds hear of the component systems among them.
            foreach (var type in ComponentTypes)
                TypeDescription.Get(type);
        }

        void ISystem.OnUpdate(double dt)
        {

        }

        void ISystem.OnDestroy()
        {

        }
        /// <summary>
        /// Raised after every ReloadGameAssembly, with a null sender and null arguments.
        /// </summary>
        public static event EventHandler GameAssemblyReloaded;

        /// <summary>
        /// Emptied on every reload.
        /// </summary>
        static Dictionary<string, Assembly> cachedAssemblies = new Dictionary<string, Assembly>();

        /// <summary>
        /// Per-type cache filled by ShouldKeepTypeInHeadless; it is not cleared on reload.
        /// </summary>
        static ConcurrentDictionary<Type, CreateTypeSettings> createSettingsDict = new ConcurrentDictionary<Type, CreateTypeSettings>();

        public static void ReloadGameAssembly()
        {
            // A new list object is assigned, so a caller still holding the old GameAssemblies list
            // keeps the previous assemblies. If Assembly.LoadFrom throws for a listed file, the
            // new list stays partly filled and the event is not raised.
            gameAssemblies = new List<Assembly>();
            cachedAssemblies.Clear();
            foreach (var info in GameAssembliesInfo)
            {
                GameAssemblies.Add(Assembly.LoadFrom(info.DllName));
            }

            if (GameAssemblyReloaded != null)
            {
                GameAssemblyReloaded(null, null);
            }
        }

        /// <summary>
        /// Both flags default to false, which means the type is not kept in headless mode and is
        /// not removed as editor-only.
        /// </summary>
        private class CreateTypeSettings
        {
            public bool KeepInHeadless { get { return keepInHeadless; } set { keepInHeadless = value; } }
            private bool keepInHeadless = false;
            public bool RemoveBecauseOfEditorOnly { get { return removeBecauseOfEditorOnly; } set { removeBecauseOfEditorOnly = value; } }
            private bool removeBecauseOfEditorOnly = false;
        }




    }
}
