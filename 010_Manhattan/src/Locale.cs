namespace Manhattan
{
    /// <summary>
    /// A language whose localized assets an asset set also holds.
    /// </summary>
    public class Locale
    {
    }
}
