namespace Rallanix.Views.RequestDeleteAccount
{
    /// <summary>
    /// Callback of the delete-account modal to the account view model that opened it.
    /// </summary>
    public interface DeleteAccountProtocol
    {
        /// <summary>
        /// The user confirmed the request; the deletion survey opens next.
        /// </summary>
        void InitSurvey();
    }
}
