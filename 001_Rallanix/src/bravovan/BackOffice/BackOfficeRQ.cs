/*
 * Base for back-office requests. It gives the shared request flow the back-office URL and the
 * success code "0". On answer code 998 it clears the cached back-office token, stores a newly
 * fetched SessionID and sends once more.
 */
using System.Threading.Tasks;
using Rallanix.WSClient.Model.Enum;
using Rallanix.DynamicResources;

namespace bravovan.BackOffice
{
    
    public abstract class BackOfficeRQ<T> : Request<T> where T : bravovan.Response, new()
    {

        public string SessionID {
            get;
            set;
        }

        public BackOfficeRQ()
        {

        }

        protected override string Url()
        {
            return Settings.BACK_OFFICE_URL;
        }

        protected override string SuccessCode()
        {
            return "0";
        }

        /// <summary>
        /// Declared new, not override, so the retry runs only when Send is called through this type
        /// or a subclass.
        /// </summary>
        public new async Task<T> Send()
        {
            var response = await base.Send();
            if (response.AnswerCode == 998)
            {
                TokenResource.Instance.ClearBackOfficeToken();
                SessionID = await TokenResource.Instance.BackOffice();

                // A second 998 is returned as is, with no further retry.
                response = await base.Send();
            }
            return response;
        }
    }
}
