using UnityEngine;

/// <summary>
/// The listening teacher of the speaking games: it hears the child through a speech recogniser.
/// </summary>
public class LorrorixSmartTeacherCtrl : MonoBehaviour
{
    public CustomSpeechRecognizer mSpeechPlugin;

    public void SetSpeechPlugin(CustomSpeechRecognizer plugin)
    {
        mSpeechPlugin = plugin;
    }
}
