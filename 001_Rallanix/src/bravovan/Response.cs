/*
 * Common reply base holding the success flag, answer code and message, plus the parsers that
 * Request.Send uses when a reply lacks the success code.
 */
using System.Linq;
using System.Xml.Linq;
using Rallanix.WSClient;

namespace bravovan
{
    public class Response
    {
        private int _answerCode;
        public bool Success { get; set; }

        public int AnswerCode
        {
            get { return _answerCode; }
            // Every assignment, object initializers included, replaces Message with the
            // MessageDictionary.Map entry for the new code. A custom message must therefore be set
            // afterwards, as ParseAnswerCodeAlianzas does.
            set
            {
                _answerCode = value;
                Message = MessageDictionary.Map[_answerCode];
            }
        }

        public string Message { get; set; }

        public Response(bool success)
        {
            this.Success = success;
        }

        public void ParseAnswerCode(string responseString)
        {
            XDocument doc = XDocument.Parse(responseString);

            this.AnswerCode = int.Parse(doc.Descendants().Where(x => x.Name.LocalName == "answerCode").First().Value);
            Success = false;
        }

        public void ParseAnswerCodeAlianzas(string responseString)
        {
            XDocument doc = XDocument.Parse(responseString);
            AnswerCode = int.Parse(doc.Descendants().Where(x => x.Name.LocalName == "answerCode").First().Value);
            // Overwrites the mapped message with the textoError text, or with null when no such
            // element exists.
            Message = doc.Descendants().Where(x => x.Name.LocalName == "textoError")?.FirstOrDefault()?.Value;
            Success = false;
        }
    }
}
