namespace Ixtarex.Engine.Notifications
{
    /// <summary>
    /// Where a scheduled notification's time falls: after the config's delay from now, or at the
    /// event's date.
    /// </summary>
    public enum SchedulingPlacement
    {
        FromNow,
        FromEventDate,
    }
}
