/*
 * One answer in an AnswerPollRQ request. It holds a question ID, optional long and string values,
 * and choice IDs.
 */
using System.Collections.Generic;

namespace Rallanix.WSClient.Model
{
    public class QuestionsAnswers
    {
        public long QuestionID { get; set; }
        public string AnswerLongValue { get; set; }
        public string AnswerStringValue { get; set; }
        /// <summary>
        /// Starts empty, so the request writes no answerChoiceID elements unless choices are added.
        /// </summary>
        public List<int> AnswerChoiceList { get; set; } = new List<int>();
    }
}
