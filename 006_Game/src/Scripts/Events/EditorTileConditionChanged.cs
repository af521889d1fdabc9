namespace Game.Scripts.Events
{
    /// <summary>
    /// The event triggered when a tile collection condition is changed in the editor.
    /// </summary>
    public class EditorTileConditionChanged
    {
    }
}
