/*
 * Generic base for the SOAP calls: a subclass supplies Url, Body, SuccessCode and a parser, and
 * Send runs the exchange on a task. Send checks connectivity, loads Body into an XmlDocument and
 * posts it with a blocking wait. It then tests the raw reply for the success code and uses either
 * the subclass parser or Response's answer-code parsing.
 */
using Rallanix.WSClient;
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Xml;
using Xamarin.Essentials;

namespace bravovan
{
    public abstract class Request <T> where T : Response, new()
    {
        protected abstract string Url();
        protected abstract string Body();
        protected abstract T HandleResonde(string responseString);
        protected abstract string SuccessCode();

        
        public Task<T> Send()
        {
            // The task is created unstarted and launched with Start, so it is queued to a
            // scheduler rather than run inline on the caller's thread.
            Task<T> task = new Task<T>(() =>
            {
                var current = Connectivity.NetworkAccess;

                // Only full Internet access passes; None, Local, ConstrainedInternet and Unknown
                // all return 4444 without sending anything.
                if (current != NetworkAccess.Internet)
                    return new T() { AnswerCode = 4444 };

                XmlDocument soapEnvelopeXml = new XmlDocument();
                // The envelope is parsed outside the try, so a malformed Body faults the task with
                // an XmlException instead of returning 666.
                soapEnvelopeXml.LoadXml(Body());
                string responseString;
                // Any failure of the HTTP exchange, including the WebException thrown for an error
                // status such as 500, becomes answer code 666.
                try
                {
                    responseString = CallWebService(soapEnvelopeXml);
                }
                catch
                {
                    T resultItem = new T()
                    {
                        AnswerCode = 666
                    };
                    return resultItem;
                }

                // Success is judged by a substring test on the raw reply text, not by parsing it.
                // For code "100" the text must contain "100</answerCode>". For any other code it
                // must contain "answerCode>" followed by the code, so with "0" a reply holding
                // <ns:answerCode>0</ns:answerCode> passes whatever its prefix.
                if (SuccessCode() == "100")
                {
                    if (responseString.Contains(SuccessCode() + "</answerCode>") == false)
                    {
                        T resultItem = new T();
                        resultItem.ParseAnswerCodeAlianzas(responseString);
                        return resultItem;
                    }
                }
                else
                {
                    if (responseString.Contains("answerCode>" + SuccessCode()) == false)
                    {
                        T resultItem = new T();
                        resultItem.ParseAnswerCode(responseString);
                        return resultItem;
                    }
                }

                return HandleResonde(responseString);
            });
            task.Start();
            return task;
        }

        private string CallWebService(XmlDocument soapEnvelopeXml)
        {
            string _url = Url();
            HttpWebRequest webRequest = CreateWebRequest(_url);
            InsertSoapEnvelopeIntoWebRequest(soapEnvelopeXml, webRequest);

            // begin async call to web request.
            var asyncResult = webRequest.BeginGetResponse(null, null);

            // suspend this thread until call is complete.
            asyncResult.AsyncWaitHandle.WaitOne();

            // get the response from the completed web request.
            string soapResult;
            using (WebResponse webResponse = webRequest.EndGetResponse(asyncResult))
            {
                using (StreamReader rd = new StreamReader(webResponse.GetResponseStream()))
                {
                    soapResult = rd.ReadToEnd();
                }
            }
            return soapResult;
        }

        private HttpWebRequest CreateWebRequest(string url)
        {
            HttpWebRequest webRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);
            webRequest.Headers.Add("SOAPAction", "");
            webRequest.ContentType = "text/xml;charset=UTF-8";
            webRequest.Accept = "text/xml";
            webRequest.Method = "POST";
            return webRequest;
        }

        private void InsertSoapEnvelopeIntoWebRequest(XmlDocument soapEnvelopeXml, HttpWebRequest webRequest)
        {
            // Disposing the request stream completes the body, which must happen before
            // CallWebService calls BeginGetResponse.
            using (Stream stream = webRequest.GetRequestStream())
            {
                soapEnvelopeXml.Save(stream);
            }
        }
    }
}
