/*
 * Shared base for the terminal SOAP requests: it fixes the endpoint to Settings.TERMINAL_URL,
 * treats answer code "0" as success, and holds the SessionID that the request bodies embed.
 */
using System;
using System.Threading.Tasks;
using Rallanix.WSClient.Terminal.Response;
using Rallanix.WSClient.Terminal.Request;
using bravovan;
using Xamarin.Essentials;
using Newtonsoft.Json;
using Rallanix.DynamicResources;

namespace Rallanix.WSClient.Terminal
{
    public abstract class TerminalRQ<T> : bravovan.Request<T> where T : bravovan.Response, new()
    {
        public string SessionID { get; set; }

        public TerminalRQ()
        {

        }

        protected override string Url()
        {
            return bravovan.Settings.TERMINAL_URL;
        }

        protected override string SuccessCode()
        {
            return "0";
        }

        public async Task<T> Send()
        {
            T response = await base.Send();
            // Answer code 998 starts one re-login. The cached terminal token is cleared,
            // SynchroAndLoginRQ signs in with the configured serial, operator and password, and
            // its SessionID replaces this request's. The request is then sent once more, and
            // whatever that second send returns is returned, even another 998.
            if (response.AnswerCode == 998)
            {
                TokenResource.Instance.ClearTerminalToken();
                var terminalRP = await new SynchroAndLoginRQ()
                {
                    SerialNumber = Configuration.Configuration.Instance.TerminalSerial,
                    Username = Configuration.Configuration.Instance.TerminalOperator,
                    Password = Configuration.Configuration.Instance.TerminalPassword
                }.Send();
                SessionID = terminalRP.SessionID;
                response = await base.Send();
            }
            return response;
        }
    }
}
