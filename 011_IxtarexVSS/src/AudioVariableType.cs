namespace Ixtarex.VSS
{
    /// <summary>
    /// The kinds of sound variables a bank defines.
    /// </summary>
    public enum AudioVariableType
    {
        GAME_VARIABLE_TYPE,
    }
}
