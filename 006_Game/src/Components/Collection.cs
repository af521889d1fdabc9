/*
 * Lays out a row of entries, each an object loaded asynchronously from a named template or a
 * wrapped object, along the local x axis of Root around a center index. MoveTo drives it: when the
 * center changes, entries within PreloadRange start loading and farther ones are unloaded, then
 * each loaded object is enabled or disabled by its distance. Every call also repositions and
 * rescales the loaded objects, using a fractional displacement. Each Entry raises its own load and
 * unload events, which handlers capturing the entry's index forward to the collection's events.
 * When a load completes, the object is laid out and disabled, and a visibility pass may then
 * enable it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Game.Components
{
    public class Collection : IDisposable
    {
        /// <summary>
        /// Serialized configuration the collection reads on every availability, visibility and
        /// layout pass.
        /// </summary>
        [ComponentAttribute("Components/Collection settings")]
        public class Settings : Component, IFastAccess
        {
            [@Serializable(SerializationScheme.FastAccess)]
            public GameObject Root
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set;
                get;
            }

            [@Serializable(SerializationScheme.FastAccess)]
            public GameObject ChildNode
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set;
                get;
            }

            /// <summary>
            /// A loaded entry farther than this from the center is disabled; one beyond
            /// ActiveVisibleRange but within this distance keeps whatever enabled state it has.
            /// </summary>
            [@Serializable(SerializationScheme.FastAccess)]
            public int InactiveVisibleRange
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set;
                get;
            }

            /// <summary>
            /// A loaded entry at most this far from the center is enabled while the collection is
            /// visible.
            /// </summary>
            [@Serializable(SerializationScheme.FastAccess)]
            public int ActiveVisibleRange
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set;
                get;
            }

            /// <summary>
            /// Entries at most this far from the center (inclusive) are loaded, and farther ones
            /// are unloaded.
            /// </summary>
            [@Serializable(SerializationScheme.FastAccess)]
            public int PreloadRange
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set;
                get;
            }

            /// <summary>
            /// When set, distances and layout offsets wrap around the ends, so the first and last
            /// entries are neighbours.
            /// </summary>
            [@Serializable(SerializationScheme.FastAccess)]
            public bool Loop
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set;
                get;
            }

            /// <summary>
            /// The x component also sets the spacing between entries, together with StretchLength.
            /// </summary>
            [@Serializable(SerializationScheme.FastAccess)]
            public Vector3 EntryScale
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set;
                get;
            }

            /// <summary>
            /// Zero or less turns distance scaling off, and every entry keeps EntryScale.
            /// </summary>
            [@Serializable(SerializationScheme.FastAccess)]
            public float ScaleDownDistance
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set;
                get;
            }

            /// <summary>
            /// Fraction by which scale shrinks at ScaleDownDistance and beyond; with ratio 0.4 and
            /// distance 2, an offset of 1 gives scale 0.8.
            /// </summary>
            [@Serializable(SerializationScheme.FastAccess)]
            public float ScaleDownRatio
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set;
                get;
            }

            [@Serializable(SerializationScheme.FastAccess)]
            public float DriftMultiplier
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set;
                get;
            }

            [@Serializable(SerializationScheme.FastAccess)]
            public int DraggingMomentumWindow
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set;
                get;
            }

            [@Serializable(SerializationScheme.FastAccess)]
            public bool SnapToPosition
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set;
                get;
            }

            [@Serializable(SerializationScheme.FastAccess)]
            public float SnapSpeed
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set;
                get;
            }

            /// <summary>
            /// Multiplies the spacing along x without changing the size of the entries.
            /// </summary>
            [@Serializable(SerializationScheme.FastAccess)]
            public float StretchLength
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set;
                get;
            }

            [@Serializable(SerializationScheme.FastAccess)]
            public string EntryRenderLayers
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set;
                get;
            }

            [@Serializable(SerializationScheme.FastAccess)]
            public bool TrimBegin
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set;
                get;
            }

            [@Serializable(SerializationScheme.FastAccess)]
            public bool TrimEnd
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set;
                get;
            }

            /// <summary>
            /// Gives unit entry scale and unit stretch; every other setting starts at its type
            /// default (zero, false or null).
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public Settings()
            {
                EntryScale = new Vector3(1f, 1f, 1f);
                StretchLength = 1f;
            }
        }

        /// <summary>
        /// One slot of the row: it either loads its template on demand or attaches its wrapped
        /// object, and reports attach and teardown through its three events.
        /// </summary>
        private class Entry
        {
            private readonly GameObject parent;

            /// <summary>
            /// Pending or finished template load; a non-null value is what marks the entry active,
            /// and only Unload clears it.
            /// </summary>
            private Task<GameObject> loadingObject;

            /// <summary>
            /// Belongs to the current template load, so Unload can make a pending load discard its
            /// result.
            /// </summary>
            private CancellationTokenSource cancellation;

            public string TemplateName
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get;
            }

            /// <summary>
            /// Set only by Attach and cleared by Unload; null while a load is pending.
            /// </summary>
            public GameObject GameObject
            {
                get;
                [MethodImpl(MethodImplOptions.NoInlining)]
                private set;
            }

            /// <summary>
            /// The object a wrapped entry holds: loading attaches it again, unloading keeps it.
            /// </summary>
            public GameObject Wrapped { get; set; }

            public event Action OnLoaded;

            public event Action OnUnload;

            public event Action OnUnloaded;

            public bool IsLoaded
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return GameObject != null;
                }
            }

            /// <summary>
            /// True from the start of a template load until Unload, including after the load has
            /// finished; an entry filled through Attach alone is not active.
            /// </summary>
            public bool IsActive
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return loadingObject != null;
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public Entry(GameObject parent, string templateName)
            {
                this.parent = parent;
                TemplateName = templateName;
            }

            /// <summary>
            /// Does nothing while a load is pending or an object is attached; a wrapped entry
            /// attaches at once, without a task.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Load()
            {
                if (loadingObject != null || IsLoaded) return;
                if (Wrapped != null) { Attach(Wrapped); return; }
                cancellation = new CancellationTokenSource();
                Load(TemplateName, false, cancellation.Token);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Unload()
            {
                // OnUnload fires before teardown so listeners still see the object; the token is
                // cancelled before loadingObject is dropped, so a load still in flight destroys
                // its result instead of attaching it.
                if (loadingObject == null && !IsLoaded) return;
                OnUnload?.Invoke();
                if (cancellation != null)
                {
                    cancellation.Cancel();
                    cancellation.Dispose();
                    cancellation = null;
                }

                loadingObject = null;

                if (GameObject != null)
                {
                    // Disabled first, so it stops showing even when it is kept as the wrapped
                    // object.
                    GameObject.Enabled = false;
                    // Template-backed objects are destroyed through their Template; other objects
                    // are destroyed directly, but a wrapped one is kept to be attached again.
                    if (GameObject.HasComponent<Template>())
                        GameObject.GetComponent<Template>().Destroy(true);
                    else if (GameObject != Wrapped)
                        GameObject.Destroy();
                    GameObject = null;
                }

                OnUnloaded?.Invoke();
            }

            /// <summary>
            /// Parents the object under Root and raises OnLoaded; the collection's handler then
            /// does the layout and visibility.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Attach(GameObject gameObject)
            {
                GameObject = gameObject;
                parent.AddChild(gameObject);
                OnLoaded?.Invoke();
            }

            /// <summary>
            /// Awaits Template.LoadAsync and checks the token captured for this load, so an Unload
            /// during the wait, or a null result, leaves the entry without an object.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private async void Load(string template, bool isPlaceholder, CancellationToken cancellation)
            {
                loadingObject = Template.LoadAsync(template, cancellation);
                GameObject gameObject = await loadingObject;
                if (cancellation.IsCancellationRequested || gameObject == null)
                {
                    gameObject?.Destroy();
                    return;
                }

                Attach(gameObject);
            }
        }

        private readonly Settings settings;

        /// <summary>
        /// Order in the list is the index used for distances, offsets and events.
        /// </summary>
        private readonly List<Entry> entries;

        /// <summary>
        /// False until Visible is set, so no entry is enabled before that.
        /// </summary>
        private bool visible;

        private int centerIndex;

        /// <summary>
        /// Write-only; each write reapplies enabled states to every loaded entry.
        /// </summary>
        public bool Visible
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                visible = value;
                UpdateEntryVisibilities();
            }
        }

        public int CenterIndex
        {
            get
            {
                return centerIndex;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                centerIndex = value;
            }
        }

        /// <summary>
        /// True when no active entry is still waiting for its object, and also when there are no
        /// active entries.
        /// </summary>
        public bool IsAllActiveEntriesLoaded
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                foreach (Entry item in entries.Where(it => it.IsActive))
                {
                    if (!item.IsLoaded)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        public event Action<int, GameObject> OnEntryLoaded;

        public event Action<int, GameObject> OnEntryUnload;

        public event Action<int> OnEntryUnloaded;

        public event Action<GameObject> OnEntryBecameVisible;

        /// <summary>
        /// Raised after each load that leaves all active entries loaded, so it can fire more than
        /// once.
        /// </summary>
        public event Action OnAllActiveEntryLoaded;

        /// <summary>
        /// The local copy of i gives each handler its own index rather than the final loop value.
        /// Loads start around index 0, and the visibility pass only reaches objects that are
        /// already attached.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Collection(Settings settings, IEnumerable<string> templateNames)
        {
            this.settings = settings;
            entries = templateNames.Select(it => new Entry(settings.Root, it)).ToList();
            for (int i = 0; i < entries.Count; i++)
            {
                Entry entry = entries[i];
                int index = i;
                entry.OnLoaded += () => EntryLoaded(entry, index);
                entry.OnUnload += () => EntryUnload(entry, index);
                entry.OnUnloaded += () => EntryUnloaded(index);
            }

            UpdateEntryAvailabilities();
            UpdateEntryVisibilities();
        }

        /// <summary>
        /// Tears every entry down, then loads again around the current center; wrapped entries
        /// reattach their kept objects.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reload()
        {
            foreach (Entry item in entries)
            {
                item.Unload();
            }

            UpdateEntryAvailabilities();
            UpdateEntryVisibilities();
        }

        /// <summary>
        /// Unloads every entry; the handlers on the entries stay subscribed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            foreach (Entry item in entries)
            {
                item.Unload();
            }
        }

        /// <summary>
        /// Places the object at zero displacement and disables it, so the visibility pass that
        /// follows enables it only when in range, and OnEntryBecameVisible then fires for it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EntryLoaded(Entry entry, int index)
        {
            UpdateEntryLayout(entry.GameObject, index, 0f);
            entry.GameObject.Enabled = false;
            OnEntryLoaded?.Invoke(index, entry.GameObject);

            UpdateEntryVisibilities();

            if (IsAllActiveEntriesLoaded)
            {
                OnAllActiveEntryLoaded?.Invoke();
            }
        }

        /// <summary>
        /// Forwarded only when an object is attached; cancelling a pending load raises nothing
        /// here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EntryUnload(Entry entry, int index)
        {
            if (entry.IsLoaded)
            {
                OnEntryUnload?.Invoke(index, entry.GameObject);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EntryUnloaded(int index)
        {
            OnEntryUnloaded?.Invoke(index);
        }

        /// <summary>
        /// Loading and enabled states are recomputed only when the center changes; the layout
        /// follows displacement on every call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MoveTo(int centerIndex, float displacement)
        {
            if (centerIndex != this.centerIndex)
            {
                this.centerIndex = centerIndex;
                UpdateEntryAvailabilities();
                UpdateEntryVisibilities();
            }

            UpdateEntryLayout(displacement);
        }

        /// <summary>
        /// Example with 10 entries, Loop set and center 1: for i = 9 the distance is min(8, 2) = 2,
        /// so a PreloadRange of 2 loads it; without Loop the distance is 8 and it is unloaded.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateEntryAvailabilities()
        {
            for (int i = 0; i < entries.Count; i++)
            {
                int distance = Math.Abs(i - centerIndex);
                if (settings.Loop)
                {
                    distance = Math.Min(distance, entries.Count - distance);
                }

                if (distance <= settings.PreloadRange)
                {
                    entries[i].Load();
                }
                else if (entries[i].IsActive || entries[i].IsLoaded)
                {
                    entries[i].Unload();
                }
            }
        }

        /// <summary>
        /// With ActiveVisibleRange 1 and InactiveVisibleRange 2, an entry at distance 2 keeps its
        /// current state, so an object does not toggle on and off as the center moves by one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateEntryVisibilities()
        {
            for (int i = 0; i < entries.Count; i++)
            {
                GameObject gameObject = entries[i].GameObject;
                if (gameObject == null)
                {
                    continue;
                }

                int distance = Math.Abs(i - centerIndex);
                if (settings.Loop)
                {
                    distance = Math.Min(distance, entries.Count - distance);
                }

                if (visible && distance <= settings.ActiveVisibleRange)
                {
                    if (!gameObject.Enabled)
                    {
                        gameObject.Enabled = true;
                        OnEntryBecameVisible?.Invoke(gameObject);
                    }
                }
                else if (!visible || distance > settings.InactiveVisibleRange)
                {
                    gameObject.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Entries without an attached object are skipped; their layout is set when they load.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateEntryLayout(float displacement)
        {
            for (int i = 0; i < entries.Count; i++)
            {
                if (entries[i].GameObject != null)
                {
                    UpdateEntryLayout(entries[i].GameObject, i, displacement);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateEntryLayout(GameObject entryObject, int index, float displacement)
        {
            // Offset in entry units: for index 3, center 2 and displacement 0.25 it is 0.75. With
            // Loop and 10 entries, index 9 at center 0 gives 9, which is over 5, so it becomes -1.
            float offset = index - centerIndex - displacement;
            if (settings.Loop)
            {
                if (offset > entries.Count / 2f)
                    offset -= entries.Count;
                else if (offset < -entries.Count / 2f)
                    offset += entries.Count;
            }

            // With ScaleDownDistance 2 and ratio 0.5, offset 1 gives 1 - 0.5 * 0.5 = 0.75; offset
            // 3 is capped at a factor of 1, giving 0.5.
            float scale = 1f;
            if (settings.ScaleDownDistance > 0f)
            {
                scale -= Math.Min(Math.Abs(offset) / settings.ScaleDownDistance, 1f) * settings.ScaleDownRatio;
            }

            Transform transform = entryObject.Transform;
            // Entries lie on the x axis only, spaced EntryScale.x * StretchLength apart.
            transform.LocalPosition = new Vector3(offset * settings.EntryScale.x * settings.StretchLength, 0f, 0f);
            transform.LocalRotation = Quaternion.Identity;
            transform.LocalScale = new Vector3(settings.EntryScale.x * scale, settings.EntryScale.y * scale, settings.EntryScale.z * scale);
        }

        /// <summary>
        /// Replaces whatever the slot holds with the given object. The entry is then loaded but not
        /// active, so availability passes keep it while in range, and Unload destroys it when it is
        /// not the wrapped object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AttachObject(int index, GameObject gameObject)
        {
            Entry entry = entries[index];
            entry.Unload();
            entry.Attach(gameObject);
        }

        /// <summary>
        /// The objects of the entries, in order (null for an entry not loaded).
        /// </summary>
        public GameObject[] ActualEntries => entries.Select(entry => entry.GameObject).ToArray();

        /// <summary>
        /// Null when the entry has no object attached; an index outside the list throws.
        /// </summary>
        public GameObject GetEntry(int index) => entries[index].GameObject;

        /// <summary>
        /// Adds an entry of that name holding the object given, at the end.
        /// </summary>
        public void WrapEntry(GameObject gameObject, string name)
        {
            var entry = new Entry(settings.Root, name) { Wrapped = gameObject };
            // The entry's index is the count before it is added.
            int index = entries.Count;
            entry.OnLoaded += () => EntryLoaded(entry, index);
            entry.OnUnload += () => EntryUnload(entry, index);
            entry.OnUnloaded += () => EntryUnloaded(index);
            entries.Add(entry);
            entry.Attach(gameObject);
        }

        /// <summary>
        /// Takes the entry of that name, or whose object has that name, out of the collection; its
        /// object (the wrapped one while it is put away), or null when no entry has the name.
        /// </summary>
        public GameObject RemoveEntry(string name)
        {
            // First entry whose template name, or the name of its current or wrapped object,
            // matches.
            var entry = entries.Find(item => item.TemplateName == name || (item.GameObject ?? item.Wrapped)?.Name == name);
            // When nothing matches, entry is null and the list is unchanged.
            entries.Remove(entry);
            // The entry is not unloaded, so its object stays where it is under Root.
            return entry?.GameObject ?? entry?.Wrapped;
        }
    }
}
