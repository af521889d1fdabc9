namespace Ixtarex.Logs
{
    /// <summary>
    /// The crash reporter's custom keys that the program sets with
    /// <c>Logger.SetCrashlyticsValue</c>, so a crash report carries them.
    /// </summary>
    public static class Crashlytics
    {
        public enum Category
        {
            AppInfo_Publisher,
        }
    }
}
