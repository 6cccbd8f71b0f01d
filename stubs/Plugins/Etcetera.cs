// Stand-in for the native phone plug-in that shows alerts, toasts, the mail composer and the
// progress dialog, and saves images to the gallery. Each dialog is printed; the host taps an
// alert's button or dismisses it.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

public static class EtceteraAndroid
{
    /// <summary>
    /// The button labels of the alert on screen, or null.
    /// </summary>
    internal static string[] openAlertButtons;

    public static void showAlert(string title, string message, string positiveButton)
    {
        OpenAlert(title, message, positiveButton);
    }

    public static void showAlert(string title, string message, string positiveButton, string negativeButton)
    {
        OpenAlert(title, message, positiveButton, negativeButton);
    }

    public static void showToast(string text, bool useShortDuration)
    {
        Engine.Print("etcetera", "toast: " + text);
    }

    public static void showEmailComposer(string toAddress, string subject, string text, bool isHTML)
    {
        Engine.Print("etcetera", "mail composer to \"" + toAddress + "\", subject \"" + subject + "\": " + text.Replace("\n", "\\n"));
    }

    public static void showEmailComposer(string toAddress, string subject, string text, bool isHTML, string attachmentFilePath)
    {
        showEmailComposer(toAddress, subject, text, isHTML);
        Engine.Print("etcetera", "mail attachment " + attachmentFilePath);
    }

    public static void showProgressDialog(string title, string message)
    {
        Engine.Print("etcetera", "progress dialog \"" + title + "\": " + message);
    }

    public static void hideProgressDialog()
    {
        Engine.Print("etcetera", "progress dialog hidden");
    }

    /// <summary>
    /// Copies the image into the Gallery folder of the data folder under the title; false when it
    /// can't.
    /// </summary>
    public static bool saveImageToGallery(string pathToPhoto, string title)
    {
        if (!File.Exists(pathToPhoto))
        {
            return false;
        }

        string gallery = Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "Gallery")).FullName;
        string path = Path.Combine(gallery, title + Path.GetExtension(pathToPhoto));
        File.Copy(pathToPhoto, path, true);
        Engine.Print("etcetera", "saved to the gallery: " + path);
        return true;
    }

    private static void OpenAlert(string title, string message, params string[] buttons)
    {
        openAlertButtons = buttons;
        Engine.Print("etcetera", "alert \"" + title + "\": " + message + " " + string.Join(" ", buttons.Select(button => "[" + button + "]")));
    }
}

public static class EtceteraAndroidManager
{
    public static event Action<string> alertButtonClickedEvent;
    public static event Action alertCancelledEvent;

    /// <summary>
    /// For the host: the user taps a button of the open alert. False when no open alert has it.
    /// </summary>
    public static bool ClickAlertButton(string label)
    {
        if (EtceteraAndroid.openAlertButtons == null || !EtceteraAndroid.openAlertButtons.Contains(label))
        {
            return false;
        }

        EtceteraAndroid.openAlertButtons = null;
        Engine.Guard(() => alertButtonClickedEvent?.Invoke(label));

        return true;
    }

    /// <summary>
    /// For the host: the user dismisses the open alert. False when none is open.
    /// </summary>
    public static bool CancelAlert()
    {
        if (EtceteraAndroid.openAlertButtons == null)
        {
            return false;
        }

        EtceteraAndroid.openAlertButtons = null;
        Engine.Guard(() => alertCancelledEvent?.Invoke());

        return true;
    }
}
