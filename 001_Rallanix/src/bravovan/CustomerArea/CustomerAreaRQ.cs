/*
 * Base for customer-area SOAP requests: it targets the customer-area endpoint, treats answer code
 * "0" as success, and retries once with a new session when the reply reports a bad session.
 */
using System;
using System.Threading.Tasks;
using bravovan;
using Rallanix.DynamicResources;
using Rallanix.Session;

namespace bravovan.CustomerArea
{
    public abstract class CustomerAreaRQ<T> : bravovan.Request<T> where T : bravovan.Response, new()
    {
        public string Session { get; set; }
        public CustomerAreaRQ()
        {
        }

        protected override string Url()
        {
            return Settings.CUSTOMER_AREA_URL;
        }

        protected override string SuccessCode()
        {
            return "0";
        }

        /// <summary>
        /// Declared with new, not override, so only calls made through a CustomerAreaRQ-typed
        /// reference get this retry.
        /// </summary>
        public async new Task<T> Send()
        {
            T response = await base.Send();
            if (response.AnswerCode == 998 || response.AnswerCode == 50) // invalid session || session not found
            {
                TokenResource.Instance.ClearCustomerAreaToken();
                await Principal.InitSession(true);
                // Body reads Session when the retried task runs, so the second call carries this
                // token.
                Session = await TokenResource.Instance.CustomerArea();
                response = await base.Send();
            }

            return response;
        }

    }
}
