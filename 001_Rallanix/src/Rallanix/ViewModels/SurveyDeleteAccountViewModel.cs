/*
 * Runs the account-deletion survey and then the profile update and card lock that close the
 * account. SearchPolls must run first, through Init. It loads the configured poll and turns each
 * question into an entry in Questions. If no such poll is returned, it updates and locks the
 * profile at once. Send then validates the answers, writes the deletion fields to the customer
 * record, posts the answers and locks the card, stopping at the first failure. Block is shared by
 * both paths and keeps a second Send from starting while one is in progress.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Rallanix.Configuration;
using Rallanix.DynamicResources;
using Rallanix.Model.DeleteAccount;
using Rallanix.Model.Entry;
using Rallanix.Model.Profile;
using Rallanix.Resx;
using Rallanix.Views.Template;
using Rallanix.WSClient.CustomerArea.Request;
using Rallanix.WSClient.CustomerArea.Response;
using Rallanix.WSClient.Model;
using Rallanix.WSClient.Terminal.Request;
using Rallanix.WSClient.Terminal.Response;
using bravovan.CustomerArea.Request;
using bravovan.CustomerArea.Response;
using bravovan.Model;
using Xamarin.Forms;

namespace Rallanix.ViewModels
{
    using Poll = Rallanix.WSClient.Model.Poll;
    using Question = Rallanix.Model.DeleteAccount.Question;

    public class SurveyDeleteAccountViewModel : BaseViewModel
    {
        /// <summary>
        /// Filled by SearchPolls and read by SendPolls and Validate; Number counts only the
        /// questions kept, starting at 1.
        /// </summary>
        public List<Question> Questions { get; } = new List<Question>();
        /// <summary>
        /// Stays null when the configured poll is not among the returned polls; SendPolls reads
        /// Poll.Id and needs it set.
        /// </summary>
        public Poll Poll { get; set; }
        public ICommand SubmitCommand { get; }
        public ICommand FinishCommand { get; }

        bool _error { get; set; } = false;
        public bool Error
        {
            get => _error;
            set
            {
                _error = value;
                OnPropertyChanged("Error");
            }
        }

        string _title { get; set; }
        public string Title
        {
            get => _title;
            set
            {
                _title = value;
                OnPropertyChanged("Title");
            }
        }

        string _email { get; set; }
        public string Email
        {
            get => _email;
            set
            {
                _email = value;
                OnPropertyChanged("Email");
            }
        }

        bool _ready { get; set; } = false;
        public bool Ready
        {
            get => _ready;
            set
            {
                _ready = value;
                OnPropertyChanged("Ready");
            }
        }

        bool _showFinishModal { get; set; } = false;
        public bool ShowFinishModal
        {
            get => _showFinishModal;
            set
            {
                _showFinishModal = value;
                OnPropertyChanged("ShowFinishModal");
            }
        }

        bool _detailVisible { get; set; } = false;
        /// <summary>
        /// When false, free-text entries are skipped by Validate and sent as "N/A" by SendPolls,
        /// while radio entries are always validated and sent.
        /// </summary>
        public bool DetailVisible
        {
            get => _detailVisible;
            set
            {
                _detailVisible = value;
                OnPropertyChanged("DetailVisible");
            }
        }

        /// <summary>
        /// FinishCommand closes the session through AppShellViewModel, ending the flow after the
        /// finish modal; Email is read once from the current profile here.
        /// </summary>
        public SurveyDeleteAccountViewModel()
        {
            SubmitCommand = new Command(Send);
            FinishCommand = new Command(async () =>
            {
                await AppShellViewModel.Instance.CloseSession();
            });

            Email = CustomerProfile.Instance.Email;
        }

        public async Task Init()
        {
            await SearchPolls();
        }

        /// <summary>
        /// Runs three remote steps in a fixed order and shows the same error toast for any failure,
        /// releasing Block so the user can retry. Steps that already succeeded are not rolled back.
        /// </summary>
        public async void Send()
        {
            if (!Validate()) return;

            // A call that arrives while a request is still pending returns here without doing
            // anything.
            if (Block)
                return;
            Block = true;

            // Update profile
            var (success1, response) = await UpdateProfile();
            if (!success1)
            {
                ShowToastModal("Baja de cuenta", "Ha ocurrido un error al enviar la información.", ToastModal.Type.ERROR);
                Block = false;
                return;
            }

            var success = await SendPolls();
            if (!success)
            {
                ShowToastModal("Baja de cuenta", "Ha ocurrido un error al enviar la información.", ToastModal.Type.ERROR);
                Block = false;
                return;
            }

            // BlockProfile needs the customer id and card that UpdateProfile returned, so it
            // cannot run before it.
            var success2 = await BlockProfile(response);
            if (!success2)
            {
                ShowToastModal("Baja de cuenta", "Ha ocurrido un error al enviar la información.", ToastModal.Type.ERROR);
                Block = false;
                return;
            }

            ShowFinishModal = true;
            Block = false;
        }

        /// <summary>
        /// Reads the customer through the customer-area session, adds or updates the two deletion
        /// fields, and sends the whole customer back with ModifyCustomerRQ. A failure on either
        /// call gives (false, null).
        /// </summary>
        async Task<(bool success, GetCustomerRP response)> UpdateProfile()
        {
            var requestProfile = new GetCustomerRQ();
            requestProfile.Session = await TokenResource.Instance.CustomerArea();

            var response = await requestProfile.Send();
            if (response.AnswerCode != ClientCode.CORRECT)
                return (false, null);

            // Updates the field in place if the customer already has it, otherwise appends it, so
            // the field appears only once.
            var index = response.Customer.DynamicFields.FindIndex(it => it.Id == CustomerProfile.Instance.DeleteAccountId);
            if (index >= 0)
                response.Customer.DynamicFields[index].Value = CustomerProfile.Instance.RequestDeleteAccountId.ToString();
            else response.Customer.DynamicFields.Add(new PersonalInfoDynamicField()
            {
                Id = CustomerProfile.Instance.DeleteAccountId,
                Value = CustomerProfile.Instance.RequestDeleteAccountId.ToString()
            });

            var index2 = response.Customer.DynamicFields.FindIndex(it => it.Id == CustomerProfile.Instance.DeleteAccountDateId);
            // The current local time is written as text, for example "05/01/2024 09:07:03" in the
            // day/month/year order of this format.
            if (index2 >= 0)
                response.Customer.DynamicFields[index2].Value = DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");
            else response.Customer.DynamicFields.Add(new PersonalInfoDynamicField()
            {
                Id = CustomerProfile.Instance.DeleteAccountDateId,
                Value = DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss")
            });

            // Remove empty fields
            response.Customer.DynamicFields = response.Customer.DynamicFields.FindAll(it =>
            {
                // Numeric values are kept only if they are greater than zero; any other value is
                // kept only if it is not blank. For example, "12" and "abc" stay, while "0", "-3"
                // and "  " are removed.
                if (long.TryParse(it.Value, out var result))
                    return result > 0;
                return it.Value.Trim() != "";
            });

            var request = new ModifyCustomerRQ();
            request.Session = await TokenResource.Instance.CustomerArea();
            request.Customer = response.Customer;

            var response2 = await request.Send();
            if (response2.AnswerCode != ClientCode.CORRECT)
                return (false, null);

            // Returns the first response, whose Customer now carries the modified field list, so
            // that later steps have the customer id and card.
            return (true, response);
        }

        /// <summary>
        /// Uses the terminal session token rather than the customer-area token, together with the
        /// campaign id from configuration.
        /// </summary>
        async Task<bool> BlockProfile(GetCustomerRP response)
        {
            var request = new LockCardRQ();
            request.SessionID = await TokenResource.Instance.Terminal();
            request.CampaignID = Configuration.Configuration.Instance.CustomerCampaignID;
            request.CustomerID = response.Customer.Id;
            request.Card = response.Customer.Card;

            LockCardRP response2 = await request.Send();
            if (response2.AnswerCode != ClientCode.CORRECT) return false;

            return true;
        }

        async Task<bool> SendPolls()
        {
            var request = new AnswerPollRQ();
            request.PollID = Poll.Id;
            request.Session = await TokenResource.Instance.CustomerArea();
            request.QuestionsAnswersList = new List<QuestionsAnswers>();

            // Add the movement in the answer
            if (Poll.AnswerLinks != null)
                request.MovementID = long.Parse(Poll.AnswerLinks.MovementId);

            foreach (var q in Questions)
            {
                var answer = new QuestionsAnswers()
                {
                    QuestionID = q.Id
                };

                // The entry kind is chosen by matching text in the runtime type name. A
                // RadioEntry's type name does not contain "BaseEntry", so it falls to the second
                // branch.
                if (q.Entry.GetType().ToString().Contains(nameof(BaseEntry)))
                {
                    answer.AnswerStringValue = DetailVisible ? q.Entry.Value : "N/A";
                }
                else if (q.Entry.GetType().ToString().Contains(nameof(RadioEntry)))
                {
                    // The selected value is the choice Id that Survey stored as a string, parsed
                    // back to an int.
                    answer.AnswerChoiceList.Add(int.Parse(((RadioEntry)q.Entry).Value));
                }

                request.QuestionsAnswersList.Add(answer);
            }

            var response = await request.Send();
            if (response.AnswerCode != ClientCode.CORRECT)
                return false;
            return true;
        }

        /// <summary>
        /// Requests the first 100 polls with fixed active and complete filters, then either builds
        /// the survey or goes straight to closing the account.
        /// </summary>
        public async Task SearchPolls()
        {
            Ready = false;
            Block = true;

            var request = new GetPollsByCustomerRQ();
            request.Session = await TokenResource.Instance.CustomerArea();
            request.Pagination = new Pagination()
            {
                InitLimit = 0,
                RowCount = 100
            };
            request.ActiveStatusFilter = "1";
            request.CompleteStatusFilter = "2";

            var response = await request.Send();
            // On a failed request Ready stays false; an error is shown and Block is released.
            if (response.AnswerCode != ClientCode.CORRECT)
            {
                ShowToastModal("Baja de cuenta", "Ha ocurrido un error al enviar la información.", ToastModal.Type.ERROR);
                Block = false;
                return;
            }

            short count = 1;
            // Poll ids arrive as strings, so the configured numeric id is converted to text before
            // the comparison.
            Poll = response.Polls.Find(it => it.Id == Configuration.Configuration.Instance.DELETE_ACCOUNT_POLL_ID.ToString());

            if (Poll != null)
            {
                Title = Poll.Title;
                foreach (var q in Poll.Questions)
                {
                    var childEntry = Survey(q);

                    // Questions of an unknown Kind get an entry with no label and are left out
                    // here, so Number stays continuous.
                    if (childEntry.Label == null)
                        continue;

                    Questions.Add(new Question()
                    {
                        Number = count++,
                        Id = q.Id,
                        Entry = childEntry
                    });
                }
            }
            else // No pending polls, block confirmation
            {
                // Runs the same update and lock steps as Send but posts no answers; Ready is not
                // set on this path.
                var (success1, response2) = await UpdateProfile();
                if (!success1)
                {
                    ShowToastModal("Baja de cuenta", "Ha ocurrido un error al enviar la información.", ToastModal.Type.ERROR);
                    Block = false;
                    return;
                }

                var success2 = await BlockProfile(response2);
                if (!success2)
                {
                    ShowToastModal("Baja de cuenta", "Ha ocurrido un error al enviar la información.", ToastModal.Type.ERROR);
                    Block = false;
                    return;
                }

                ShowFinishModal = true;
                Block = false;
                return;
            }

            Ready = true;
            Block = false;
        }

        /// <summary>
        /// Kind 2 becomes a free-text entry. Kind 3 becomes a radio entry with one option per
        /// choice, whose value is the choice Id. Any other kind gets an unlabelled entry.
        /// </summary>
        BaseEntry Survey(WSClient.Model.Question question)
        {
            BaseEntry entry;
            if (question.Kind == 2)
                entry = new BaseEntry()
                {
                    Label = question.Description,
                };
            else if (question.Kind == 3)
            {
                entry = new RadioEntry()
                {
                    Label = question.Description
                };
                foreach (var choice in question.Choices)
                    ((RadioEntry)entry).Options.Add(new RadioEntry.RadioOption()
                    {
                        Label = choice.Description,
                        Value = choice.Id.ToString()
                    });
            }
            else entry = new BaseEntry();
            return entry;
        }

        /// <summary>
        /// Every entry is validated, with no early exit, so each one can update its own display.
        /// The combined result is also published through Error.
        /// </summary>
        public bool Validate()
        {
            var success = true;

            foreach (var item in Questions)
            {
                dynamic entry = item.Entry;

                if (item.Entry.GetType().ToString().Contains(nameof(BaseEntry)))
                {
                    // Free-text entries count only when the detail section is visible.
                    if (DetailVisible)
                    success &= entry.Validate();
                }
                else success &= entry.Validate();
            }

            Error = !success;
            return success;
        }
    }
}
