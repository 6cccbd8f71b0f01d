// Stand-in for the native Facebook plug-in, a sign-in and posting service that is not rebuilt:
// sign-in succeeds, and a post is printed with its message and answered through its completion
// handler. An empty image is refused with an error. This phone has no Facebook composer.
using System;
using UnityEngine;

public static class FacebookAndroid
{
    private static bool isSignedIn;

    public static void init(string appId)
    {
        Engine.Print("facebook", "initialised");
    }

    public static bool isSessionValid()
    {
        return isSignedIn;
    }

    public static string getAccessToken()
    {
        return isSignedIn ? "session" : string.Empty;
    }

    /// <summary>
    /// Sign-in succeeds at once here: the flag is set and loginSucceededEvent fires inside this
    /// call, with no dialog and no failure path. The real plug-in shows the service's sign-in
    /// screen and reports the outcome later.
    /// </summary>
    public static void login()
    {
        isSignedIn = true;
        Engine.Print("facebook", "signed in");
        FacebookManager.LoginSucceeded();
    }

    public static void logout()
    {
        isSignedIn = false;
        Engine.Print("facebook", "signed out");
    }

    public static void showPostMessageDialogWithOptions(string link, string linkName, string linkToImage, string caption)
    {
        Engine.Print("facebook", "post dialog for " + link + " (" + linkName + ", " + linkToImage + "): " + caption);
    }
}

public static class FacebookManager
{
    public static event Action loginSucceededEvent;
    public static event Action<string> loginFailedEvent;
    public static event Action facebookReauthorizationWithPublishPermissionsSucceededEvent;
    public static event Action<string> facebookReauthorizationWithPublishPermissionsFailedEvent;
    public static event Action<bool> facebookComposerCompletedEvent;

    internal static void LoginSucceeded()
    {
        Engine.Guard(() => loginSucceededEvent?.Invoke());
    }
}

public static class FacebookBinding
{
    public static bool isFacebookComposerSupported()
    {
        return false;
    }

    public static bool canUserUseFacebookComposer()
    {
        return false;
    }
}

public class Facebook
{
    public static readonly Facebook instance = new Facebook();

    public bool debugRequests;

    public void postImage(byte[] image, string message, Action<string, object> completionHandler)
    {
        if (image.Length == 0)
        {
            Engine.Print("facebook", "post refused: the image is empty");
            Engine.Guard(() => completionHandler("the image is empty", null));
            return;
        }

        Engine.Print("facebook", "post \"" + message + "\" with an image of " + image.Length + " bytes");
        Engine.Guard(() => completionHandler(null, message));
    }
}
