using UnityEngine;

namespace StoryGame
{
    /// <summary>
    /// The record button of a reading page: its "Recording" child is shown while the child speaks.
    /// </summary>
    public class RecordButtonCtrl : MonoBehaviour
    {
        public bool mIsRecording;

        public void PlayRecording()
        {
            mIsRecording = true;
            Show(true);
        }

        public void StopRecording()
        {
            mIsRecording = false;
            Show(false);
        }

        void Show(bool on)
        {
            Transform t = transform.Find("Recording");
            if (t)
            {
                t.gameObject.SetActive(on);
            }
        }
    }
}
