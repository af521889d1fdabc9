namespace Game.Utils
{
    /// <summary>
    /// What a LocalStorageAccessor does with its value when it is disposed.
    /// </summary>
    public delegate void LocalStorageAction();
}
