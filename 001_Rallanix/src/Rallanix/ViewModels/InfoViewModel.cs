/*
 * Shows a static content page: Init fetches the body for StaticId and wraps it in a full HTML
 * document with a platform-specific stylesheet, exposed through Content for binding. StaticId must
 * be set before Init runs, and Init also sets Return from the current Shell route. BackCommand
 * pops the current page off the Shell navigation stack.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Rallanix.Model.InfoContent;
using Rallanix.Views.Template;
using Xamarin.Forms;

namespace Rallanix.ViewModels
{
    public class InfoViewModel : BaseViewModel
	{
		private string _title;
		public string Title
		{
			get => _title;
			set
			{
				_title = value;
				OnPropertyChanged("Title");
			}
		}

		private string _content;
		public string Content
		{
			get => _content;
			set
			{
				_content = value;
				OnPropertyChanged("Content");
			}
		}

		private string _icon;
		public string Icon
		{
			get => _icon;
			set
			{
				_icon = value;
				OnPropertyChanged("Icon");
			}
		}

		private bool _return;
		public bool Return
		{
			get => _return;
			set
			{
				_return = value;
				OnPropertyChanged("Return");
			}
		}

		public string StaticId { get; set; }

		public ICommand BackCommand { get; }

		public InfoViewModel()
		{
			BackCommand = new Command(async () => await Back());
		}

		public async Task Init()
		{
			// Return is true only when the current Shell location string contains the
			// customer_registration route or EditProfilePage.
			Return = Shell.Current.CurrentState.Location.OriginalString.Contains("customer_registration") || Shell.Current.CurrentState.Location.OriginalString.Contains("EditProfilePage");
			InfoContent data = await DynamicInfoContent.SearchInfoContent(StaticId);
			string value = data.response.StaticContentBody;
			// iOS loads the font from the Fonts folder and uses 48px text; other platforms load it
			// by bare file name at 18px. Both justify text word by word, and the fetched body is
			// inserted unchanged between the body tags.
			if (Device.RuntimePlatform == "iOS")
			{
				Content = "<html><head>" + @"                        
                        <style>
                          @font-face {
                            font-family: OpenSansRegular;
                            src: url('Fonts/OpenSans-Regular.ttf')
                         }
                          body {                            
                            font-family: 'OpenSansRegular', arial;
                            font-size: 48px;
                            text-align: justify;
                            text-justify: inter-word;
                          }
                        </style>
                        </head>
                        <body>"
+ value + "</body></html>";
			}
			else
			{
				Content = "<html>\n                          <style>\n                          @font-face {\n                            font-family: OpenSansRegular;\n                            src: url('OpenSans-Regular.ttf')\n                         }\n                          body {                            \n                            font-family: 'OpenSansRegular', arial;\n                            font-size: 18px;\n                            text-align: justify;\n                            text-justify: inter-word;\n                          }\n                        </style><title></title></head><body>" + value + "</body></html>";
			}
		}

		public async Task Back()
		{
			await Shell.Current.Navigation.PopAsync();
		}


	}
}
