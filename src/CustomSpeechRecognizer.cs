using UnityEngine;

/// <summary>
/// The Game scene's speech recogniser (a device stand-in), handed to the games that listen to the child.
/// </summary>
public class CustomSpeechRecognizer : MonoBehaviour
{
}
