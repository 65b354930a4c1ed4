/*
 * Builds simple dialogs at run time from plain UI objects and keeps every open one in a shared
 * static list. PopUpDialog makes an Image root under the given parent with Title and Message texts
 * and, by type, one or two buttons. Each button's click handler removes its dialog from the list,
 * destroys it and then runs its answer. HideAll destroys whatever is still listed and empties the
 * list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The app's dialog: a title, a message and one button (OkDialog, labelled okText) or two
/// (YesNoDialog, labelled button1Text and button2Text). A button closes the dialog, then calls its
/// answer: answer1 for the first button, answer2 for the second.
/// </summary>
public static class PopupManager
{
    public enum DialogType
    {
        OkDialog,
        YesNoDialog
    }

    public delegate void dialogAnswer();

    private static readonly List<GameObject> dialogs = new List<GameObject>();

    public static void PopUpDialog(string title, string message, string okText, string button1Text,
        string button2Text, DialogType type, Transform parent, dialogAnswer answer1, dialogAnswer answer2 = null,
        object arg10 = null)
    {
        GameObject dialog = NewChild("PopupDialog", parent, typeof(Image));
        NewChild("Title", dialog.transform, typeof(Text)).GetComponent<Text>().text = title;
        NewChild("Message", dialog.transform, typeof(Text)).GetComponent<Text>().text = message;
        // Only OkDialog gets the single okText button; any other type gets two buttons.
        if (type == DialogType.OkDialog)
        {
            AddButton(dialog, "Button1", okText, answer1);
        }
        else
        {
            AddButton(dialog, "Button1", button1Text, answer1);
            AddButton(dialog, "Button2", button2Text, answer2);
        }
        dialogs.Add(dialog);
    }

    public static void HideAll()
    {
        foreach (GameObject dialog in dialogs)
        {
            // Destroyed Unity objects compare equal to null, so a dialog already destroyed
            // elsewhere is skipped.
            if (dialog != null)
            {
                Object.Destroy(dialog);
            }
        }
        dialogs.Clear();
    }

    private static void AddButton(GameObject dialog, string name, string text, dialogAnswer answer)
    {
        GameObject button = NewChild(name, dialog.transform, typeof(Image), typeof(Button));
        NewChild("Text", button.transform, typeof(Text)).GetComponent<Text>().text = text;
        button.GetComponent<Button>().onClick.AddListener(() =>
        {
            dialogs.Remove(dialog);
            Object.Destroy(dialog);
            // Destroy is deferred to the end of the frame, so the dialog still exists while the
            // answer runs; a null answer only closes the dialog.
            answer?.Invoke();
        });
    }

    private static GameObject NewChild(string name, Transform parent, params System.Type[] components)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        foreach (System.Type type in components)
        {
            go.AddComponent(type);
        }
        return go;
    }
}
