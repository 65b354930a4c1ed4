using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The listening teacher of the speaking games: it hears the child through a speech recogniser.
/// It compares what was heard with the correct sentence: each word scores 100 if heard, else 0,
/// and the total is the share of words heard (0 to 100). The final result goes to the last
/// registered callback when every word is heard or when listening is stopped.
/// </summary>
public class LorrorixSmartTeacherCtrl : MonoBehaviour
{
    public CustomSpeechRecognizer mSpeechPlugin;
    public bool mIsServiceOK;
    public bool mIsPermiosionOk;

    public delegate void DelegateResult(int totalScore, Dictionary<string, int> listWordScore);

    DelegateResult mResultCb;
    string mCorrectString = "";
    bool mIsListening;
    int mTemScore;
    Dictionary<string, int> mWordScore = new Dictionary<string, int>();

    public void SetSpeechPlugin(CustomSpeechRecognizer plugin)
    {
        mSpeechPlugin = plugin;
        mIsServiceOK = plugin != null;
        mIsPermiosionOk = plugin != null;
    }

    /// <summary>Only one listener: a new registration replaces the previous one.</summary>
    public void RegisterReceiveResult(DelegateResult cb)
    {
        mResultCb = cb;
    }

    public void SetCorrectString(string text)
    {
        mCorrectString = text ?? "";
    }

    public int GetTemScore()
    {
        return mTemScore;
    }

    public void StarListion()
    {
        mTemScore = 0;
        mIsListening = true;
        if (mSpeechPlugin)
        {
            mSpeechPlugin.StartListening();
        }
    }

    public void StopListion()
    {
        if (mIsListening)
        {
            Finish();
        }
    }

    public void Update()
    {
        if (!mIsListening)
        {
            return;
        }
        Score();
        if (mTemScore >= 100)
        {
            Finish();
        }
    }

    void Finish()
    {
        // Cleared first so a StopListion from inside the callback does nothing.
        mIsListening = false;
        Score();
        if (mSpeechPlugin)
        {
            mSpeechPlugin.StopListening();
            mSpeechPlugin.Clear();
        }
        if (mResultCb != null)
        {
            mResultCb(mTemScore, new Dictionary<string, int>(mWordScore));
        }
    }

    void Score()
    {
        string heard = mSpeechPlugin ? mSpeechPlugin.GetRecognizedText() : "";
        HashSet<string> heardWords = new HashSet<string>(Words(heard));
        List<string> words = Words(mCorrectString);
        mWordScore.Clear();
        int ok = 0;
        foreach (string w in words)
        {
            int s = heardWords.Contains(w) ? 100 : 0;
            mWordScore[w] = s;
            if (s > 0)
            {
                ok++;
            }
        }
        mTemScore = words.Count == 0 ? 0 : (int)Math.Round(100f * ok / words.Count);
    }

    /// <summary>Lower-case words without punctuation, e.g. "Hello, Tom!" gives hello, tom.</summary>
    static List<string> Words(string text)
    {
        List<string> list = new List<string>();
        foreach (string s in (text ?? "").ToLowerInvariant().Split(new[] { ' ', '\t', '\n' }, StringSplitOptions.RemoveEmptyEntries))
        {
            string w = s.Trim('.', ',', '!', '?', ';', ':', '"', '\'', '(', ')');
            if (w.Length > 0)
            {
                list.Add(w);
            }
        }
        return list;
    }
}
