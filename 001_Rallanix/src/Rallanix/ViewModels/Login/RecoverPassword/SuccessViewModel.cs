using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Rallanix.ViewModels.Login.RecoverPassword
{
    /// <summary>
    /// Last step of the password recovery: Finish goes back to the first login page.
    /// </summary>
    public class SuccessViewModel : BaseViewModel
    {
        public SuccessViewModel()
        {
            FinishCommand = new Command(async () => await Finish());
        }

        public ICommand FinishCommand { get; }

        private async Task Finish()
        {
            if (Block) return;
            Block = true;
            await Navigation.PopToRootAsync(true);
            Block = false;
        }
    }
}
