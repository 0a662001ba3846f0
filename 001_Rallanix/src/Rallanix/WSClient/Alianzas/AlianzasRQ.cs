/*
 * Base for the Alianzas SOAP requests: it supplies the shared endpoint from settings and returns
 * "100" as the success code.
 */
using Rallanix.WSClient.Alianzas.response;

namespace Rallanix.WSClient.Alianzas
{
    public abstract class AlianzasRQ<T> : bravovan.Request<T> where T : bravovan.Response, new()
    {
        public AlianzasRQ() : base() { }

        protected override string Url()
        {
            return bravovan.Settings.ALIANZAS_URL;
        }

        protected override string SuccessCode()
        {
            return "100";
        }
    }
}
