namespace Ixtarex.VSS
{
    /// <summary>
    /// Whether a sound variable is one for the whole game or one for each actor.
    /// </summary>
    public enum AudioVariableScope
    {
        GLOBAL_VARIABLE_SCOPE,
        ACTOR_VARIABLE_SCOPE,
    }
}
