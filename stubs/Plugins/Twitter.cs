// Stand-in for the native Twitter plug-in, a sign-in and posting service that is not rebuilt:
// sign-in succeeds, and a post is printed with its message and answered through the events. An
// empty image is refused with an error.
using System;
using UnityEngine;

public static class TwitterAndroid
{
    private static bool loggedIn;

    public static void init(string consumerKey, string consumerSecret)
    {
        Engine.Print("twitter", "initialised");
        TwitterAndroidManager.Initialized();
    }

    /// <summary>
    /// No dialog appears here: the user counts as signed in at once, and loginDidSucceedEvent fires
    /// inside this call. The real plug-in opens the service's sign-in page and answers later
    /// through the events.
    /// </summary>
    public static void showLoginDialog()
    {
        loggedIn = true;
        Engine.Print("twitter", "signed in");
        TwitterAndroidManager.LoginSucceeded("signed in");
    }

    public static void logout()
    {
        loggedIn = false;
        Engine.Print("twitter", "signed out");
    }

    public static bool isLoggedIn()
    {
        return loggedIn;
    }

    public static void postUpdate(string update)
    {
        Engine.Print("twitter", "tweet \"" + update + "\"");
        TwitterAndroidManager.RequestSucceeded(update);
    }

    public static void postUpdateWithImage(string update, byte[] image)
    {
        if (image.Length == 0)
        {
            Engine.Print("twitter", "tweet refused: the image is empty");
            TwitterAndroidManager.RequestFailed("the image is empty");
            return;
        }

        Engine.Print("twitter", "tweet \"" + update + "\" with an image of " + image.Length + " bytes");
        TwitterAndroidManager.RequestSucceeded(update);
    }
}

public static class TwitterAndroidManager
{
    public static event Action twitterInitializedEvent;
    public static event Action<string> loginDidSucceedEvent;
    public static event Action<string> loginDidFailEvent;
    public static event Action<object> requestSucceededEvent;
    public static event Action<string> requestFailedEvent;

    internal static void Initialized()
    {
        Engine.Guard(() => twitterInitializedEvent?.Invoke());
    }

    internal static void LoginSucceeded(string message)
    {
        Engine.Guard(() => loginDidSucceedEvent?.Invoke(message));
    }

    internal static void RequestSucceeded(object result)
    {
        Engine.Guard(() => requestSucceededEvent?.Invoke(result));
    }

    internal static void RequestFailed(string error)
    {
        Engine.Guard(() => requestFailedEvent?.Invoke(error));
    }
}
