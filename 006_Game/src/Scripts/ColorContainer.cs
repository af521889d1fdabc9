/*
 * A board component tied to a Tile that keeps a list of Attachment objects and, for IRopable,
 * names the template property its attachments come from.
 */
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Util;
using Game.DataTables;
using Game.Scripts.BoardElements;
using Game.Scripts.TapLogic;
using Ixtarex.Sequences;
using Game.Scripts.Events;

namespace Game.Scripts
{
    [Component("Scripts/ColorContainer")]
    public class ColorContainer : Component, IRopable
    {
        public Tile Tile { get; set; }

        /// <summary>
        /// The list is created with the component and has no setter, so only its contents change.
        /// </summary>
        public List<Attachment> Attachments { get; } = new List<Attachment>();

        /// <summary>
        /// A fixed property name, the same for every instance.
        /// </summary>
        public string AttachmentsTemplatePropertyName => "freezeTileTemplateName";

        public override void OnStart()
        {
        }

        public override void OnStop()
        {
        }

        private void OnLevelStarted()
        {
        }

        private Game.Scripts.Events.EventManager EventManager { get; }
    }
}
