/*
 * Serializable settings objects for mini-game animation steps, filled in from the Unity inspector.
 * One class is pure tween data. The others act when called: playing a particle effect, handing out
 * animator trigger names in turn, running a callback after a delay, and switching event triggers
 * on tagged objects. They share no state. The delay and interaction helpers look up scene objects
 * by name or tag each time they run.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using DG.Tweening;
using UnityEngine.EventSystems;
using System.Linq;

namespace MiniGameFrameWork
{

    [Serializable]
    public class AnimTransformAttribute
    {
        public eTrasformType mType;   
        public float mDuration;
        public Boolean mIsInfinityLoop;
        public int mNumOfLoop;
        public eAnimTransformLoopType mLoopType;
        public Vector3 mTarget;
    }
    [Serializable]
    public class AnimVFXPlayAttribute
    {
        public bool mIsForceUpdatePos;
        public bool mIsInfinityLoop;
        public ParticleSystem mVFX;
        /// <summary>
        /// When mIsForceUpdatePos is set, the effect moves to obj's RectTransform position before
        /// playing, so obj must carry a RectTransform.
        /// </summary>
        public void DoAction(GameObject obj)
        {
            if (mVFX != null)
            {
                if (mIsForceUpdatePos)
                {
                    mVFX.gameObject.transform.position = obj.GetComponent<RectTransform>().position;
                }
                mVFX.Play();
            }
        }
    }
    [Serializable]
    public class AnimtorAttribute
    {
        public List<string> mListTrigger;
        int mTriggerIndex = 0;

        /// <summary>
        /// Hands out trigger names in turn and wraps around. With three triggers, calls return
        /// index 0, 1, 2, 0. The list must be non-empty.
        /// </summary>
        public string GetTriggerName()
        {
            mTriggerIndex = Mathf.Clamp(mTriggerIndex, 0, mListTrigger.Count-1);
            var trigger = mListTrigger[mTriggerIndex];
            mTriggerIndex++;
            if (mTriggerIndex >= mListTrigger.Count)
                mTriggerIndex = 0;
            return trigger;
        }
    }

    [Serializable]
    public class DelayActionAttribute
    {
        public delegate void FinishCallback();
        public float mDelayTime;

        public FinishCallback mFinishCallback;
        /// <summary>
        /// The coroutine runs on the first MonoBehaviour of the object named "MiniGame". The
        /// callback fires mDelayTime seconds later only while that object stays active.
        /// </summary>
        public void DoAction(FinishCallback cb)
        {
            mFinishCallback = cb;
            GameObject.Find("MiniGame").gameObject.GetComponent<MonoBehaviour>().StartCoroutine(PlaySequence(cb));
        }         
        IEnumerator PlaySequence(FinishCallback cb)
        {
            yield return new WaitForSeconds(mDelayTime);
            if (cb != null)
                cb() ;
        }
    }

    [Serializable]
    public class DisableInteractionAttribute
    {
        public Boolean IsActive;
        List<GameObject> triggerList;
        /// <summary>
        /// Sets the enabled state of every EventTrigger on objects tagged "MGame_GP_Object" to
        /// IsActive, so true turns interaction back on. The tag is searched again on each call.
        /// </summary>
        public void DoAction()
        {
            triggerList = GameObject.FindGameObjectsWithTag("MGame_GP_Object").Where(x => x.GetComponent<EventTrigger>() != null).ToList();
            foreach (var triggerObj in triggerList)
            {
                triggerObj.GetComponent<EventTrigger>().enabled = IsActive;
            }
        }
    }
}
