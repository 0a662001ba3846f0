/*
 * Obtains and caches session tokens for four services: customer area, terminal, back office and
 * Alianzas. Each accessor returns its cached token or runs the matching Search method once and
 * stores the result. Each Search method sends its request with credentials from Configuration and
 * returns null when the service does not answer with success. The Clear methods reset a cached
 * token so that the next accessor call requests a new one.
 */
using Rallanix.Configuration;
using Rallanix.Resx;
using Rallanix.WSClient.Alianzas.request;
using Rallanix.WSClient.Alianzas.response;
using Rallanix.WSClient.BackOffice.Request;
using Rallanix.WSClient.BackOffice.Response;
using Rallanix.WSClient.CustomerArea.Response;
using Rallanix.WSClient.Terminal.Request;
using Rallanix.WSClient.Terminal.Response;
using System;
using System.Threading.Tasks;

namespace Rallanix.DynamicResources
{
    public class TokenResource
    {
        private static readonly TokenResource _Instance = new TokenResource();
        public static TokenResource Instance { get { return _Instance; } }

        private string _customerArea;

        private TokenResource()
        { }

        /// <summary>
        /// Because a failed search returns null, a failure is not cached, and the next call tries
        /// again.
        /// </summary>
        public async Task<string> CustomerArea()
        {
            if (_customerArea == null)
                _customerArea = await SearchCustomerAreaToken();

            return _customerArea;
        }

        private string _terminal { get; set; }

        public async Task<string> Terminal()
        {
            if (_terminal == null)
                _terminal = await SearchTerminalTokens();

            return _terminal;
        }

        private string _backOffice { get; set; }

        public async Task<string> BackOffice()
        {
            if (_backOffice == null)
                _backOffice = await SearchBackOfficeToken();

            return _backOffice;
        }

        private string _alianzas { get; set; }

        public async Task<string> Alianzas()
        {
            if (_alianzas == null)
                _alianzas = await SearchAlianzasToken();

            return _alianzas;
        }

        /// <summary>
        /// Runs the three searches one after another, each awaited before the next starts; the
        /// Alianzas search is not part of it.
        /// </summary>
        public async Task SearchTokens()
        {
            await SearchCustomerAreaToken();
            await SearchTerminalTokens();
            await SearchBackOfficeToken();
        }

        /// <summary>
        /// Sends a synchro request with the customer kind and campaign from Configuration and
        /// returns its session on success.
        /// </summary>
        public async Task<string> SearchCustomerAreaToken()
        {
            // Construir el request
            var request = new bravovan.CustomerArea.Request.SynchroRQ
            {
                Kind = Configuration.Configuration.Instance.CustomerKind,
                CampaignId = Configuration.Configuration.Instance.CustomerCampaignID
            };

            // Obtener el token y guardarlo en la instancia
            bravovan.CustomerArea.Response.SynchroRP customerAreaToken = await request.Send();

            if (customerAreaToken.AnswerCode == ClientCode.CORRECT)
                return customerAreaToken.Session;

            return null;
        }

        /// <summary>
        /// Logs in with the terminal serial, operator and password, and returns the session id on
        /// success.
        /// </summary>
        public async Task<string> SearchTerminalTokens()
        {
            // Construir el request
            var request = new SynchroAndLoginRQ
            {
                SerialNumber = Configuration.Configuration.Instance.TerminalSerial,
                Username = Configuration.Configuration.Instance.TerminalOperator,
                Password = Configuration.Configuration.Instance.TerminalPassword
            };

            // Obtener el token y guardarlo en la instancia
            SynchroAndLoginRP terminalRP = await request.Send();

            if (terminalRP.AnswerCode == ClientCode.CORRECT)
                return terminalRP.SessionID;

            return null;
        }

        /// <summary>
        /// Runs two steps: a synchro that yields a session id, then a login on that session. The
        /// synchro session id is returned only when both steps succeed.
        /// </summary>
        public async Task<string> SearchBackOfficeToken()
        {
            // Construir el request
            var backOfficeRQ = new bravovan.BackOffice.Request.SynchroRQ
            {
                Kind = Configuration.Configuration.Instance.BackOfficeKind
            };

            // Obtener los token del synchro
            bravovan.BackOffice.Response.SynchroRP synchroBackOfficeRP = await backOfficeRQ.Send();

            if (synchroBackOfficeRP.AnswerCode == ClientCode.CORRECT)
            {
                // Construir el request del login
                var loginBackOfficeRQ = new LoginRQ
                {
                    SessionID = synchroBackOfficeRP.SessionId,
                    Username = Configuration.Configuration.Instance.BackOfficeUsername,
                    Password = Configuration.Configuration.Instance.BackOfficePassword
                };

                // Obtener los token del synchro
                LoginRP loginBackOfficeRP = await loginBackOfficeRQ.Send();

                // Guardar esos tokens
                if (loginBackOfficeRP.AnswerCode == ClientCode.CORRECT)
                    return synchroBackOfficeRP.SessionId;
            }

            return null;
        }

        public async Task<string> SearchAlianzasToken()
        {
            // Construir el request
            var loginWSRQ = new LoginWSRQ
            {
                IdCanal = Configuration.Configuration.Instance.AlianzasidCanal,
                IdPrograma = Configuration.Configuration.Instance.AlianzasidPrograma,
                OperadorWS = Configuration.Configuration.Instance.AlianzasoperadorWS,
                Contrasenia = Configuration.Configuration.Instance.Alianzascontrasenia,
                IdDispositivo = Xamarin.Forms.Device.RuntimePlatform == "Android" ? 2 : 3
            };

            // Obtener los tokens
            LoginWSRP synchroAlianzasRP = await loginWSRQ.Send();
            // This service signals success with the numeric code 100, not with ClientCode.CORRECT.
            if (synchroAlianzasRP.AnswerCode == 100)
            {
                return synchroAlianzasRP.Token;
            }
            return null;
            
        }

        /// <summary>
        /// The next CustomerArea call will request a new token.
        /// </summary>
        public void ClearCustomerAreaToken()
        {
            _customerArea = null;
        }

        public void ClearTerminalToken()
        {
            _terminal = null;
        }

        public void ClearBackOfficeToken()
        {
            _backOffice = null;
        }
    }
}
