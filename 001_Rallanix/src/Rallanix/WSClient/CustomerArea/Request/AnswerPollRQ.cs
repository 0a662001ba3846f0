/*
 * Builds the SOAP request that submits a customer's answers to one poll, then reads the numeric
 * answer code from the reply. Body writes the session, movement and poll IDs, then one
 * questionsAnswers block for each entry in QuestionsAnswersList. HandleResonde loads the reply
 * string and maps the first AnswerPollResponse element to an AnswerPollRP, filling only
 * AnswerCode.
 */
using System.Xml.Linq;
using Rallanix.WSClient.CustomerArea.Response;
using Rallanix.WSClient.Model;
using bravovan.CustomerArea;
using System.Xml;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Security;

namespace Rallanix.WSClient.CustomerArea.Request
{
    public class AnswerPollRQ : CustomerAreaRQ<AnswerPollRP>
    {
        public long MovementID { get; set; }
        public string PollID { get; set; }
        /// <summary>
        /// Must be non-null before Body runs, because the loop walks it directly. An empty list
        /// still produces a valid request with no questionsAnswers blocks.
        /// </summary>
        public List<QuestionsAnswers> QuestionsAnswersList { get; set; }

        protected override string Body()
        {
            // Session is inherited from the base request. The prefix fid is bound to
            // bravovan.Settings.CUSTOMER_AREA_NS, and each child element below uses that prefix.
            string body = $@"<soapenv:Envelope xmlns:soapenv='http://schemas.xmlsoap.org/soap/envelope/' xmlns:fid='{bravovan.Settings.CUSTOMER_AREA_NS}'>
                            <soapenv:Header/>
                            <soapenv:Body>
                            <fid:AnswerPollRequest>
                                <fid:sessionID>{Session}</fid:sessionID>
                                <fid:movementID>{MovementID}</fid:movementID>
                                <fid:pollID>{SecurityElement.Escape(PollID)}</fid:pollID>";
                                    foreach (var qA in QuestionsAnswersList)
                                {
                                    // The long and string values are written only when non-empty.
                                    // For example, AnswerLongValue "5", AnswerStringValue "" and
                                    // choices 3 and 7 give questionID, answerLongValue 5 and two
                                    // answerChoiceID elements, but no answerStringValue.
                                    body += $@"<fid:questionsAnswers>
                                    <fid:questionID>{qA.QuestionID}</fid:questionID>
				                    {(!string.IsNullOrEmpty(qA.AnswerLongValue) ? "<fid:answerLongValue>" + SecurityElement.Escape(qA.AnswerLongValue) + "</fid:answerLongValue>" : "")}
				                    {(!string.IsNullOrEmpty(qA.AnswerStringValue) ? "<fid:answerStringValue>" + SecurityElement.Escape(qA.AnswerStringValue) + "</fid:answerStringValue>" : "")}";
                                    foreach (var a in qA.AnswerChoiceList)
                                    {
                                        body += $"<fid:answerChoiceID>{a}</fid:answerChoiceID>";
                                    }
                                    body += "</fid:questionsAnswers>";
                                }
                                body +=@"</fid:AnswerPollRequest>
                            </soapenv:Body>
                            </soapenv:Envelope>";
            return body;
        }

        protected override AnswerPollRP HandleResonde(string responseString)
        {
            XDocument xdoc;

            // Turning character checking off lets the reader load replies that contain characters
            // XML does not allow, instead of throwing.
            XmlReaderSettings settings = new XmlReaderSettings { CheckCharacters = false };
            using (StringReader tr = new StringReader(responseString))
            using (XmlReader reader = XmlReader.Create(tr, settings))
            {
                xdoc = XDocument.Load(reader);
            }

            var ns = "{" + bravovan.Settings.CUSTOMER_AREA_NS + "}";
            // The response element is matched by local name only, in any namespace, but answerCode
            // is looked up in the customer-area namespace. If answerCode is missing, or its text
            // is not an integer, this step throws.
            List<AnswerPollRP> answerPoll = (from x in xdoc.Descendants()
                                                 where (x.Name.LocalName == "AnswerPollResponse")
                                                 select new AnswerPollRP
                                                 {
                                                     AnswerCode = int.Parse(x.Element(ns + "answerCode").Value)
                                                 }).ToList();
                // First throws if the reply has no AnswerPollResponse element. If there are
                // several, only the first is returned.
                return answerPoll.First();
        }
    }
}
