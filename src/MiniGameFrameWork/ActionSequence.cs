using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace MiniGameFrameWork
{
    /// <summary>
    /// One piece of a mini game's content, on an object under "MiniGame". It runs its actions when the
    /// game reaches mRunOnState (objects tagged "MGame_GP_Object"), when its turn mTurn starts (direct
    /// children of the game), or when asked for one of mRunTypes (objects tagged "MGame_Char"). A tap
    /// (OnClick, wired to the object's button) answers the game. It also tells the game's guiding hand
    /// where the answer is.
    /// </summary>
    public class ActionSequence : MonoBehaviour
    {
        [Header("When it runs")]
        public GameState mRunOnState = GameState.State_None;
        /// <summary>
        /// The 1-based turn this object belongs to, or 0 for all turns. On each turn change it is shown
        /// only on its turn, and runs when its turn starts (turn 1 is never announced: it must start shown).
        /// </summary>
        public int mTurn;
        public List<eComponentRunType> mRunTypes = new List<eComponentRunType>();

        [Header("What it runs, in this order")]
        public List<DisableInteractionAttribute> mInteractions = new List<DisableInteractionAttribute>();
        public List<AnimtorAttribute> mAnimators = new List<AnimtorAttribute>();
        public List<AnimVFXPlayAttribute> mVFXs = new List<AnimVFXPlayAttribute>();
        public List<AnimTransformAttribute> mTransforms = new List<AnimTransformAttribute>();
        /// <summary>Waits this long after the actions before the sequence is done (none when null).</summary>
        public DelayActionAttribute mDelay;
        /// <summary>When done, the game's intro ends and play starts.</summary>
        public bool mStartPlayWhenDone;

        [Header("Answer")]
        public bool mIsCorrect;
        /// <summary>Pairing games: two objects with the same tag make a pair.</summary>
        public string mPairTag = "";
        public GameObject mDragTarget;
        public GameObject mDrawingDragTarget;

        private bool mIsFinished;

        public void OnRecieveGameState(GameState state)
        {
            if (state == mRunOnState)
            {
                Run();
            }
        }

        public void OnRecieveGameTurn(int turn)
        {
            if (mTurn > 0)
            {
                gameObject.SetActive(turn == mTurn);
                if (turn == mTurn)
                {
                    Run();
                }
            }
        }

        public void OnStart(eComponentRunType runType)
        {
            if (mRunTypes.Contains(runType))
            {
                Run();
            }
        }

        /// <summary>
        /// The player tapped this object: a pairing node goes to the game's pair check, anything else
        /// answers the current turn (right when mIsCorrect). Ignored while the game blocks input.
        /// </summary>
        public void OnClick()
        {
            EduMiniGame game = GetComponentInParent<EduMiniGame>();
            if (game == null || game.IsBlockInput)
            {
                return;
            }
            if (IsHasPairingComponent())
            {
                game.CheckNode(this);
                return;
            }
            game.OnRecievePlayerAnswer(mIsCorrect, transform.position);
            if (mIsCorrect)
            {
                mIsFinished = true;
            }
        }

        public bool IsContainCorrectAction()
        {
            return mIsCorrect;
        }

        /// <summary>True once this correct object has been tapped.</summary>
        public bool IsFinished()
        {
            return mIsFinished;
        }

        public bool IsHasPairingComponent()
        {
            return !string.IsNullOrEmpty(mPairTag);
        }

        public GameObject GetDragTarget()
        {
            return mDragTarget;
        }

        public GameObject GetDrawingDragTarget()
        {
            return mDrawingDragTarget;
        }

        public void Run()
        {
            foreach (DisableInteractionAttribute interaction in mInteractions)
            {
                interaction.DoAction();
            }
            Animator animator = GetComponent<Animator>();
            foreach (AnimtorAttribute anim in mAnimators)
            {
                if (animator != null && anim.mListTrigger != null && anim.mListTrigger.Count > 0)
                {
                    animator.SetTrigger(anim.GetTriggerName());
                }
            }
            foreach (AnimVFXPlayAttribute vfx in mVFXs)
            {
                vfx.DoAction(gameObject);
            }
            foreach (AnimTransformAttribute anim in mTransforms)
            {
                PlayTransform(anim);
            }
            if (mDelay != null)
            {
                mDelay.DoAction(OnActionsDone);
            }
            else
            {
                OnActionsDone();
            }
        }

        void PlayTransform(AnimTransformAttribute anim)
        {
            Tweener tween;
            switch (anim.mType)
            {
                case eTrasformType.MOVE:
                    tween = transform.DOLocalMove(anim.mTarget, anim.mDuration);
                    break;
                case eTrasformType.SCALE:
                    tween = transform.DOScale(anim.mTarget, anim.mDuration);
                    break;
                default:
                    tween = transform.DOLocalRotate(anim.mTarget, anim.mDuration);
                    break;
            }
            if (anim.mIsInfinityLoop || anim.mNumOfLoop > 1)
            {
                tween.SetLoops(anim.mIsInfinityLoop ? -1 : anim.mNumOfLoop,
                    anim.mLoopType == eAnimTransformLoopType.Yoyo ? LoopType.Yoyo : LoopType.Restart);
            }
        }

        void OnActionsDone()
        {
            if (mStartPlayWhenDone)
            {
                EduMiniGame game = GetComponentInParent<EduMiniGame>();
                if (game != null)
                {
                    game.StartPlay();
                }
            }
        }

        void OnDestroy()
        {
            transform.DOKill();
        }
    }
}
