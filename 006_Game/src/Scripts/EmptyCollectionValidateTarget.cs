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
    }
}
