namespace Evvanix.Mobile.Services
{
    /// <summary>
    /// Shows a short message to the user; each platform registers its own with DependencyService.
    /// </summary>
    public interface IMessage
    {
        void LongAlert(string message);
        void ShortAlert(string message);
    }
}
