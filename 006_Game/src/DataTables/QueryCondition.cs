namespace Game.DataTables
{
    /// <summary>
    /// A condition of a data table's query: the row's property of that name equals the value.
    /// </summary>
    public record QueryCondition(string Property, object Value)
    {
        public QueryCondition EqualTo(object value) => this with { Value = value };
    }
}
