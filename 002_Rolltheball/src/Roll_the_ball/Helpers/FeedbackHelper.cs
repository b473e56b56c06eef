/*
 * Decides when to ask the player for a store review. LoadState reads the launch count and reviewed
 * flag from MainPage.settingArray and, unless the app was reviewed, adds one launch, picks a
 * prompt stage when the count hits 3, 5, 9, 12 or 15, and saves the count through
 * MainPage.Instance.UpdateInfo. Initialise then shows a dialog for whichever stage is set, taking
 * its texts from wordsList. Choosing yes marks the app reviewed and opens the store review page,
 * while no does nothing.
 */
using Windows.System;

using Windows.UI.Popups;
using System;

using System.Collections.Generic;

namespace Roll_the_ball.Helpers;

public class FeedbackHelper
{
    /// <summary>
    /// The one shared instance, since the constructor is private.
    /// </summary>
    public static readonly FeedbackHelper Default = new FeedbackHelper();

    /// <summary>
    /// Dialog texts by index: 0 title, 1 and 2 the two messages, 3 yes, 4 no; it needs at least
    /// five entries before a prompt is shown.
    /// </summary>
    public static List<string> wordsList = new List<string>();

    public static bool _reviewed = false;

    private const string LAUNCH_COUNT = "LAUNCH_COUNT";

    private const string REVIEWED = "REVIEWED";

    /// <summary>
    /// Launch counts that set a prompt stage; a stored count of 2 becomes 3 on this launch and sets
    /// FirstReview.
    /// </summary>
    private const int FIRST_COUNT = 3;

    private const int SECOND_COUNT = 5;

    private const int THIRD_COUNT = 9;

    private const int FOURTH_COUNT = 12;

    private const int FIFTH_COUNT = 15;

    private int _launchCount;

    private FeedbackState _state;

    public FeedbackState State
    {
        get {
            return _state;
        }

        set {
            _state = value;
        }
    }

    public static string Message {   get; set; }

    public static string Title {   get; set; }
    private string YesText {   get; set; }

    private string NoText {   get; set; }

    private FeedbackHelper()
    {
    }

    private void LoadState()
    {
        try
        {
            _launchCount = MainPage.settingArray[3];
            if (MainPage.settingArray[2] == 0)
                _reviewed = false;
            else
                _reviewed = true;
            if (!_reviewed)
            {
                _launchCount++;
                if (_launchCount == FIRST_COUNT)
                {
                    _state = FeedbackState.FirstReview;
                }
                else if (_launchCount == SECOND_COUNT)
                {
                    _state = FeedbackState.SecondReview;
                }
                else if (_launchCount == THIRD_COUNT)
                {
                    _state = FeedbackState.ThirdReview;
                }
                else if (_launchCount == FOURTH_COUNT)
                {
                    _state = FeedbackState.FourthReview;
                }
                else if (_launchCount == FIFTH_COUNT)
                {
                    _state = FeedbackState.FIFTHReview;
                }

                // Saved even when no threshold matches, so the count keeps rising each launch
                // until reviewed, and past 15 no stage is set.
                StoreState();
            }
        }
        catch (Exception)
        {
        }
    }

    private void StoreState()
    {
        try
        {
            MainPage.Instance.UpdateInfo(4, string.Concat(this._launchCount));
        }
        catch (Exception)
        {
        }
    }

    public void Reviewed()
    {
        FeedbackHelper._reviewed = true;
        try
        {

            MainPage.Instance.UpdateInfo(3, "1");
        }
        catch{

            }

     }

    public void Initialise(bool isGame = false)
    {
        if (!isGame)
        {
            LoadState();
        }
        else
        {
            // With isGame the first prompt is shown whatever the count or reviewed flag.
            this._state = FeedbackState.FirstReview;
        }
        // First, third and fifth stages use message 1; second and fourth use message 2.
        if (this.State == FeedbackState.FirstReview)
        {
            Title = wordsList[0];
            Message = wordsList[1];
            YesText = wordsList[3];
            NoText = wordsList[4];
            ShowMessage();
            return;
        }
        if (State == FeedbackState.SecondReview)
        {
            Title = wordsList[0];
            Message = wordsList[2];
            YesText = wordsList[3];
            NoText = wordsList[4];
            ShowMessage();
            return;
        }

        if (State == FeedbackState.ThirdReview)
        {
            Title = wordsList[0];
            Message = wordsList[1];
            YesText = wordsList[3];
            NoText = wordsList[4];

            ShowMessage();
            return;
        }
        if (State == FeedbackState.FourthReview)
        {
            Title = wordsList[0];
            Message = wordsList[2];
            YesText = wordsList[3];
            NoText = wordsList[4];
            ShowMessage();
            return;
        }
        if (State == FeedbackState.FIFTHReview)
        {
            Title = wordsList[0];
            Message = wordsList[1];
            YesText = wordsList[3];
            NoText = wordsList[4];
            ShowMessage();
            return;
        }
    }

    private async void ShowMessage()
    {
        MessageDialog messageDialog = new MessageDialog(Message);
        messageDialog.Title = Title;
        messageDialog.Commands.Add(new UICommand(YesText, new UICommandInvokedHandler(CommandInvokedHandler_yesclick)));
        messageDialog.Commands.Add(new UICommand(NoText, new UICommandInvokedHandler(CommandInvokedHandler_noclick)));

        await messageDialog.ShowAsync();
    }
    private void CommandInvokedHandler_noclick(IUICommand command)
    {
       
    }

    private void CommandInvokedHandler_yesclick(IUICommand command)
    { 
        Review();
    }
    public async void Review()
    {

        try
        {
            // Marked reviewed before the store is opened, so the flag is saved even if the launch
            // fails.
            Reviewed();
            await Launcher.LaunchUriAsync(new Uri("ms-windows-store:reviewapp?appid=YOUR_APP_ID"));
        }
        catch
        {
        }
    }

    private void OnNoClick()
    {
       
    }

    public static void OnYesClick()
    {
        switch (Default.State)
        {
            case FeedbackState.FirstReview:
            case FeedbackState.SecondReview:
            case FeedbackState.ThirdReview:
            case FeedbackState.FourthReview:
            case FeedbackState.FIFTHReview:
                break;
        }
    }

    private void Feedback()
    {
       
    }
}
