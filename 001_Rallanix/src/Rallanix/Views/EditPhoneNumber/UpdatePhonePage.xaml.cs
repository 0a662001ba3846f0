/*
 * Xamarin.Forms page whose layout comes entirely from compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Views.EditPhoneNumber
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class UpdatePhonePage : ContentPage
	{
		public UpdatePhonePage()
		{
			// Builds the XAML-declared controls, which are unusable until this runs.
			InitializeComponent();
		}
	}
}
