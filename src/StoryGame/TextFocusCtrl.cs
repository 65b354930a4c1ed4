/*
 * Highlights the words of a sentence one by one in step with narration. Init splits the sentence
 * on spaces and gives each word a start time. StartPlayAutoFocus starts a per-frame timer, and
 * Update colours each word when its time is reached, restoring plain text 1.3 s after the last.
 * ClearFocus stops the run at once. SetFocus instead colours any set of words from a flag list of
 * matching length. Init must run before Start and before any highlighting, since those read
 * mSentence and the word list.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine.UI;
using System;
using UnityEngine;
using Newtonsoft.Json;

namespace StoryGame
{
    /// <summary>
    /// Shape that the timing string is deserialized into when it is not "Empty".
    /// </summary>
    public class TextFocusData
    {
        public List<float> FocusTimeConfig { get; set; }
    }

    public class TextFocusAttribute
    {
        public string mWord;
        public float mPlayTime;
    }
    public class TextFocusCtrl : MonoBehaviour
    {
        public TextMeshProUGUI mTextObj;

        string mSentence;
        List<string> mListWords = new List<string>();
        List<TextFocusAttribute> mListAttribute = new List<TextFocusAttribute>();
        TextFocusData mFocusData;

        /// <summary>
        /// Set by StartPlayAutoFocus and cleared by ClearFocus or by Update after the last word.
        /// </summary>
        bool mIsStarted = false;
        float mTimer = 0;
        /// <summary>
        /// Index of the next word to highlight. Update advances it by at most one per frame.
        /// </summary>
        int mAutoFocusIndex = 0;


        /// <summary>
        /// Rewrites the text with the sentence stored by Init, which needs Init to have run first.
        /// </summary>
        public void Start()
        {
            mTextObj.text = mSentence;
        }

        /// <summary>
        /// Clear Focus
        /// </summary>
        public void ClearFocus()
        {
            mTextObj.text = mSentence;
            mIsStarted = false;
            mTimer = 0;
            mAutoFocusIndex = 0;
        }

        /// <summary>
        /// Init with a sentence and a list of time related
        /// </summary>
        /// <param name="text"></param>
        /// <param name="time"></param>
        public void Init(string text, string timelineData, float audioLengh)
        {
            mSentence = text;
            
            // The lists are emptied first, so each Init call holds only the new sentence.
            mListWords.Clear();
            mListAttribute.Clear();
            // Splitting an empty sentence still yields one empty word, so the list is never empty.
            foreach(string s in mSentence.Split(' '))
            {
                mListWords.Add(s);
            }

            // See the configues data, if it difference "Empty" then try to parse it to be an object
            bool isParseable = true;
            // The literal "Empty" means there is no timing data; each word then gets a fixed 1
            // second, word i starting at i seconds.
            if (timelineData.Equals("Empty"))
            {
                isParseable = false;
            }

            if (isParseable)
            {
                // Any string other than "Empty" is handed to Json.NET, which throws on malformed
                // JSON before any word timing is built.
                mFocusData = JsonConvert.DeserializeObject<TextFocusData>(timelineData);
            }
            

            // Parse Data into diction
            int wordCount = mListWords.Count;
            
            for (int i = 0; i < wordCount; i++)
            {
                TextFocusAttribute a = new TextFocusAttribute();
                a.mWord = mListWords[i];
                if (isParseable)
                {  
                    // Word i starts at i/wordCount of 80% of the clip, e.g. 10 words over 5 s puts word 2
                    // at 0.8 s.
                    a.mPlayTime = ((float)i / wordCount) * audioLengh*0.8f;
                }
                else
                {//Parser failed
                    a.mPlayTime = i * 1f;
                }
                mListAttribute.Add(a);
            }
            mTextObj.text=mSentence;
        }
        
        /// <summary>
        /// Needs exactly one flag per word; otherwise it only logs and leaves the text as it is.
        /// The rebuilt text ends with a trailing space.
        /// </summary>
        public void SetFocus(List<bool> listFocus)
        {
            if(listFocus.Count == mListAttribute.Count)
            {
                
                string newText = "";
                int wordCount = mListAttribute.Count;
                for (int i = 0; i < wordCount; i++)
                {
                    if (!listFocus[i])
                    {
                        newText += mListAttribute[i].mWord + " ";
                    }
                    else
                    {
                        newText += "<color=#13c6f8>" + mListAttribute[i].mWord + "</color> ";
                    }
                }
                mTextObj.text = newText;
            }
            else
            {
                Debug.Log("WARNING!!!!  the data is not match");
            }
        }

        /// <summary>
        /// Colours only the word at index. An index outside the word range leaves every word plain.
        /// </summary>
        public void SetFocusOnce(string text, int index, Color color)
        {
            int i = mSentence.IndexOf(text);

            string newText = "";
            int wordCount = mListAttribute.Count;
            for (int i1 = 0; i1 < wordCount; i1++)
            {
                if (i1 == index)
                {
                    newText += "<color=#13c6f8>" + mListAttribute[i1].mWord + "</color> ";
                }
                else
                {
                    newText += mListAttribute[i1].mWord + " ";
                }
            }
            mTextObj.text = newText;
        }

        #region auto_focus
        public void StartPlayAutoFocus()
        {
            mIsStarted = true;
        }

        /// <summary>
        /// Only one word can advance per frame, so words whose times fall within the same frame
        /// catch up over the following frames. After the last word, the run stops and the highlight
        /// clears 1.3 s later.
        /// </summary>
        public void Update()
        {
            if (mIsStarted)
            {
                mTimer += Time.deltaTime;
                if (mAutoFocusIndex >= mListAttribute.Count)
                {
                    mIsStarted = false;
                    mTimer = 0;
                    mAutoFocusIndex = 0;
                    Invoke("ClearFocus", 1.3f);

                }
                else
                {
                    TextFocusAttribute a = mListAttribute[mAutoFocusIndex];
                    if (a.mPlayTime <= mTimer)
                    {
                        SetFocusOnce(a.mWord, mAutoFocusIndex, Color.green);
                        mAutoFocusIndex++;
                    }
                }
            }
        }
        #endregion
    }

}
