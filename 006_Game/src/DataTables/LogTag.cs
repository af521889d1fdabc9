namespace Game.DataTables
{
    /// <summary>
    /// The tags the data tables log under.
    /// </summary>
    public enum LogTag
    {
        VFXDataTable,
    }
}
