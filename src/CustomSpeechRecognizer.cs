using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Game scene's speech recogniser (a device stand-in), handed to the games that listen to the child.
/// What it "hears" is a phrase the user types: into mInput when one is given, else into the
/// static TypedPhrase.
/// </summary>
public class CustomSpeechRecognizer : MonoBehaviour
{
    public static string TypedPhrase = "";
    public InputField mInput;
    public bool mIsListening;

    public void StartListening()
    {
        mIsListening = true;
    }

    public void StopListening()
    {
        mIsListening = false;
    }

    /// <summary>The phrase heard so far: the input field's text, else TypedPhrase.</summary>
    public string GetRecognizedText()
    {
        if (mInput && !string.IsNullOrEmpty(mInput.text))
        {
            return mInput.text;
        }
        return TypedPhrase ?? "";
    }

    /// <summary>Clears the phrase so a new turn starts empty.</summary>
    public void Clear()
    {
        if (mInput)
        {
            mInput.text = "";
        }
        TypedPhrase = "";
    }
}
