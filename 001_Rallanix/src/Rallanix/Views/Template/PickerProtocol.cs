using Rallanix.Model.Entry;

namespace Rallanix.Views.Template
{
    /// <summary>
    /// Callback of the picker selection page to the view that opened it.
    /// </summary>
    public interface PickerProtocol
    {
        /// <summary>
        /// The selection page closed; the view may be tapped again.
        /// </summary>
        void EnableView();

        /// <summary>
        /// The item the user picked on the selection page.
        /// </summary>
        void SetSelected(IPickerObjectSelected objectSelected);
    }
}
