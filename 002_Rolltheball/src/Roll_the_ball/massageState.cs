/*
 * Declares an enum with the two values mainPage and otherPage.
 */
namespace Roll_the_ball;
public enum massageState
{
    mainPage,
    otherPage,
}
