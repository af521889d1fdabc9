namespace Game.DataTables
{
    /// <summary>
    /// Checks of loaded table values; a failed check is reported as an error naming the table and
    /// column, and loading goes on.
    /// </summary>
    public static class DataTablesValidationChecks
    {
        public static void GreaterThanEqualTo(string table, string column, int value, string boundName, int bound)
        {
            IsTrue(table, column, value >= bound, value + " must be greater than or equal to " + boundName);
        }

        public static void IsInRange(string table, string column, int value, int min, int max, bool exclusive)
        {
            bool inRange = exclusive ? value > min && value < max : value >= min && value <= max;
            IsTrue(table, column, inRange, value + " must be in range " + min + ".." + max + (exclusive ? " (exclusive)" : ""));
        }

        public static void EqualTo(string table, string column, int value, int expected)
        {
            IsTrue(table, column, value == expected, value + " must equal " + expected);
        }

        public static void IsTrue(string table, string column, bool condition, string message)
        {
            if (!condition)
            {
                Reporter.LogError(table + " - " + column + ": " + message);
            }
        }
    }
}
