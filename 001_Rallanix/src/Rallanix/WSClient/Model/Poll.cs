/*
 * Describes a poll: a title, a validity window, an image, a list of questions and a link to the
 * answer movement. Each Question carries Choices, and each Choice can be flagged correct and can
 * carry points for a category. Completing the whole poll can award points through
 * PointsGiveCompletePoll.
 */
using Rallanix.Model;
using System;
using System.Collections.Generic;

namespace Rallanix.WSClient.Model
{
    public class Poll
    {
        /// <summary>
        /// A string, the same type as AnswerPollRQ.PollID.
        /// </summary>
        public string Id { get; set; }
        public string Title { get; set; }
        public FlagsPoll Flags{ get; set; }
        public DateTime DateFrom { get; set; }
        public DateTime DateTo { get; set; }
        public string UrlImage { get; set; }
        /// <summary>
        /// Held as a plain string, and not parsed here.
        /// </summary>
        public string EffectiveDays { get; set; }
        public List<Question> Questions { get; set; }
        
        public AnswerLinks AnswerLinks { get; set; }
        public PointsGiveCompletePoll PointsGiveCompletePoll { get; set; }
    }

    public class FlagsPoll
    {
        public bool IsEnabled { get; set; }
        public bool IsTrivia { get; set; }
    }

    public class Question
    {
        /// <summary>
        /// A long, the same type as QuestionsAnswers.QuestionID.
        /// </summary>
        public long Id { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Kind and OrderToShow are plain integers with no checks in this class.
        /// </summary>
        public int Kind { get; set; }
        public bool AppliedInCalculation { get; set; }
        public int OrderToShow { get; set; }
        public List<Choice> Choices { get; set; }
    }

    public class Choice
    {
        public long Id { get; set; }
        public string Description { get; set; }
        public FlagsChoice Flags { get; set; }
        /// <summary>
        /// Both fields of CategoryChoice are strings, while PointsGiveCompletePoll stores its
        /// values as int and double.
        /// </summary>
        public CategoryChoice ChoiceByCategoryPoints { get; set; }
    }

    public class FlagsChoice
    {
        public bool IsCorrect { get; set; }
    }

    public class CategoryChoice
    {
        public string Id { get; set; }
        public string PointsGive { get; set; }
    }

    public class AnswerLinks
    {
        /// <summary>
        /// A string here, while AnswerPollRQ.MovementID is a long.
        /// </summary>
        public string MovementId { get; set; }
        public int ForeignId { get; set; }
        public string Url { get; set; }
        public bool Complete { get; set; }
    }

    public class PointsGiveCompletePoll
    {
        public int CategoryId { get; set; }
        public double PointsGive { get; set; }
    }

}
