namespace Game.DataTables
{
    /// <summary>
    /// Builds the conditions of a data table's query: Query.Property(name).EqualTo(value).
    /// </summary>
    public static class Query
    {
        public static QueryCondition Property(string name) => new QueryCondition(name, null);
    }
}
