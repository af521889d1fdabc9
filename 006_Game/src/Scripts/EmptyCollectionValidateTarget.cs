namespace Game.Scripts
{
    using System.Collections;
    using Ixtarex.Aspects;
    using Ixtarex.Logs;

    /// <summary>
    /// Validation target holding a collection and a name. Both can be read only inside.
    /// </summary>
    public class EmptyCollectionValidateTarget : ValidateTarget
    {
        public ICollection Target { private get; set; }

        public string TargetName { private get; set; }

        /// <summary>
        /// Passes when the collection is set and holds at least one item.
        /// </summary>
        public override bool Test => this.Target != null && this.Target.Count > 0;

        public override string Text => this.TargetName + " is not empty";
    }
}
