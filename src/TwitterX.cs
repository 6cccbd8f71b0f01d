/*
 * Runs a Twitter login or image post through the native Android plugin as a small state machine on
 * one instance reachable through Get. TryPostImage stores the message and image and starts
 * initialisation. The initialised event logs in if needed, a login success schedules the post half
 * a second later, and the request events finish it. InvokeSuccess and InvokeFailure clear both
 * action fields, show an alert for posts, and raise OnActionSuccess or OnActionFail. Native events
 * reach the component only while it is enabled.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// TwitterX class that handles the Android native twitter plugin.
/// </summary>
public class TwitterX : MonoBehaviour
{
    private enum TwitterAction { None, Init, Login, PostImage }

    private const string consumerKey = "YOUR_TWITTER_CONSUMER_KEY";
    private const string consumerSecret = "YOUR_TWITTER_CONSUMER_SECRET";
    private static TwitterX instance;
    /// <summary>
    /// Login events report against goalAction, and request events report against currentAction.
    /// </summary>
    private TwitterAction goalAction;
    private TwitterAction currentAction;
    private string currentImage;
    private string currentMessage;

    /// <summary>
    /// These start as empty delegates so they can be raised without a null check. Assigning null to
    /// either would make the raise throw.
    /// </summary>
    public EventHandler OnActionSuccess = (e, x) => { };
    public EventHandler OnActionFail = (e, x) => { };

    protected void Awake()
    {
        instance = this;
        goalAction = TwitterAction.None;
        currentAction = TwitterAction.None;
    }

    #region Event Handlers
    /// <summary>
    /// The subscriptions are paired with OnDisable, so while the component is disabled it sees no
    /// native results.
    /// </summary>
    protected void OnEnable()
    {
        TwitterAndroidManager.loginDidSucceedEvent += TwitterManager_loginDidSucceedEvent;
        TwitterAndroidManager.loginDidFailEvent += TwitterManager_loginDidFailEvent;
        TwitterAndroidManager.twitterInitializedEvent += TwitterManager_twitterInitializedEvent;
        TwitterAndroidManager.requestSucceededEvent += TwitterManager_requestSucceededEvent;
        TwitterAndroidManager.requestFailedEvent += TwitterManager_requestFailedEvent;
    }

    protected void OnDisable()
    {
        TwitterAndroidManager.loginDidSucceedEvent -= TwitterManager_loginDidSucceedEvent;
        TwitterAndroidManager.loginDidFailEvent -= TwitterManager_loginDidFailEvent;
        TwitterAndroidManager.twitterInitializedEvent -= TwitterManager_twitterInitializedEvent;
        TwitterAndroidManager.requestSucceededEvent -= TwitterManager_requestSucceededEvent;
        TwitterAndroidManager.requestFailedEvent -= TwitterManager_requestFailedEvent;
    }

    private void TwitterManager_requestFailedEvent(string message)
    {
        // For example, once PostImage has set currentAction, a failed request shows the
        // tweet-failed alert.
        InvokeFailure(currentAction, message);
    }

    private void TwitterManager_requestSucceededEvent(object sender)
    {
        InvokeSuccess(currentAction);
    }

    /// <summary>
    /// When not logged in, the login dialog opens. Otherwise the success handler runs synchronously
    /// with a fixed message.
    /// </summary>
    private void TwitterManager_twitterInitializedEvent()
    {
        if (!IsLoggedIn())
        {
            Login(); 
        }
        else
        {
            TwitterManager_loginDidSucceedEvent("Already logged in");
        }
    }

    private void TwitterManager_loginDidSucceedEvent(string message)
    {
        Debug.Log("TwitterManager_loginDidSucceedEvent");

        // A PostImage goal posts after 0.5 s, reading currentMessage and currentImage when the
        // delay ends. With goal None, nothing happens.
        if (goalAction == TwitterAction.Login)
        {
            InvokeSuccess(goalAction);
        }
        else if (goalAction == TwitterAction.PostImage)
        {
            this.InvokeAction(0.5f, () => PostImage(currentMessage, currentImage));
        }
    }

    private void TwitterManager_loginDidFailEvent(string message)
    {
        InvokeFailure(goalAction, message);
    }
    #endregion

    #region Invokes
    /// <summary>
    /// Invokes the failure events for the specified goal action.
    /// </summary>
    /// <param name="goalAction">Goal action parameter.</param>
    /// <param name="message">Message that describes the failure state.</param>
    private void InvokeFailure(TwitterAction goalAction, string message)
    {
        // Both fields are cleared before the alert and the event, so a listener can start a new
        // action without it being wiped afterwards.
        Debug.Log(goalAction + " Failed: " + message);
        currentAction = TwitterAction.None;
        this.goalAction = TwitterAction.None;
        if (goalAction == TwitterAction.PostImage)
            Etcetera.ShowAlert("Tweet Failed", "Sorry, your tweet was unsuccessful. Please try again later.");
        OnActionFail(this, EventArgs.Empty);
    }

    /// <summary>
    /// Invokes the success events for the specified goal action.
    /// </summary>
    /// <param name="goalAction">Goal action parameter.</param>
    private void InvokeSuccess(TwitterAction goalAction)
    {
        Debug.Log(goalAction + " Succeeded!");
        currentAction = TwitterAction.None;
        this.goalAction = TwitterAction.None;
      
        if (goalAction == TwitterAction.PostImage)
            Etcetera.ShowAlert("Tweet Successful", "Your photo was successfully tweeted.");
        
        OnActionSuccess(this, EventArgs.Empty);
    }
    #endregion

    #region Initialisation

    /// <summary>
    /// Singleton method for returning an instance of this class.
    /// </summary>
    public static TwitterX Get()
    {
        return instance;
    }

    /// <summary>
    /// Initializes the TwitterX class and prepares it for Twitter actions to be invoked.
    /// </summary>
    public void Init()
    {
        // Until Login or PostImage changes it, any request result is reported against Init.
        currentAction = TwitterAction.Init;
        TwitterAndroid.init(consumerKey, consumerSecret);
    }

    #endregion

    #region Login/Logout

    public void Login()
    {
        currentAction = TwitterAction.Login;
        TwitterAndroid.showLoginDialog();
    }

    public void Logout()
    {
        TwitterAndroid.logout();
    }

    #endregion

    #region Post Image

    public void TryPostImage(string message, string image)
    {
        goalAction = TwitterAction.PostImage;
        currentMessage = message;
        currentImage = image;
        // On iPhone, the initialised handler is called directly right after init.
        Init();
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            TwitterManager_twitterInitializedEvent();
        }
    }

    public  void PostStatusUpdate(string message)
    {
        // Records no action, so its request result is reported against whatever currentAction
        // holds.
        TwitterAndroid.postUpdate(message);
    }

    public  bool IsLoggedIn()
    {
        return TwitterAndroid.isLoggedIn();
    }

    /// <summary>
    /// Posts an image to twitter when called.
    /// </summary>
    private void PostImage(string message, string image)
    {
        Debug.Log("PostImage(" + message + ", " + image + ")");
        currentAction = TwitterAction.PostImage;

        // CanUseTweetSheet returns false, so the basic path is the one taken.
        if (CanUseTweetSheet())
            PostImageTweetSheet(message, image);
        else
            PostImageBasic(message, image);
    }

    private void PostImageTweetSheet(string message, string image)
    {
    }

    private bool CanUseTweetSheet()
    {
    return false;
    }

    private void PostImageBasic(string message, string image)
    {
        Debug.Log("PostImageBasic(" + message + ", " + image + ")");
        // The image name is relative to persistentDataPath. currentAction is PostImage here, so a
        // missing file shows the tweet-failed alert.
        string path = Application.persistentDataPath + "/" + image;
        // As on the other network's path, a missing file is reported as a failed post.
        if (!File.Exists(path))
        {
            InvokeFailure(currentAction, "There is no screenshot available at path: " + path);
            return;
        }

        byte[] values = File.ReadAllBytes(path);
        
        // The outcome arrives through the request events, which report against currentAction
        // PostImage.
        TwitterAndroid.postUpdateWithImage(message, values);
    }

    #endregion

	internal bool DoesRequireConfirmation()
	{
		return true;
    }
}
