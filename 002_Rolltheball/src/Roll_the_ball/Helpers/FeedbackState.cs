/*
 * Review prompt stages, chosen by launch count in FeedbackHelper.
 */
namespace Roll_the_ball.Helpers;

public enum FeedbackState
{
    Inactive,
    FirstReview,
    SecondReview,
    ThirdReview,
    FourthReview,
    FIFTHReview,
    Feedback
}
