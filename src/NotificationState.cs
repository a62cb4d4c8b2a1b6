/*
 * Declares nine named states, implicitly numbered 0 through 8 in declaration order.
 */
namespace GALREVAN.NotificationService.Enums
{
    public enum NotificationState
    {
        Info,
        Success,
        Warning,
        Error,
        Critical,
        Positive,
        Negative,
        NEW,
        Pending
    }
}
