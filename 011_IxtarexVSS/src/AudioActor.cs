/*
 * Keeps one sound-system actor in step with a game object: the actor is made through
 * VssInteropApi, labelled, moved and turned with the object's transform, and given actions,
 * variables and states from scripts. Persistent objects create the actor on create. Other objects
 * create it on each activation and destroy it on destroy. An id of 0 means no actor, and the
 * setters and script calls check it before they reach the sound system. A velocity tracker exists
 * only for movable actors created with HasVelocity set.
 */
using System;
using System.ComponentModel;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Ixtarex.VSS
{
    /// <summary>
    /// Marker attribute for properties; it has no members of its own.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class AudioActorAttribute : Attribute
    {
    }

    [Exposed]
    [ComponentAttribute("Audio/VSS/AudioActor")]
    public class AudioActorComponent : Component
    {
        /// <summary>
        /// Sound-system handle of the actor. It is 0 until CreateActor succeeds, and 0 again after
        /// DestroyActor.
        /// </summary>
        protected ulong m_id = 0;
        /// <summary>
        /// Made only in CreateActor, for movable actors with HasVelocity set; it stays null
        /// otherwise.
        /// </summary>
        protected VssVelocity m_velocity = null;
        protected string m_actorLabel = "AudioActor";
        protected string m_templateLabel;
        private bool m_canMove = true;
        private bool m_canRotate = false;
        private bool m_hasVelocity = false;
        private bool m_followGameObject = true;
        private string m_templateGuid = "";

        public ulong Id
        {
            get { return m_id; }
        }

        public string ActorLabel
        {
            set { m_actorLabel = value; }
        }

        [AudioActor]
        [TemplateIgnore(true)]
        [Browsable(false)]
        public string InitializationTemplate
        {
            // Template label that CreateActor passes on. Set it before creation, because an actor
            // that already exists is not rebuilt.
            set { m_templateLabel = value; }
        }

        public bool CanMove
        {
            set { m_canMove = value; }
        }

        public bool CanRotate
        {
            set { m_canRotate = value; }
        }

        public bool HasVelocity
        {
            set { m_hasVelocity = value; }
        }
        public bool FollowGameObject
        {
            set { m_followGameObject = value; }
        }

        [Browsable(false)]
        public int VelocityFrameCount
        {
            // Reaches only a tracker that already exists. A value set before CreateActor makes the
            // tracker is not kept.
            set
            {
                if (m_velocity != null)
                    m_velocity.AverageFrameCount = value;
            }
        }

        [Browsable(false)]
        [TemplateIgnore(true)]
        [Exposed]
        public Ixtarex.Engine.Vector3 Position
        {
            set
            {
                // Ignored while no actor exists.
                if (m_id != 0)
                    VssInteropApi.SetActorPosition(m_id, value);
            }
        }
        [Browsable(false)]
        [TemplateIgnore(true)]
        [Exposed]
        public Ixtarex.Engine.Vector3 Direction
        {
            set
            {
                if (m_id != 0)
                    VssInteropApi.SetActorDirection(m_id, value);
            }
        }

        [Browsable(false)]
        public string m_templateGUID
        {
            set { m_templateGuid = value; }
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            GameObject.GetComponent<AudioGlobalActorComponent>();

            // Persistent objects get their actor once, here; OnActivate and OnDestroy skip them.
            if (GameObject.Persistent)
            {
                CreateActor();
            }
        }

        public override void OnActivate()
        {
            base.OnActivate();

            // Runs on every activation. CreateActor does nothing new if an actor is already held.
            if (!GameObject.Persistent)
            {
                CreateActor();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (!GameObject.Persistent)
            {
                DestroyActor();
            }
        }

        protected void CreateActor()
        {
            // This guard makes repeated activations reuse the held actor instead of creating a
            // second one.
            if (m_id == 0)
            {
                if (m_canMove)
                {
                    // Movable actors start at the transform's current location, forward, up and
                    // scale; fixed actors get no position info.
                    VssInteropApi.ActorPositionInfo parameters = new VssInteropApi.ActorPositionInfo(GameObject.Transform.WorldLocation, GameObject.Transform.Forward, GameObject.Transform.Up, GameObject.Transform.Scale);

                    m_id = VssInteropApi.CreateActor(m_templateLabel, null, parameters);
                    // The tracker is made only when creation returned a real id.
                    if (m_id != 0 && m_hasVelocity)
                        m_velocity = new VssVelocity(m_id, GameObject, null);
                }
                else
                    m_id = VssInteropApi.CreateActor(m_templateLabel, null);
            }

            // Runs on every call, so a held actor is relabelled with the current ActorLabel when
            // the object is activated again.
            if (m_id != 0)
                VssInteropApi.SetActorLabel(m_id, m_actorLabel);
        }
        protected void DestroyActor()
        {
            VssInteropApi.DestroyActor(m_id);
            // With the id at zero, later setters and script calls do nothing until the next
            // CreateActor.
            m_id = 0;
            m_velocity = null;
        }

        public override void OnPostUpdate()
        {
            base.OnPostUpdate();
            // With FollowGameObject false, a movable actor stays where the Position setter last
            // put it. Direction follows only when CanRotate is also set.
            if (m_canMove && m_followGameObject)
            {
                VssInteropApi.SetActorPosition(m_id, GameObject.Transform.WorldLocation);
                // The velocity follows the positions the frames give it.
                m_velocity?.Update(GameObject.Transform.WorldLocation, Time.DeltaTime);
                if (m_canRotate)
                {
                    VssInteropApi.SetActorDirection(m_id, GameObject.Transform.Forward);
                }
            }
        }
        #region script api

        [Exposed]
        public void StartAction(string actionLabel)
        {
            // The call is dropped while no actor exists or when the label is null.
            if (m_id != 0 && actionLabel != null)
                VssInteropApi.TriggerAction(m_id, actionLabel);
        }

        [Exposed]
        public void SetVariable(string variableLabel, float value)
        {
            if (m_id != 0 && variableLabel != null)
                VssInteropApi.SetVariableValue(m_id, variableLabel, value);
        }

        [Exposed]
        public void SetState(string variableLabel, string value)
        {
            if (m_id != 0 && variableLabel != null && value != null)
                VssInteropApi.SetStateValue(m_id, variableLabel, value);
        }

        #endregion
    }
}
