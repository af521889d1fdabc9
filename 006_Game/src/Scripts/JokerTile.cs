/*
 * Base component for joker tiles, implementing ICollectable, IRopable and ITemplatable; the joker
 * classes in this document derive from it without adding members. Attachments and Tag can only be
 * written and are kept in backing fields. The ICollectable tag reads the stored tag back, and the
 * lifecycle overrides only call the base.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Templates;
using Game.Scripts.BoardElements;

namespace Game.Scripts
{
    [Component("Scripts/JokerTile", false)]
    public class JokerTile : Component,ICollectable, IRopable, ITemplatable
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private List<Attachment> _Attachments;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string _Tag;

        public List<Attachment> Attachments
        {
            set => _Attachments = value;
        }

        private string Tag
        {
            set => _Tag = value;
        }

        /// <summary>
        /// Has no setter, initializer or constructor assignment, so it stays 0 for every instance.
        /// </summary>
        public int CollectValue { get; }

        /// <summary>
        /// The tag a level goal counts this collectable under, and how many of it the goal needs.
        /// </summary>
        public string CounterTag { get; set; }
        public int NumForWin { get; set; }

        /// <summary>
        /// Explicit implementation, so the tag can be read only through an ICollectable reference,
        /// because the class's own Tag property is private and set-only.
        /// </summary>
        string ICollectable.Tag => _Tag;
        public string AttachmentsTemplatePropertyName { get; }

        protected override void OnCreate()
        {
            base.OnCreate();
        }

        public override void OnStart()
        {
            base.OnStart();
        }

        public override void OnStop()
        {
            base.OnStop();
        }
    }
}
