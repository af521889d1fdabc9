namespace Game.DataTables
{
    /// <summary>
    /// Builds the conditions of a data table's query: Q.Property(name).EqualTo(value).
    /// </summary>
    public static class Q
    {
        public static QueryCondition Property(string name) => new QueryCondition(name, null);
    }
}
