/*
 * Wraps native alert, toast, gallery, mail and progress-dialog calls behind one static API. On
 * platforms other than Android and iPhone that API only logs, returns or runs a default callback.
 * Each alert shown with callbacks pushes an EtceteraAlertHandler onto a list used as a stack. The
 * two native alert events pop the newest entry and pick a callback by comparing the clicked
 * button's text with the stored labels. Message formats come from the Etcetera section that
 * ConfigController loads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Etcetera
{
    /// <summary>
    /// Set once at type initialisation: true only on Android or iPhone.
    /// </summary>
    private static readonly bool isEnabled;
    /// <summary>
    /// Stack of pending alert callbacks, with the newest last. An alert shown without any callback
    /// pushes nothing.
    /// </summary>
    private static readonly List<EtceteraAlertHandler> alertHandlers = new List<EtceteraAlertHandler>();

    static Etcetera()
    {
        isEnabled = Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;

        // Attached in the static constructor, so the handlers exist before the first ShowAlert
        // pushes an entry.
        EtceteraAndroidManager.alertButtonClickedEvent += Etcetera_AlertButtonClicked;
        EtceteraAndroidManager.alertCancelledEvent += Etcetera_AlertCancelled;
    }

    /// <summary>
    /// Formats the configured UniqueImageFilenameFormat with {0} as the application title plus a
    /// space (or empty when no title is set) and {1} as the current local time. A missing format
    /// makes String.Format throw ArgumentNullException.
    /// </summary>
    public static string UniqueImageFilename
    {
        get
        {
            string applicationTitle = ConfigController.AppSettings["ApplicationTitle"];
            string prefix = !string.IsNullOrEmpty(applicationTitle) ? applicationTitle + " " : string.Empty;
            return String.Format(ConfigController.Etcetera["UniqueImageFilenameFormat"], prefix, DateTime.Now);
        }
    }

    private static void Etcetera_AlertButtonClicked(string buttonText)
    {
        if (alertHandlers.Count == 0) return;

        EtceteraAlertHandler handler = alertHandlers.Last();

        // Every click closes the newest alert, so its entry is popped before a handler runs; a
        // handler that opens the next alert keeps that alert's entry.
        alertHandlers.RemoveAt(alertHandlers.Count - 1);

        // The clicked text is matched against the labels stored when the alert was shown, and
        // positive is checked first. If both labels are "OK", only the positive handler runs. Text
        // that matches neither label runs nothing.
        if (handler.PositiveHandler != null && buttonText == handler.PositiveTrigger)
        {
            handler.PositiveHandler();
        }
        else if (handler.NegativeHandler != null && buttonText == handler.NegativeTrigger)
        {
            handler.NegativeHandler();
        }
    }

    private static void Etcetera_AlertCancelled()
    {
        if (alertHandlers.Count == 0) return;

        EtceteraAlertHandler handler = alertHandlers.Last();

        // A cancel closes the newest alert too, with or without a CancelHandler.
        alertHandlers.RemoveAt(alertHandlers.Count - 1);

        if (handler.CancelHandler != null)
        {
            handler.CancelHandler();
        }
    }

    /// <summary>
    /// Off-device the alert is only logged through DisabledAlertFormat ({0} title, {1} message).
    /// The positive handler then runs at once, as if OK were pressed, and the cancel handler never
    /// runs.
    /// </summary>
    public static void ShowAlert(string title, string message, Action handler = null, Action cancelHandler = null, string buttonLabel = "OK")
    {
        if (!isEnabled)
        {
            Debug.Log(String.Format(ConfigController.Etcetera["DisabledAlertFormat"], title, message));

            if (handler != null) handler();

            return;
        }

        // The entry is pushed before the native call, so it is already on the stack whenever the
        // click event fires.
        if (handler != null || cancelHandler != null)
        {
            EtceteraAlertHandler alertHandler = new EtceteraAlertHandler();

            if (handler != null)
            {
                alertHandler.PositiveHandler = handler;
                alertHandler.PositiveTrigger = buttonLabel;
            }

            if (cancelHandler != null)
            {
                alertHandler.CancelHandler = cancelHandler;
            }

            alertHandlers.Add(alertHandler);
        }

        // Null texts become empty strings before they reach the native dialog.
        title = title ?? string.Empty;
        message = message ?? string.Empty;
        buttonLabel = buttonLabel ?? string.Empty;

        EtceteraAndroid.showAlert(title, message, buttonLabel);
    }

    public static void ShowAlert(string title, string message, Action positiveHandler, Action negativeHandler, Action cancelHandler = null, string positiveButtonLabel = "OK", string negativeButtonLabel = "Cancel", bool shouldDefaultToPositiveHandler = false)
    {
        if (!isEnabled)
        {
            Debug.Log(String.Format(ConfigController.Etcetera["DisabledAlertFormat"], title, message));

            // Off-device the positive handler runs only when shouldDefaultToPositiveHandler is
            // set. Otherwise the negative handler runs, if one was given.
            if (positiveHandler != null && shouldDefaultToPositiveHandler)
                positiveHandler();
            else if (negativeHandler != null)
                negativeHandler();

            return;
        }

        if (positiveHandler != null || negativeHandler != null || cancelHandler != null)
        {
            EtceteraAlertHandler alertHandler = new EtceteraAlertHandler();

            if (positiveHandler != null)
            {
                alertHandler.PositiveHandler = positiveHandler;
                alertHandler.PositiveTrigger = positiveButtonLabel;
            }

            if (negativeHandler != null)
            {
                alertHandler.NegativeHandler = negativeHandler;
                alertHandler.NegativeTrigger = negativeButtonLabel;
            }

            if (cancelHandler != null)
            {
                alertHandler.CancelHandler = cancelHandler;
            }

            alertHandlers.Add(alertHandler);
        }

        // Both labels are passed even when their handler is null. That button then matches no
        // stored trigger, and clicking it runs nothing.
        EtceteraAndroid.showAlert(title, message, positiveButtonLabel, negativeButtonLabel);
    }

    public static bool SaveImageToGallery(string path, string title = null)
    {
        // Off-device nothing is saved, yet true is returned.
        if (!isEnabled) return true;

        // Only null selects the generated name; an empty title is passed on unchanged.
        if (title == null)
        {
            title = UniqueImageFilename;
        }

        return EtceteraAndroid.saveImageToGallery(path, title);
    }

    public static void ShowToast(string message, bool shouldUseShortDuration = true)
    {
        if (!isEnabled) return;

        EtceteraAndroid.showToast(message, shouldUseShortDuration);
    }

    public static void ShowToastOrAlert(string title, string message, string alertMessage = null, bool shouldUseShortDuration = true)
    {
        ShowToast(message, shouldUseShortDuration);
    }

    public static bool IsEmailAvailable()
    {
        return true;
    }

    public static void ShowMailComposer(string toAddress, string subject, string body, bool isHtml)
    {
        if (!isEnabled) return;

        EtceteraAndroid.showEmailComposer(toAddress, subject, body, isHtml);
    }

    public static void ShowMailComposer(string toAddress, string subject, string body, bool isHtml, string attachmentFilePath, string attachmentMimeType = "image/png", string attachmentFilename = null)
    {
        if (!isEnabled) return;

        EtceteraAndroid.showEmailComposer(toAddress, subject, body, isHtml, attachmentFilePath);
    }

    public static void ShowActivityIndicator(string title = "", string message = "")
    {
        EtceteraAndroid.showProgressDialog(title, message);
    }

    public static void HideActivityIndicator()
    {
        EtceteraAndroid.hideProgressDialog();
    }
}
