namespace Game.Scripts
{
    using Ixtarex.Aspects;

    /// <summary>
    /// Validation target holding an object and a name. Both can be read only inside.
    /// </summary>
    public class NullValidateTarget : ValidateTarget
    {
        public object Target { private get; set; }

        public string TargetName { private get; set; }

        /// <summary>
        /// Passes when the target is set.
        /// </summary>
        public override bool Test => this.Target != null;

        public override string Text => this.TargetName + " is set";
    }
}
