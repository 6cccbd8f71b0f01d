/*
 * Runs a Facebook login or image post as a small state machine on one instance reachable through
 * Get. goalAction holds what the caller asked for and currentAction holds the step in progress.
 * The Try methods set the goal and initialise the session if it is invalid. They then either start
 * a native login or, when an access token already exists, call the login-success handler directly.
 * FacebookManager events move the flow from login to posting and end in InvokeSuccess or
 * InvokeFailed. Those show an alert for posts and reset the goal to None.
 */
using System;
using System.IO;
using UnityEngine;

public class FacebookX : MonoBehaviour
{
    public bool EnableDebugLogging;

    private enum FacebookAction
    {
        None,
        Init,
        Login,
        UpgradePermissionsIos,
        PostImage
    }

    /// <summary>
    /// Set in Awake, so the last instance to wake is the one Get returns, and Get returns null
    /// before any has woken.
    /// </summary>
    private static FacebookX instance;
    private string currentMessage;
    private string currentImage;
    private string currentLink;
    private string appId = "YOUR_FACEBOOK_APP_ID";

    /// <summary>
    /// Handlers read both fields to choose the next move. Only the end handlers reset goalAction,
    /// and currentAction keeps its last step.
    /// </summary>
    private FacebookAction goalAction;
    private FacebookAction currentAction;

    #region Unity Lifecycle
    private void Awake()
    {
        instance = this;

        FacebookManager.loginSucceededEvent += FacebookManager_loginSucceededEvent;
        FacebookManager.loginFailedEvent += FacebookManager_loginFailedEvent;
        FacebookManager.facebookReauthorizationWithPublishPermissionsSucceededEvent += FacebookManager_facebookReauthorizationWithPublishPermissionsSucceededEvent;
        FacebookManager.facebookReauthorizationWithPublishPermissionsFailedEvent += FacebookManager_facebookReauthorizationWithPublishPermissionsFailedEvent;
        FacebookManager.facebookComposerCompletedEvent += FacebookManager_facebookComposerCompletedEvent;

        goalAction = FacebookAction.None;
        currentAction = FacebookAction.None;
    }
    #endregion Unity Lifecycle

    #region Events
    #region FacebookManager Event Handlers
    private void FacebookManager_facebookComposerCompletedEvent(bool success)
    {
        Debug.Log("FacebookManager_facebookComposerCompletedEvent");

        // The composer result is reported against the stored goal, so a post goal shows the post
        // alert.
        if (!success)
        {
            InvokeFailed(goalAction, "Facebook Composer Failed!");
        }
        else
        {
            InvokeSuccess(goalAction);
        }
    }

    private void FacebookManager_loginSucceededEvent()
    {
        Debug.Log("FacebookManager_loginSucceededEvent");

        // On iPhone, a login success while not already in the upgrade step only records that step
        // and returns. No success report or post starts from this call.
        if (Application.platform == RuntimePlatform.IPhonePlayer && currentAction != FacebookAction.UpgradePermissionsIos)
        {
            UpgradePermissionsIos();
        }
        else if (currentAction == FacebookAction.Login)
        {
            if (goalAction == FacebookAction.Login)
            {
                InvokeSuccess(goalAction);
            }
            else if (goalAction == FacebookAction.PostImage)
            {
                PostImage(currentMessage, currentImage, currentLink);
            }
        }
    }

    private void FacebookManager_loginFailedEvent(string message)
    {
        Debug.Log("FacebookManager_loginFailedEvent");
        InvokeFailed(goalAction, message);
    }

    private void FacebookManager_facebookReauthorizationWithPublishPermissionsSucceededEvent()
    {
        Debug.Log("FacebookManager_facebookReauthorizationWithPublishPermissionsSucceededEvent");

        // Completes a Login or UpgradePermissionsIos goal, or resumes a pending post. With goal
        // None, nothing happens.
        if (goalAction == FacebookAction.Login || goalAction == FacebookAction.UpgradePermissionsIos)
        {
            InvokeSuccess(goalAction);
        }
        else if (goalAction == FacebookAction.PostImage)
        {
            PostImage(currentMessage, currentImage, currentLink);
        }
    }

    private void FacebookManager_facebookReauthorizationWithPublishPermissionsFailedEvent(string message)
    {
        InvokeFailed(goalAction, message);
    }
    #endregion FacebookManager Event Handlers

    /// <summary>
    /// Any non-null error string, even an empty one, counts as failure.
    /// </summary>
    private void PostImageCompleteHandler(string error, object result)
    {
        Debug.Log("PostImageCompleteHandler");

        if (error != null)
        {
            InvokeFailed(goalAction, error);
        }
        else
        {
            InvokeSuccess(goalAction);
        }
    }
    #endregion Events

    /// <summary>
    /// Invokes the success events for the specified goal action.
    /// </summary>
    /// <param name="goalAction">Action that was sent.</param>
    private void InvokeSuccess(FacebookAction goalAction)
    {
        // The photo-post wording is shown only for a post, not for a plain login.
        if (goalAction == FacebookAction.PostImage)
            Etcetera.ShowAlert("Post Successful", "Your photo was successfully posted to Facebook.");
        // The parameter shadows the field, so this.goalAction is needed to clear the stored goal
        // after logging the value passed in.
        Debug.Log(goalAction + " Succeeded!");
        this.goalAction = FacebookAction.None;
    }

    /// <summary>
    /// Invokes the fail event for the specified goal action.
    /// </summary>
    /// <param name="goalAction">Action that was sent.</param>
    /// <param name="message">Message that describes the fail state.</param>
    private void InvokeFailed(FacebookAction goalAction, string message)
    {
        if (goalAction == FacebookAction.PostImage)
            Etcetera.ShowAlert("Post Failed", "Sorry, your Facebook post failed. Please try again later.");
        Debug.Log(goalAction + " Failed: " + message);
        this.goalAction = FacebookAction.None;
    }

    public static FacebookX Get()
    {
        return instance;
    }

    /// <summary>
    /// Initialises FacebookX.
    /// </summary>
    public void Init()
    {
        // The debug flag is copied to the plugin on every Init, so changes in the inspector take
        // effect at the next login or post.
        Facebook.instance.debugRequests = EnableDebugLogging;
        FacebookAndroid.init(appId);
    }

    public bool IsSessionValid()
    {
        return FacebookAndroid.isSessionValid();
    }

    public string GetAccessToken()
    {
        return FacebookAndroid.getAccessToken();
    }

    /// <summary>
    /// Tries logging in.
    /// </summary>
    public void TryLogin()
    {
        // The goal is set before Init and the token check, so any handler reached from here
        // already sees it.
        goalAction = FacebookAction.Login;

        if (!IsSessionValid())
        {
            Init();
        }

        // A null or empty token starts the native login, and its success event continues the flow.
        // With a token, the dialog is skipped and the success handler runs synchronously.
        // currentAction is set to Login first so that the handler takes its Login branch.
        if (string.IsNullOrEmpty(GetAccessToken()))
            Login();
        else
        {
            currentAction = FacebookAction.Login;
            
            // Hitting this means that the app had previously thought you were logged in
            FacebookManager_loginSucceededEvent();
        }
    }

    /// <summary>
    /// Logs the user into Facebook.
    /// </summary>
    private void Login()
    {
        currentAction = FacebookAction.Login;
        FacebookAndroid.login();
    }

    private void UpgradePermissionsIos()
    {
        currentAction = FacebookAction.UpgradePermissionsIos;
    }

    /// <summary>
    /// Logs the user out of Facebook.
    /// </summary>
    public void Logout()
    {
        FacebookAndroid.logout();
    }

    /// <summary>
    /// These parameters shadow the fields of the same name. When called from the handlers, the
    /// values passed are those fields.
    /// </summary>
    private void PostImage(string currentMessage, string currentImage, string currentLink)
    {
        currentAction = FacebookAction.PostImage;

        // Without the composer, a given link is appended after a space, so message "Look" with
        // link L becomes "Look L". A null link leaves the message unchanged.
        if (IsComposerAvailable())
            PostImageComposer(currentMessage, currentImage, currentLink);
        else
        {
            string message = currentMessage;
            if (currentLink != null)
                message = message + " " + currentLink;
            PostImageBasic(message, currentImage);
        }
    }

    /// <summary>
    /// Post image to Facebook.
    /// </summary>
    /// <param name="message">Message to go with the post.</param>
    /// <param name="image">File name of the image to post. Image must be in the root Application.persistentDataPath folder.</param>
    public void TryPostImage(string message, string image, string link)
    {
        // The post happens later, from an event handler after login, so its inputs are kept in
        // fields.
        goalAction = FacebookAction.PostImage;
        currentMessage = message;
        currentImage = image;
        currentLink = link;

        if (!IsSessionValid())
        {
            Init();
        }

        if (string.IsNullOrEmpty(GetAccessToken()))
            Login();
        else
        {
            currentAction = FacebookAction.Login;
            
            // Hitting this means that the app had previously thought you were logged in
            FacebookManager_loginSucceededEvent();
        }
    }

    private static bool IsComposerAvailable()
    {
        bool isComposerAvailableOnDevice = FacebookBinding.isFacebookComposerSupported();
        bool userHasFacebookInstalled = FacebookBinding.canUserUseFacebookComposer();
        return userHasFacebookInstalled && isComposerAvailableOnDevice;
    }

    private void PostImageBasic(string message, string image)
    {
        // The image name is relative to persistentDataPath. A missing file is logged and reported
        // as a failed post.
        string path = Application.persistentDataPath + "/" + image;

        if (!File.Exists(path))
        {
            Debug.LogError("There is no screenshot avaialable at path: " + path);
            InvokeFailed(goalAction, "No screenshot");
            return;
        }

        // post the screenshot!
        byte[] values = File.ReadAllBytes(path);
        // The whole file is read into memory and sent. PostImageCompleteHandler reports the result
        // against goalAction.
        Facebook.instance.postImage(values, message, PostImageCompleteHandler);
    }

    private static void PostImageComposer(string message, string image, string link)
    {
        string path = Application.persistentDataPath + "/" + image;
        if (!File.Exists(path))
        {
            Debug.LogError("There is no screenshot avaialable at path: " + path);
            return;
        }
    }

    /// <summary>
    /// Goes straight to the native dialog, with no goal or current action recorded.
    /// </summary>
    public void PostMessageWithOptions(string link, string linkName, string linkToImage, string caption)
    {
        FacebookAndroid.showPostMessageDialogWithOptions(link, linkName, linkToImage, caption);
    }

	public bool DoesRequireConfirmation()
	{
		return true;
	}
}
