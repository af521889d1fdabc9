/*
 * Keeps a list of curve keys sorted by position and evaluates the curve at any argument by
 * interpolating between the two keys around it. Every add, move or remove goes through InsertKey
 * to restore that order, then raises its own event followed by Changed. Evaluation fills a single
 * cursor stored on the curve with the pair of keys and their indices, and the cursor computes a
 * linear or Catmull-Rom value from them. Outside the first and last key the value holds at that
 * end key's value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
    public class Curve : IEnumerable<CurveKey>
    {
        /// <summary>
        /// Kept in ascending Position order by InsertKey; a key placed on a position others already
        /// share goes after them.
        /// </summary>
        [TemplateIgnore(false)]
        private List<CurveKey> keys = new List<CurveKey>();

        /// <summary>
        /// One cursor per curve, reused by every indexer call, so each evaluation overwrites the
        /// key pair left by the previous one.
        /// </summary>
        private CurveCursor evaluationCursor = new CurveCursor();

        private bool argumentRangeDirty;
        private CurveWrapMode beforeWrapMode = CurveWrapMode.Clamp;
        private CurveWrapMode afterWrapMode = CurveWrapMode.Clamp;


        public Curve()
        {
        }



        /// <summary>
        /// A new S-shaped response curve from (0, 0) to (1, 1): slow at both ends, steepest in the middle.
        /// </summary>
        public static Curve S
        {
            get
            {
                // A new curve is built on each get, so callers can edit the result without
                // affecting later ones; all four keys are cubic, and evaluating at 0.5 gives
                // exactly 0.5.
                var curve = new Curve();
                curve.Add(new Vector2(0f, 0f));
                curve.Add(new Vector2(0.25f, 0.1f));
                curve.Add(new Vector2(0.75f, 0.9f));
                curve.Add(new Vector2(1f, 1f));
                return curve;
            }
        }

        /// <summary>
        /// A curve through the keyframes (time, value), which span the duration.
        /// </summary>
        public Curve(Time duration, params Keyframe[] keyframes)
        {
            // Each keyframe becomes a cubic key at its time; keyframes may come in any order
            // because Add sorts them.
            foreach (var keyframe in keyframes)
                Add(new Vector2(keyframe.Time, keyframe.Value));
        }

        public Curve(Curve other)
        {
            // The copies are new CurveKey objects, so editing a key on one curve leaves the other
            // unchanged; they go straight into the list, already sorted, without raising events,
            // and handlers on the source are not carried over.
            foreach (var key in other.keys)
                keys.Add(new CurveKey(key.Value, key.Position) { Interpolation = key.Interpolation, Id = key.Id });

            beforeWrapMode = other.beforeWrapMode;
            afterWrapMode = other.afterWrapMode;
        }



        public void Add(Vector2 value, CurveInterpolation interpolation = CurveInterpolation.Cubic)
        {
            Add(new CurveKey(value.Y, value.X), interpolation);
        }



        /// <summary>
        /// Adds a key built by the caller, with the interpolation of the segment that it starts.
        /// </summary>
        public void Add(CurveKey key, CurveInterpolation interpolation)
        {
            key.Interpolation = interpolation;
            // Each new Id is one more than the largest present: with ids 0, 1, 2 and key 2
            // removed, the next key gets 2 again.
            key.Id = keys.Count == 0 ? 0 : keys.Max(k => k.Id) + 1;
            Add(key);
        }



        /// <summary>
        /// The curve's value at the time: start before its first key, end after its last.
        /// </summary>
        public float GetCurveValue(float start, float end, float time)
        {
            // With keys at 0, 0.25, 0.75 and 1, time 0 or -3 returns start, time 1 or 5 returns
            // end, and time 0.5 interpolates; at the ends start and end take the place of the
            // keys' own values.
            if (keys.Count == 0 || time <= keys.Min(key => key.Position))
                return start;
            return time >= MaxTime ? end : Calculate(time);
        }

        public float Calculate(float argument)
        {
            return this[argument];
        }
        

        private void Add(CurveKey key)
        {
            keys.Add(key);
            // Appending and then calling InsertKey moves the new key to its sorted place before
            // any listener sees the list.
            InsertKey(key);
            OnKeyAdded(key);
        }
        


        public void SetKey(CurveKey fromKey, CurveKey toKey)
        {
            // IndexOf compares by reference because CurveKey does not override Equals, so fromKey
            // must be the very object held in the list.
            var fromKeyIndex = keys.IndexOf(fromKey);

            if (fromKeyIndex < 0)
                throw new ArgumentException("fromKey not found.");

            keys[fromKeyIndex] = toKey;
            // Listeners hear of the change before the re-sort, so during KeyChanged the list can
            // be out of order if toKey has a different Position; toKey keeps whatever Id and
            // Interpolation the caller gave it.
            OnKeyChanged(fromKey, toKey);

            InsertKey(keys[fromKeyIndex]);
        }



        /// <summary>
        /// Moves the key to its place in argument order; a key on the same argument as others goes
        /// after them.
        /// </summary>
        private void InsertKey(CurveKey key)
        {
            keys.Remove(key);

            // Example: with positions 0, 1, 1, 2 left after the removal, a key at 1 finds index 3
            // and lands after both 1s; a key at 5 finds nothing and goes to the end.
            var index = keys.FindIndex(k => k.Position > key.Position);
            keys.Insert(index < 0 ? keys.Count : index, key);
        }



        public void RemoveKey(CurveKey key)
        {
            // The events are raised whether or not Remove found the key.
            keys.Remove(key);
            OnKeyRemoved(key);
        }



        public float this[float argument]
        {
            get
            {
                if (argumentRangeDirty)
                {
                    argumentRangeDirty = false;
                }

                GetCursor(argument, ref evaluationCursor);

                return evaluationCursor.EvaluatedValue;
            }
        }



        #region events

        private EventHandler changed;

        public event EventHandler Changed
        {
            add { changed += value; }
            remove { changed -= value; }
        }



        protected void OnChanged()
        {
            changed?.Invoke(this, EventArgs.Empty);
        }



        private Util.ItemEventHandler<CurveKey> keyAdded;

        public event Util.ItemEventHandler<CurveKey> KeyAdded
        {
            add { keyAdded += value; }
            remove { keyAdded -= value; }
        }



        protected void OnKeyAdded(CurveKey key)
        {
            // Each key event is followed by Changed, so a listener on Changed alone sees every
            // add, remove and key change.
            keyAdded?.Invoke(this, new Util.ItemEventArgs<CurveKey>(key));
            OnChanged();
        }



        private Util.ItemEventHandler<CurveKey> keyRemoved;

        public event Util.ItemEventHandler<CurveKey> KeyRemoved
        {
            add { keyRemoved += value; }
            remove { keyRemoved -= value; }
        }



        protected void OnKeyRemoved(CurveKey key)
        {
            keyRemoved?.Invoke(this, new Util.ItemEventArgs<CurveKey>(key));
            OnChanged();
        }



        private Util.ValueChangedEventHandler<CurveKey> keyChanged;

        public event Util.ValueChangedEventHandler<CurveKey> KeyChanged
        {
            add { keyChanged += value; }
            remove { keyChanged -= value; }
        }



        protected void OnKeyChanged(CurveKey oldKey, CurveKey newKey)
        {
            keyChanged?.Invoke(this, new Util.ValueChangedEventArgs<CurveKey>(oldKey, newKey));
            OnChanged();
        }
        #endregion //Events



        private void GetCursor(float argument, ref CurveCursor curveCursor)
        {
            curveCursor.Factor = argument;
            curveCursor.Curve = this;

            GetKeyPair(argument, out var key1, out var key1Index, out var key2, out var key2Index);
            curveCursor.Key1 = key1;
            curveCursor.Key2 = key2;
            curveCursor.KeyIndex1 = key1Index;
            curveCursor.KeyIndex2 = key2Index;
        }



        private void GetKeyPair(float argument, out CurveKey firstKey, out int firstKeyIndex, out CurveKey secondKey, out int secondKeyIndex)
        {
            firstKey = null;
            secondKey = null;
            firstKeyIndex = -1;
            secondKeyIndex = -1;

            // With no keys both indices stay -1 and both keys null, and the cursor turns that into
            // 0.
            if (keys.Count == 0)
                return;

            // Outside the keys' range both wrap modes clamp to the nearest end key.
            if (argument <= keys[0].Position)
            {
                firstKeyIndex = secondKeyIndex = 0;
            }
            else if (argument >= keys[keys.Count - 1].Position)
            {
                firstKeyIndex = secondKeyIndex = keys.Count - 1;
            }
            else
            {
                // Example: with positions 0, 0.25, 0.75, 1 and argument 0.5, the first key past
                // 0.5 is index 2, so the pair is indices 1 and 2. An argument exactly on an inner
                // key makes that key the first of the pair, giving t = 0.
                secondKeyIndex = keys.FindIndex(k => k.Position > argument);
                firstKeyIndex = secondKeyIndex - 1;
            }

            firstKey = keys[firstKeyIndex];
            secondKey = keys[secondKeyIndex];
        }


        #region IEnumerable implementation

        public IEnumerator<CurveKey> GetEnumerator()
        {
            return keys.GetEnumerator();
        }



        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion



        #region Properties

        public CurveWrapMode BeforeWrapMode
        {
            set
            {
                beforeWrapMode = value;
                argumentRangeDirty = true;
                OnChanged();
            }
        }



        public CurveWrapMode AfterWrapMode
        {
            set
            {
                afterWrapMode = value;
                argumentRangeDirty = true;
                OnChanged();
            }
        }



        /// <summary>
        /// Returns the live list, so edits made through it skip the sort, the Id assignment and all
        /// events.
        /// </summary>
        public IList<CurveKey> Keys
        {
            get
            {
                return keys;
            }
        }



        public int KeyCount
        {
            get
            {
                return keys.Count;
            }
        }



        public bool Empty
        {
            get
            {
                return keys.Count == 0;
            }
        }

        /// <summary>
        /// The largest key position (the curve's time span); 0 without keys.
        /// </summary>
        public float MaxTime => keys.Count == 0 ? 0 : keys.Max(key => key.Position);

        /// <summary>
        /// The largest key value; 0 without keys.
        /// </summary>
        public float MaxValue => keys.Count == 0 ? 0 : keys.Max(key => key.Value);
        #endregion //Properties
    }



    /// <summary>
    /// Interpolation applies to the segment from this key to the next one.
    /// </summary>
    public class CurveKey
    {
        public CurveInterpolation Interpolation;
        public int Id;
        public float Value;
        public float Position;


        public CurveKey()
        {
        }


        public CurveKey(float value, float position)
        {
            Value = value;
            Position = position;
        }
    }
    


    /// <summary>
    /// Holds the state of one evaluation, filled in by Curve.GetCursor: the two keys, their indices
    /// in the curve's list, and the raw argument in Factor.
    /// </summary>
    internal class CurveCursor
    {
        public Curve Curve;
        public CurveKey Key1;
        public CurveKey Key2;
        public int KeyIndex1;
        public int KeyIndex2;
        public float Factor;


        public float EvaluatedValue
        {
            get
            {
                if (Key1 == null)
                    return 0;

                // Outside the key range both keys are the same end key, so the end value is held;
                // two keys on one position would otherwise divide by zero below.
                if (Key1 == Key2 || Key2.Position == Key1.Position)
                    return Key1.Value;

                // t runs from 0 at Key1 to 1 at Key2: for keys at 0.25 and 0.75 and argument 0.5,
                // t = 0.5.
                var t = (Factor - Key1.Position) / (Key2.Position - Key1.Position);

                // The segment takes its interpolation from its starting key.
                if (Key1.Interpolation == CurveInterpolation.Linear)
                    return Key1.Value + (Key2.Value - Key1.Value) * t;

                // Cubic: a Catmull-Rom spline through the pair, its tangents taken from the keys on
                // either side (an end key stands in for a missing neighbour).
                var keys = Curve.Keys;
                var p0 = keys[System.Math.Max(KeyIndex1 - 1, 0)].Value;
                var p1 = Key1.Value;
                var p2 = Key2.Value;
                var p3 = keys[System.Math.Min(KeyIndex2 + 1, keys.Count - 1)].Value;
                var t2 = t * t;
                var t3 = t2 * t;

                // From Curve.S at 0.5: p0 = 0, p1 = 0.1, p2 = 0.9, p3 = 1 and t = 0.5, so 0.5 ×
                // (0.2 + 0.45 + 2.1 × 0.25 − 1.4 × 0.125) = 0.5. At t = 0 this gives p1 and at t =
                // 1 it gives p2, so the spline passes through both keys.
                return 0.5f * (2 * p1 + (p2 - p0) * t + (2 * p0 - 5 * p1 + 4 * p2 - p3) * t2 + (3 * p1 - p0 - 3 * p2 + p3) * t3);
            }
        }
    }
}
