using Rallanix.ViewModels;

namespace Rallanix.Service
{
    /// <summary>
    /// Device phone features; the platform head implements it.
    /// </summary>
    public interface IPhoneService
    {
        /// <summary>
        /// Listens for the verification SMS; its code is sent to the view model as "ReceiveMessage".
        /// </summary>
        void StartSMSRetriever(BaseViewModel viewModel);
    }
}
