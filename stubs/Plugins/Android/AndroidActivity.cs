// Stand-in for the app's Java side (its activity and its ad banner): device id, native dialogs,
// loading box, web page and banner, printed; the example answers the open dialog with Ok, Cancel
// or Type.
using UnityEngine;

public static class AndroidActivity
{
    // The open dialog: the (object, method, argument) for OK and for Cancel; an input box has
    // only the first, and sends the typed text.
    static string[] dialog;
    static bool input;

    public static string GetDeviceId()
    {
        return System.Guid.NewGuid().ToString();
    }

    public static void MessageBox(string title, string message, bool multiBT, string obj1, string method1, string arg1,
        string obj2, string method2, string arg2)
    {
        Debug.Log("[dialog] " + title + ": " + message.Replace("\n", " / ") + (multiBT ? " [OK/Cancel]" : " [OK]"));
        dialog = new[] { obj1, method1, arg1, obj2, method2, arg2 };
        input = false;
    }

    public static void InputMessageBox(string title, string message, string obj, string method)
    {
        Debug.Log("[dialog] " + title + ": " + message.Replace("\n", " / ") + " [text input] [OK/Cancel]");
        dialog = new[] { obj, method, "", "", "", "" };
        input = true;
    }

    public static void QuitMessage()
    {
        MessageBox("Quit", "Do you want to quit?", true, "GameManager", "Quit", "", "", "", "");
    }

    // The user presses OK.
    public static void Ok()
    {
        Answer(0);
    }

    // The user presses Cancel.
    public static void Cancel()
    {
        Answer(3);
    }

    // The user types TEXT into the input box and presses OK.
    public static void Type(string text)
    {
        if (dialog == null || !input) return;
        dialog[2] = text;
        Answer(0);
    }

    // Closes the dialog and sends the chosen (object, method, argument), as the Java side's
    // message to the engine does.
    static void Answer(int at)
    {
        string[] d = dialog;
        dialog = null;
        if (d == null || string.IsNullOrEmpty(d[at])) return;
        GameObject go = GameObject.Find(d[at]);
        if (go != null) go.SendMessage(d[at + 1], d[at + 2]);
        else Debug.Log("[dialog] no object " + d[at]);
    }

    // No dialog open (a fresh test).
    public static void Reset()
    {
        dialog = null;
    }

    public static void ShowLodingMessage(string message)
    {
        Debug.Log("[loading] " + message);
    }

    public static void HideLodingMessage()
    {
        Debug.Log("[loading] hidden");
    }

    public static void ShowWeb(string url)
    {
        Debug.Log("[web] " + url);
    }

    public static void CreateAdMob(string id)
    {
        Debug.Log("[banner] created");
    }

    public static void Visible(bool visible)
    {
        Debug.Log(visible ? "[banner] shown" : "[banner] hidden");
    }
}
