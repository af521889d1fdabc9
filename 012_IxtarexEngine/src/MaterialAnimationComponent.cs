/*
 * Animates material parameters on the object's mesh components from a list of curve tracks. Start
 * groups the tracks by parameter name and binds each group, through one helper, to a matching
 * material parameter. Each update, every track evaluates its curve at Time, and then each helper
 * writes the values. The component starts itself on its first update, whether in play or in the
 * editor. Stop drops the helpers, so the next update rebinds from the current Tracks.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Util;
using Ixtarex.Engine;
using System.Linq;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
    [Component("Animation/MaterialAnimation", false)]
    [KeepInHeadlessMode(false)]
    public class MaterialAnimationComponent : Component, IFastAccess
    {
        /// <summary>
        /// Guards Start and Stop so that each acts once per start/stop cycle.
        /// </summary>
        bool started;
        [TemplateIgnore(true)]
        public Time Time { set; private get; }
        public float TimeSpeed { set; private get; }

        List<MaterialAnimationTrack> tracks;
        [AllowNull(false)]
        [AllowNullItem(false)]
        public List<MaterialAnimationTrack> Tracks { set { tracks = value; } private get { return tracks; } }

        float elapsedTime;
        List<MaterialAnimationParameterHelper> paramHelpers;
        public MaterialAnimationComponent()
        {
            Tracks = new List<MaterialAnimationTrack>();
        }

        [Verb(ShowInContext = false)]
        public void Start()
        {
            if (started)
                return;

            elapsedTime = 0;
            started = true;
            RecreateParameterHelpers();
        }

        [Verb(ShowInContext = false)]
        public void Stop()
        {
            if (!started)
                return;
            started = false;
            // With the helpers gone and started cleared, the next OnUpdate starts again and
            // rebinds.
            paramHelpers = null;

        }

        public override void OnStart()
        {
        }

        public override void OnStop()
        {
            Stop();
        }

        public override void OnEditorUpdate()
        {
            OnUpdate();
        }

        public override void OnUpdate()
        {
            // Starts lazily on the first update that has an object; OnStart does nothing.
            if (!started && GameObject != null)
                Start();

            if (GameObject != null)
                UpdateTracks(Time);

        }

        void UpdateTracks(Time time)
        {
            var delta = Time.DeltaTime * TimeSpeed;
            elapsedTime += delta;

            if (Tracks.Count == 0)
                return;

            // Two passes: every track takes its new value before any helper writes, so a helper
            // sees all of its tracks' values from the same update.
            paramHelpers.ForAll(helper => helper.Tracks.ForAll(track => track.UpdateLastValue(time)));
            paramHelpers.ForAll(helper => helper.Update());

        }

        protected void RecreateParameterHelpers()
        {
            // Null tracks and tracks without a parameter name are skipped, and the rest are
            // grouped by name; for example, two "Tint" tracks and one "Glow" track make two
            // groups. The materials of all mesh components are searched for name + "_xyz", name +
            // "_xyzw" and the bare name, and the first hit of the first kind found in that order
            // is bound. A group that throws is logged with the object path and left out. A group
            // with no match still gets a float helper with a null parameter.
            paramHelpers = (from track in Tracks
                            where track != null
                            where !string.IsNullOrEmpty(track.Parameter)
                            group track by track.Parameter into trackGroup
                            select trackGroup.ToList()).Select(g =>
                            {
                                try
                                {

                                    var gocomps = GameObject.GetScriptComponents<MeshComponent>();
                                    var materials = gocomps.SelectMany((x) => x.GetMaterials());
                                    var param = materials.SelectMany(x => x.Properties.GetParametersBySemantic(g[0].Parameter)).FirstOrDefault();
                                    var paramVec3 = materials.SelectMany(x => x.Properties.GetParametersBySemantic(g[0].Parameter + "_xyz")).FirstOrDefault();
                                    var paramVec4 = materials.SelectMany(x => x.Properties.GetParametersBySemantic(g[0].Parameter + "_xyzw")).FirstOrDefault();
                                    MaterialAnimationParameterHelper helper;
                                    if (paramVec3 != null)
                                    {
                                        helper = new MaterialAnimationParameterHelper { Parameter = paramVec3, ParameterType = MaterialAnimationParameterHelper.ParameterValueType.Vector3, Tracks = g };
                                    }
                                    else
                                    if (paramVec4 != null)
                                    {
                                        helper = new MaterialAnimationParameterHelper { Parameter = paramVec4, ParameterType = MaterialAnimationParameterHelper.ParameterValueType.Vector4, Tracks = g };
                                    }

                                    else
                                    {
                                        helper = new MaterialAnimationParameterHelper { Parameter = param, ParameterType = MaterialAnimationParameterHelper.ParameterValueType.Other, Tracks = g };
                                    }

                                    return helper;
                                }
                                catch (Exception e)
                                {
                                    GODebug.LogException(e, Utility.ColorizeString(String.Format("{0} \nCommon Material Animation Fault: {1}", GameObject.Path, e.Message), Colors.Red));
                                    return null;
                                }
                            }).Where(helper => helper != null).ToList();
        }
    }
}
