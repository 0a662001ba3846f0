/*
 * A modal page that builds its own FilterViewModel as binding context, calls its Init each time
 * the page appears, and closes by popping the shell's modal stack.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rallanix.ViewModels;
using Xamarin.Forms.PlatformConfiguration;
using System.Runtime.CompilerServices;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.CommunityToolkit.Behaviors;
using Rallanix.Resx;

namespace Rallanix.Views {
    public partial class FilterPage : global::Xamarin.Forms.ContentPage {

		private FilterViewModel ViewModel { get; set; }
		public FilterPage()
		{
			InitializeComponent();
			ViewModel = new FilterViewModel();
			BindingContext = ViewModel;

		}

		protected override void OnAppearing()
		{
			// This runs on every appearance, not only the first, so Init repeats when the page is
			// shown again.
			ViewModel.Init();
		}

		void Button_Clicked(object sender, System.EventArgs e)
		{
			Shell.Current.Navigation.PopModalAsync();
		}
    }
}
