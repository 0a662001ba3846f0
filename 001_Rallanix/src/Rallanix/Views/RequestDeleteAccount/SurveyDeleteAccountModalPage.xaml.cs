/*
 * Builds a delete-account survey form at runtime from the view model's question list. Each time
 * the page appears, the view model's Init is awaited, then InitForm adds one grid row per
 * question. Each row holds a text editor or a radio group, bound back to that question's entry by
 * index. Choosing a radio value sets the view model's DetailVisible, which controls whether the
 * text editors are shown.
 */
using System;
using Rallanix.Configuration;
using Rallanix.Model.DeleteAccount;
using Rallanix.Model.Entry;
using Rallanix.ViewModels;
using Rallanix.Views.Template.Entry;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Rallanix.Views.RequestDeleteAccount {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SurveyDeleteAccountModalPage : ContentPage
    {
        public SurveyDeleteAccountViewModel ViewModel = new SurveyDeleteAccountViewModel();
        public SurveyDeleteAccountModalPage()
        {
            InitializeComponent();
            BindingContext = ViewModel;
            // Gives the view model the page's toast control from the XAML.
            ViewModel.ToastModal = toastModal;
        }

        protected override async void  OnAppearing()
        {
            base.OnAppearing();
            // Init is awaited first because InitForm reads Questions.
            await ViewModel.Init();
            InitForm();
        }

        public void InitForm()
        {
            short row = 3;
            short index = 0;
            Application.Current.Resources.TryGetValue("Gray2", out var dark);
            // With no questions, submit is disabled and the loop adds nothing.
            if (ViewModel.Questions.Count == 0) submit.IsEnabled = false; 
            foreach (var question in ViewModel.Questions)
            {
                content.RowDefinitions.Add(new RowDefinition{Height = GridLength.Auto});
                // The control is chosen by a substring of the entry's runtime type name. An entry
                // matching neither name gets no control but still uses up a row and an index.
                if (question.Entry.GetType().ToString().Contains("BaseEntry")) {
                    var editor = new EditorFormView {
                        Field = question.Entry,
                        FieldColor = Color.Black,
                    };
                    editor.SetBinding(EditorFormView.TextProperty, $"Questions[{index}].Entry.Value");
                    editor.SetBinding(EditorFormView.ShowMessageProperty, $"Questions[{index}].Entry.ShowRequired");
                    editor.SetBinding(IsVisibleProperty, "DetailVisible");
                    Grid.SetRow(editor, row);
                    content.Children.Add(editor);
                }

                else if (question.Entry.GetType().ToString().Contains("RadioEntry")) {
                    var editor = new RadioFormView {
                        FieldColor = (Color) dark,
                        Field = (RadioEntry) question.Entry,
                    };
                    editor.ChangeSelected += (o, e) => {
                        // If the selected value parses to DELETE_ACCOUNT_OTHER_ID, DetailVisible
                        // becomes true and the bound editors show. Any other value hides them.
                        ViewModel.DetailVisible = int.Parse(((RadioFormView.ChangeSelectedArgs) e).Value) ==
                                                  Configuration.Configuration.Instance
                                                      .DELETE_ACCOUNT_OTHER_ID;
                    };
                    
                    Grid.SetRow(editor, row);
                    editor.SetBinding(RadioFormView.SelectedProperty, $"Questions[{index}].Entry.Value");
                    editor.SetBinding(RadioFormView.ShowMessageProperty, $"Questions[{index}].Entry.ShowRequired");
                    content.Children.Add(editor);
                }

                // Row and index advance together, so question 0 goes in grid row 3 and question 1
                // in row 4, and each binding path matches its question.
                ++row;
                ++index;
            }
            
        }
    }
}
