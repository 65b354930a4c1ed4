/*
 * Runs one educational mini game as a Unity component. It steps through game states from init to
 * quit, counts turns, scores answers and passes turn and final scores to registered handlers.
 * Player input arrives through OnRecievePlayerAnswer, CheckNode for pairing, and the drag and
 * action hooks. Each answer resets the tutorial, question and guiding timers and may advance the
 * turn, which NotifyGameTurn broadcasts to ActionSequence components on child objects. LateUpdate
 * counts nothing until StartIntro has run, and most timers only run in the GamePlay state. In
 * timed games a turn that runs out scores zero and the game moves on.
 */
using StoryGame;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using System.Linq;

namespace MiniGameFrameWork
{

    /// <summary>
    /// Inspector fields set the rules, timings and scene objects. Private counters hold the current
    /// turn, the scores and the timers, and they are shared by the answer path and the per-frame
    /// timers.
    /// </summary>
    public class EduMiniGame : MonoBehaviour
    {
        /// <summary>
        /// Correct answers needed to reach the result in games whose rule is neither choose-correct
        /// nor pairing. It is also the divisor of the final score for the choose-correct score
        /// type, so it must be above zero there.
        /// </summary>
        [Header("Turn")]
        public int mTotalBaseScore;
        /// <summary>
        /// Selects how points are handed out per turn in HandleScore and HandleAutoTurnScore, and
        /// which formula CaculateFinalScore uses.
        /// </summary>
        [Header("Score")]
        public eGameScoreType mScoreType = eGameScoreType.GAME_RULE_NONE;
        /// <summary>
        /// Indexed by mCurrentTurn whenever a turn's points are delivered, so drag and find games,
        /// and any game with mOneChoose, need an entry for each turn up to mTotalTurn.
        /// </summary>
        public List<string> mListTurnContents = new List<string>();


        [Header("Next turn when choose wrong answear")]
        public bool mOneChoose = false;//Next turn when choose wrong answear
        /// <summary>
        /// Picks how ConntrolGuilding finds the object to point at and whether the hand slides to a
        /// drag target.
        /// </summary>
        public eGuildingRuleType mGuildingRule = eGuildingRuleType.GAME_RULE_NONE;
        /// <summary>
        /// Changed only through SetState, which ignores a request for the state already held.
        /// </summary>
        private GameState mGameState = GameState.State_None;
        /// <summary>
        /// Called on every accepted answer unless the answer belongs to a pairing game with a first
        /// node selected.
        /// </summary>
        private List<PlayerAnswerCallback> mListAnswerCallback = new List<PlayerAnswerCallback>();
        /// <summary>
        /// Cleared by ResetPairingNodes after each completed pair attempt, so listeners must
        /// register again for every pair.
        /// </summary>
        private List<PlayerPairingCallback> mListPairingCallback = new List<PlayerPairingCallback>();
        private List<UpPointHanler> mListUpPointHandler = new List<UpPointHanler>();
        private List<UpFinalPointHanler> mListUpFinalPointHandler = new List<UpFinalPointHanler>();
        /// <summary>
        /// Called last in NotifyGameState, after tagged scene objects have been told about the new
        /// state.
        /// </summary>
        private List<GameStateChangeCallback> mListGameStateChangeCallback = new List<GameStateChangeCallback>();
        /// <summary>
        /// Called once per registered entry when the game enters Quit; the same callback added
        /// twice fires twice.
        /// </summary>
        public List<GameEndCallback> mListEndGameCallback = new List<GameEndCallback>();
        /// <summary>
        /// Choose-correct and pairing games end on the turn count and restart the play timer each
        /// turn. Other rules end when mCurrentBaseScore reaches mTotalBaseScore.
        /// </summary>
        public eGameRuleType mGameRuleType = eGameRuleType.GAME_RULE_NONE;
        /// <summary>
        /// Number of turns; turns are counted from zero in mCurrentTurn, so the last valid index is
        /// mTotalTurn minus one.
        /// </summary>
        public int mTotalTurn;

        /// <summary>
        /// Incremented once for each correct answer that advances the turn, and compared with
        /// mTotalBaseScore to end non-turn-based games.
        /// </summary>
        int mCurrentBaseScore = 0;//number correct score
        /// <summary>
        /// Sum of the turn points delivered for drag and find score types. For example, three turns
        /// scored 100, 50 and 0 add up to 150, and CaculateFinalScore reports 150 / 3 = 50.
        /// </summary>
        private int mTotalRealScore = 0;
        /// <summary>
        /// Points still available for the current turn. It starts at 100, the first wrong answer
        /// lowers it, and it is set back to 100 once the turn is scored.
        /// </summary>
        int mTurnScore = 100;

        [Header("Block Input")]
        public float mBlockInputTime;
        /// <summary>
        /// Raised after an advancing answer and when the result state starts. Two timers lower it
        /// again: the Invoke of ResetBlockInput and the countdown in BlockInputCountdown.
        /// </summary>
        private bool mIsBlock = false;
        private float mBlockCountdown = 0.0f;

        [Header("Tutorial and Guilding")]
        public GameObject mTutObj = null;//tutorial object, hide by default
        /// <summary>
        /// Seconds without an answer before the characters replay the question. The counter
        /// restarts after each replay, so the prompt repeats at this interval.
        /// </summary>
        public float mTimeToShowQuestion;
        /// <summary>
        /// Seconds without an answer or drag before the guiding hand appears.
        /// </summary>
        public float mTimeToShowGuilding;
        /// <summary>
        /// Seconds after the intro before mTutObj is shown, unless the player acts first.
        /// </summary>
        public float mTimeToShowTut;
        private float mTimeCountToShowTut = 0;
        private float mTimeCountToShowQuestion = 0;
        private float mGuildingCountTer = 0;
        /// <summary>
        /// Once true, the tutorial timer in LateUpdate stops for good. Showing the tutorial sets
        /// it, and so does any answer or non-drag action.
        /// </summary>
        private bool mIsTutShowed = false;
        /// <summary>
        /// The guiding hand. When it is null, ConntrolGuilding does nothing at all.
        /// </summary>
        public GameObject mNewGuildingObj = null;
        /// <summary>
        /// Tween that animates the hand; a new show kills it first if it is still playing.
        /// </summary>
        Sequence mGuildingSequence = null;

        [Header("Game Rules")]
        public bool IncorrectAnswersAllowed = false; // Allow player answer wrong answear
        /// <summary>
        /// Zero or less switches the timer off. In choose and pairing games the counter restarts
        /// every turn, so the limit applies per turn there.
        /// </summary>
        public float mLimitTime = 0.0f; //Time to complete one game
        /// <summary>
        /// Seconds between entering Result and the Invoke that moves to Quit.
        /// </summary>
        public float mEndingPhaseDuration = 4.0f;
        /// <summary>
        /// Play time in seconds. It drives the time limit and the countdown sliders and is checked
        /// by the 0.35 s answer guard.
        /// </summary>
        private float mTimePlayCounter = 0;
        private bool mIsGameStart = false;
        /// <summary>
        /// Gate for everything in LateUpdate. OnIntroGame sets it and nothing in this class clears
        /// it.
        /// </summary>
        private bool mIsStarCounDownTimer = false;
        /// <summary>
        /// Keeps LateUpdate from showing the hand again every frame once it is up.
        /// </summary>
        private bool mGuildingIsShowing = false;


        [Header("Config for ispeak game")]
        public LorrorixSmartTeacherCtrl mIspeakHandler;
        public bool mIsSupportIspeak = false;
        /// <summary>
        /// Passed to every point and end callback so listeners can tell games apart.
        /// </summary>
        private int mGameId = 0;
        /// <summary>
        /// Play time at which the countdown sliders appear. They count down mLimitTime minus this
        /// value; for example, a limit of 10 and a start of 6 give sliders that run from 4 to 0.
        /// </summary>
        public float mStartShowCountdownTime = 0;
        /// <summary>
        /// When true, a click before the sliders appear restarts the play timer in Update.
        /// </summary>
        public bool newTimeoutType;

        /// <summary>
        /// The callback types below receive the game id, the game state, the answer result and
        /// touch position, the pairing result, or the points for one turn or the whole game.
        /// </summary>
        public delegate void GameEndCallback(int gameID);

        public delegate void GameStateChangeCallback(GameState state);

        public delegate void PlayerAnswerCallback(bool isCorrect, Vector3 pos);

        public delegate void PlayerPairingCallback(bool result);

        public delegate void UpPointHanler(int gameId, int turn, string turnContent, int score);

        public delegate void UpFinalPointHanler(int gameId, int score);

        public void SetGameId(int id)
        {
            mGameId = id;
        }

        public int GetGameID()
        {
            return mGameId;
        }

        /// <summary>
        /// Adds a listener for the move to Quit; nothing removes listeners, so each registration
        /// lasts for the life of the component.
        /// </summary>
        public void RegisterEndgame(GameEndCallback cb)
        {
            mListEndGameCallback.Add(cb);
        }

        public void RegisterUpPointHandler(UpPointHanler h)
        {
            mListUpPointHandler.Add(h);
        }

        /// <summary>
        /// Sends one turn's points to every registered handler, tagged with this game's id.
        /// </summary>
        private void DeliverPoint(int turn, string turnContent, int score)
        {
            foreach (var handler in mListUpPointHandler)
            {
                handler(mGameId, turn, turnContent, score);
            }
        }

        public void RegisterUpFinalPointHandler(UpFinalPointHanler h)
        {
            mListUpFinalPointHandler.Add(h);
        }

        /// <summary>
        /// Sends the final percentage from CaculateFinalScore to every final-point handler.
        /// </summary>
        private void DeliverFinalPoint(int score)
        {
            foreach (var handler in mListUpFinalPointHandler)
            {
                handler(mGameId, score);
            }
        }

        /// <summary>
        /// Flag for input code outside this class. OnRecievePlayerAnswer does not read it when it
        /// takes an answer.
        /// </summary>
        public bool IsBlockInput
        {
            get { return mIsBlock; }
            set { mIsBlock = value; }
        }

        /// <summary>
        /// Counts how many times the question was replayed; it is only ever incremented.
        /// </summary>
        private int mShowQuestionCounter = 0;
        /// <summary>
        /// Zero-based index of the turn being played. NotifyGameTurn sends it plus one to
        /// listeners.
        /// </summary>
        private int mCurrentTurn = 0;
        /// <summary>
        /// Stays null until the first RegisterMultipleChoice, and is only created when
        /// mIsMultipleChoices is set.
        /// </summary>
        private List<MultipleChoice> mMultipleChoice;
        /// <summary>
        /// When set, an answer only completes a turn once every choice registered for that turn has
        /// its status set to true.
        /// </summary>
        public bool mIsMultipleChoices;

        public AudioSource mbgMusic;
        public AudioSource mVoicePlayer;
        /// <summary>
        /// Both sliders must be assigned, because Start and every turn change hide them without a
        /// null check.
        /// </summary>
        public Slider mLeftCountdown;
        public Slider mRightCountdown;

        public void RegisterAnswerCallback(PlayerAnswerCallback cb)
        {
            mListAnswerCallback.Add(cb);
        }

        public void RegisterPairingCallback(PlayerPairingCallback cb)
        {
            mListPairingCallback.Add(cb);
        }

        public void RegisterStateChangeCallback(GameStateChangeCallback cb)
        {
            mListGameStateChangeCallback.Add(cb);
        }

        /// <summary>
        /// Called by name through Invoke, so the string passed to Invoke must match this method's
        /// name.
        /// </summary>
        void ResetBlockInput()
        {
            IsBlockInput = false;
            mBlockCountdown = 0;
        }

        void OnGamePlayStart()
        {
            mIsGameStart = true;
        }

        /// <summary>
        /// Turning off multi-touch keeps two fingers from producing two answers at once. Entering
        /// Init immediately chains on to Idle.
        /// </summary>
        public void Start()
        {
            Input.multiTouchEnabled = false;
            SetState(GameState.State_Init);
            mLeftCountdown.gameObject.SetActive(false);
            mRightCountdown.gameObject.SetActive(false);
        }
        
        // Bind mutiple choice answer to same turn
        public void RegisterMultipleChoice(int turn, bool status)
        {
            // When mIsMultipleChoices is false, the list stays null, Add throws, and the catch
            // below logs the setup error instead.
            try
            {
                if (mMultipleChoice == null)
                {
                    InitializeMultipleChoices();
                }
                
                mMultipleChoice.Add(new MultipleChoice(turn, status));

            }
            catch (System.NullReferenceException)
            {
                Debug.LogError("You haven't enabled MultipleChoice variable on EduMiniGame yet!");
            }
        }

        // When at least one correct answer be provided , we change the status & turn status to true
        public void UpdateChoices()
        {
            if (mMultipleChoice == null) return;
            
            // Collects the current turn's choices that are still unset.
            var currentValues = mMultipleChoice.Where(x => x.GetTurn() == mCurrentTurn && !x.Status).ToList();
            
            // set status to true
            if (currentValues.Count > 0)
            {
                // Only the first unset choice is flipped, so each call fills one slot. For
                // example, a turn registered with three false choices needs three calls before
                // CheckTurnCompleted returns true.
                currentValues.FirstOrDefault().Status = true;
            }
        }

        private bool CheckTurnCompleted()
        {
            // True when no choice for the current turn is still false; a turn with no registered
            // choices counts as complete.
            return !mMultipleChoice.Where(x => x.GetTurn() == mCurrentTurn).Any(value => !value.Status);
        }

        private void InitializeMultipleChoices()
        {
            if (!mIsMultipleChoices) return;
            
            mMultipleChoice = new List<MultipleChoice>();
        }

        /// <summary>
        /// Scores a turn that ran out of time in choose and pairing games. For drag and find score
        /// types it delivers 0 points for that turn.
        /// </summary>
        void HandleAutoTurnScore()
        {
            // Past the last turn there is no entry in mListTurnContents to read, so nothing is
            // scored.
            if (mCurrentTurn >= mTotalTurn)
                return;
            Debug.Log($"Dev Log: HandleAutoTurnScore turn = {mCurrentTurn}");

            mTurnScore = 0;
            switch (mScoreType)
            {
                case eGameScoreType.GAME_SCORE_DRAG:
                case eGameScoreType.GAME_SCORE_FIND_OBJECT:
                    {
                        var contentString = mListTurnContents[mCurrentTurn];
                        DeliverPoint(mCurrentTurn, contentString, mTurnScore);
                        mTotalRealScore += mTurnScore;
                        break;
                    }
            }

            // Restores the full 100 points for the next turn.
            mTurnScore = 100;
        }

        /// <summary>
        /// Applies one answer to the turn's points. A correct answer in drag or find games delivers
        /// whatever is left of mTurnScore. For example, in a drag game one wrong answer followed by
        /// a right one delivers 50.
        /// </summary>
        void HandleScore(bool isCorrect)
        {
            if (isCorrect)
            {
                switch (mScoreType)
                {
                    case eGameScoreType.GAME_SCORE_DRAG:
                    case eGameScoreType.GAME_SCORE_FIND_OBJECT:
                        {
                            var contentString = mListTurnContents[mCurrentTurn];
                            DeliverPoint(mCurrentTurn, contentString, mTurnScore);
                            mTotalRealScore += mTurnScore;
                            break;
                        }
                }

                mTurnScore = 100;
            }
            else
            {
                switch (mScoreType)
                {
                    case eGameScoreType.GAME_RULE_CHOOSE_CORRECT_OBJ:
                        // Only the first wrong answer lowers the score, because later ones find
                        // mTurnScore already below 100. Choose-correct points are not delivered
                        // per turn here; that type's final score counts correct answers instead.
                        if (mTurnScore == 100)
                            mTurnScore = 80;
                        break;
                    case eGameScoreType.GAME_SCORE_DRAG:
                        if (mTurnScore == 100)
                            mTurnScore = 50;
                        break;
                    default:
                        break;
                }

                // Overrides the lowered score: the turn is scored 0 and the game moves on at once.
                if (mOneChoose)
                {
                    mTurnScore = 0;
                    var contentString = mListTurnContents[mCurrentTurn];
                    DeliverPoint(mCurrentTurn, contentString, mTurnScore);
                    mTotalRealScore += mTurnScore;
                    mCurrentTurn++;
                    NotifyGameTurn();
                    mTurnScore = 100;
                }

            }

        }

        InfoPerRound CreateInfoPerRound(string contentString, int point)
        {
            InfoPerRound info = new InfoPerRound();
            info.content = contentString;
            info.point = point;
            return info;
        }

        /// <summary>
        /// Main entry for an answer. It passes the answer to listeners, resets the tutorial and
        /// guiding timers, scores the answer, may advance the turn, and checks whether the game has
        /// reached the result.
        /// </summary>
        public void OnRecievePlayerAnswer(bool isCorrect, Vector3 pos, bool isiSpeak = false)
        {
            Debug.Log("OnRecievePlayerAnswer isCorrect:" + isCorrect.ToString());
            // Once the result is reached, further answers change nothing.
            if (mGameState == GameState.State_Result || mGameState == GameState.State_Quit)
            {
                return;
            }



            // Answers arriving within 0.35 s of the play timer's reset are dropped. This swallows
            // a double tap that lands just after a turn change, since NotifyGameTurn sets
            // mTimePlayCounter to 0 for choose and pairing rules.
            if (mTimePlayCounter <= 0.35f)
            {
                return;
            }
            
            // Pairing games send the result to the pairing listeners only while a first node is
            // selected. CheckNode calls this method before it clears that node, so a finished pair
            // takes the pairing path.
            if (mGameRuleType != eGameRuleType.GAME_RULE_PAIRING || currentActionSequence == null)
            {
                foreach (var func in mListAnswerCallback)
                {
                    if (func != null)
	                    func(isCorrect, pos);
                }
            }
            else
            {
                foreach (var func in mListPairingCallback)
                {
                    func?.Invoke(isCorrect);
                }
            }


            // Any answer restarts the question and guiding delays and stops the tutorial from
            // showing later.
            mTimeCountToShowQuestion = 0;
            if (mTutObj != null)
            {
                mTutObj.SetActive(false);
            }
            mIsTutShowed = true;
            mGuildingIsShowing = false;
            mGuildingCountTer = 0;
            ConntrolGuilding(false);

            // Check choices on current Round
            if (mIsMultipleChoices && !CheckTurnCompleted())
                return;
            
            // Action when move to next turn
            System.Action advanceTurn = () =>
            {
                if (mBlockInputTime > 0)
                {
                    mIsBlock = true;
                    Invoke("ResetBlockInput", mBlockInputTime);
                }

                if (isCorrect)
                {
                    mCurrentBaseScore++;
                }
                else if (mOneChoose)
                {
                    // HandleScore has already moved a wrong answer on to the next turn.
                    return;
                }

                mCurrentTurn++;
                Debug.Log("Dev Log: NotifyGameTurn when recieve answer");
                NotifyGameTurn();
            };

            // Scoring runs before the turn advance below because HandleScore reads
            // mListTurnContents[mCurrentTurn] for the turn being answered. With mOneChoose, a
            // wrong answer already advances the turn inside HandleScore, so advanceTurn() does not advance it
            // again.
            HandleScore(isCorrect);
            // Without IncorrectAnswersAllowed, a tapped answer advances only when correct, so a
            // wrong tap keeps the same turn unless mOneChoose already moved it on. An iSpeak
            // answer goes through advanceTurn, which advances on a wrong answer as well.
            if (!IncorrectAnswersAllowed)
            {
                if (isiSpeak)
                {
                    advanceTurn();
                }
                else
                {
                    if (isCorrect)
                    {
                        if (mBlockInputTime > 0)
                        {
                            mIsBlock = true;
                            Invoke("ResetBlockInput", mBlockInputTime);
                        }

                        mCurrentBaseScore++;
                        mCurrentTurn++;
                        Debug.Log("Dev Log: NotifyGameTurn when recieve answer");
                        NotifyGameTurn();
                    }
                }

            }
            else
            {
                advanceTurn();
            }

            // Choose and pairing games finish once the turn index reaches mTotalTurn. Other games
            // finish on the count of correct answers. Both cases block input for the ending phase.
            if (mGameRuleType == eGameRuleType.GAME_RULE_CHOOSE_CORRECT_OBJ ||
                mGameRuleType == eGameRuleType.GAME_RULE_PAIRING)
            {
                if (mCurrentTurn >= mTotalTurn)
                {
                    SetState(GameState.State_Result);
                    IsBlockInput = true;
                }
            }
            else if (mCurrentBaseScore >= mTotalBaseScore)
            {
                SetState(GameState.State_Result);
                IsBlockInput = true;
            }
        }

        /// <summary>
        /// Works out the 0 to 100 final score with integer arithmetic. Score types without a case
        /// report the full 100.
        /// </summary>
        void CaculateFinalScore()
        {
            var score = 100;
            switch (mScoreType)
            {
                case eGameScoreType.GAME_RULE_CHOOSE_CORRECT_OBJ:
                    // For example, 7 correct out of 10 gives 7 * 100 / 10 = 70.
                    score = mCurrentBaseScore * 100 / mTotalBaseScore;
                    break;
                case eGameScoreType.GAME_SCORE_FIND_OBJECT:
                case eGameScoreType.GAME_SCORE_DRAG:
                    // Average of the delivered turn points; mTotalTurn must be above zero for
                    // these types.
                    score = mTotalRealScore / mTotalTurn;
                    break;
                default:
                    break;
            }

            DeliverFinalPoint(score);
        }

        /// <summary>
        /// Tells ActionSequence components on direct children only that a new turn has begun, then
        /// resets the per-turn timer and the guiding hand.
        /// </summary>
        private void NotifyGameTurn()
        {
            var childCount = gameObject.transform.childCount;
            var gameTurn = mCurrentTurn + 1;
            // For example, with 5 turns and mCurrentTurn at 5, gameTurn is 6 and the method
            // returns early. After the last turn nothing is broadcast, and the timer and hand
            // resets below are skipped as well.
            if (gameTurn > mTotalTurn)
            {
                return;
            }

            Debug.Log($"Dev Log: NotifyGameTurn turn = {gameTurn}");
            for (var i = 0; i < childCount; i++)
            {
                var actionSequences = gameObject.transform.GetChild(i).gameObject.GetComponents<ActionSequence>();
                foreach (var actionSq in actionSequences)
                {
                    actionSq.OnRecieveGameTurn(gameTurn);
                }
            }


            // Only turn-based rules restart the play timer and hide the sliders here, which gives
            // each turn its own time limit.
            if (mGameRuleType == eGameRuleType.GAME_RULE_CHOOSE_CORRECT_OBJ ||
                mGameRuleType == eGameRuleType.GAME_RULE_PAIRING)
            {
                mTimePlayCounter = 0;
                mCountdownTimeShowed = false;

                mLeftCountdown.gameObject.SetActive(false);
                mRightCountdown.gameObject.SetActive(false);
            }

            mGuildingIsShowing = false;
            mGuildingCountTer = 0;
            ConntrolGuilding(false);
        }

        /// <summary>
        /// Nested SetState: listeners receive Idle first and then Init, because Init's notification
        /// runs after this call returns, and the state left stored is Idle.
        /// </summary>
        void OnInit()
        {
            SetState(GameState.State_Idle);
        }

        /// <summary>
        /// Starts every LateUpdate timer. The question, guiding and time-limit checks still wait
        /// for the GamePlay state.
        /// </summary>
        void OnIntroGame()
        {
            mIsStarCounDownTimer = true;
        }

        /// <summary>
        /// Tells end listeners the game is over; entered only through SendEndgame, after the ending
        /// phase.
        /// </summary>
        void OnQuitGame()
        {
            foreach (var func in mListEndGameCallback)
            {
                if (func != null)
                    func(mGameId);
            }
        }

        /// <summary>
        /// The final score is delivered as soon as the result starts. Quit follows
        /// mEndingPhaseDuration seconds later.
        /// </summary>
        void OnResult()
        {
            CaculateFinalScore();
            // Invoke by name, so the string must match SendEndgame exactly.
            Invoke("SendEndgame", mEndingPhaseDuration);
        }

        void SendEndgame()
        {
            SetState(GameState.State_Quit);
        }

        /// <summary>
        /// Stores the state, runs its entry action, then notifies listeners. A repeated state is
        /// ignored, so entry actions such as scoring run once per change.
        /// </summary>
        public void SetState(GameState state)
        {
            if (mGameState == state)
                return;

            mGameState = state;
            switch (state)
            {
                case GameState.State_Init:
                    OnInit();
                    break;
                case GameState.State_Intro:
                    OnIntroGame();
                    break;
                case GameState.State_GamePlay:
                    OnGamePlayStart();
                    break;
                case GameState.State_Result:
                    OnResult();
                    break;
                case GameState.State_Quit:
                    OnQuitGame();
                    break;
            }

            NotifyGameState(state);
        }

        /// <summary>
        /// Broadcasts the state to ActionSequence components on objects tagged MGame_GP_Object,
        /// then to the GameCharacterComponent on objects tagged MGame_Char, then to registered
        /// callbacks.
        /// </summary>
        private void NotifyGameState(GameState state)
        {
            var gPObjs = GameObject.FindGameObjectsWithTag("MGame_GP_Object");
            foreach (var gPObj in gPObjs)
            {
                var actionSequences = gPObj.GetComponents<ActionSequence>();
                foreach (var actionSq in actionSequences)
                {
                    actionSq.OnRecieveGameState(state);
                }
            }

            var allCharacters = GameObject.FindGameObjectsWithTag("MGame_Char");
            foreach (var chracter in allCharacters)
            {
                chracter.GetComponent<GameCharacterComponent>().OnRecieveGameState(state);
            }

            foreach (var func in mListGameStateChangeCallback)
            {
                if (func != null)
                    func(state);
            }

        }

        /// <summary>
        /// Forwards a drag event to every character that has a GameCharacterComponent and restarts
        /// the guiding delay, since dragging counts as activity.
        /// </summary>
        public void OnRecieveUserDragAction(eDragAction action)
        {
            var allCharacters = GameObject.FindGameObjectsWithTag("MGame_Char");
            foreach (var chracter in allCharacters)
            {
                var comp = chracter.GetComponent<GameCharacterComponent>();
                if (comp != null)
                {
                    comp.OnUserDragAction(action);
                }

            }

            mGuildingIsShowing = false;
            mGuildingCountTer = 0;
            ConntrolGuilding(false);
        }

        public void StartIntro()
        {
            SetState(GameState.State_Intro);
        }

        public void StartPlay()
        {
            SetState(GameState.State_GamePlay);
        }

        /// <summary>
        /// Pauses only the music and voice sources that are assigned; the game timers keep running.
        /// </summary>
        public void OnPauseGame()
        {
            if (mbgMusic)
                mbgMusic.Pause();
            if (mVoicePlayer)
                mVoicePlayer.Pause();
        }

        public void OnResumeGame()
        {
            if (mbgMusic)
                mbgMusic.UnPause();
            if (mVoicePlayer)
                mVoicePlayer.UnPause();
        }


        /// <summary>
        /// Runs every frame from Update while input is blocked.
        /// </summary>
        void BlockInputCountdown()
        {
            // This counts up independently of the Invoke("ResetBlockInput") timer, so input is
            // released by whichever finishes first. Either release resets mBlockCountdown.
            if (IsBlockInput)
            {
                mBlockCountdown += Time.deltaTime;
                if (mBlockInputTime <= mBlockCountdown)
                {
                    ResetBlockInput();
                    mBlockCountdown = 0;
                }


            }
        }

        /// <summary>
        /// Update handles the input block and the early-click timer restart; the game timers run in
        /// LateUpdate.
        /// </summary>
        public void Update()
        {
            BlockInputCountdown();
            // With newTimeoutType, clicking while the sliders are still hidden restarts the play
            // time. For example, a start of 6 s means any click before 6 s resets the counter to
            // 0.
            if (Input.GetMouseButtonDown(0) && mTimePlayCounter <= mStartShowCountdownTime && newTimeoutType == true)
            {
                mTimePlayCounter = 0;
            }
        }

        /// <summary>
        /// Drives the question replay, guiding hand, time limit with its countdown sliders, and
        /// tutorial delay. All of them wait for the intro to start.
        /// </summary>
        public void LateUpdate()
        {
            if (mIsStarCounDownTimer)
            {
                mTimeCountToShowQuestion += Time.deltaTime;
                // The counter keeps growing during the intro, so the first replay can fire as soon
                // as GamePlay starts.
                if (mTimeCountToShowQuestion >= mTimeToShowQuestion && mGameState == GameState.State_GamePlay)
                {
                    mShowQuestionCounter++;
                    var chracters = GameObject.FindGameObjectsWithTag("MGame_Char");
                    foreach (var character in chracters)
                    {
                        var actionSequences = character.GetComponents<ActionSequence>();
                        foreach (var actionSq in actionSequences)
                        {
                            actionSq.OnStart(eComponentRunType.GAMEPLAY_SHOW_QUESTION);
                        }
                    }
                    mTimeCountToShowQuestion = 0;
                }


                // Hidden only once; answers, drags and turn changes set it back to zero and hide
                // the hand.
                mGuildingCountTer += Time.deltaTime;
                if (mGuildingCountTer >= mTimeToShowGuilding &&
                    mGameState == GameState.State_GamePlay &&
                    mGuildingIsShowing == false)
                {
                    mGuildingIsShowing = true;
                    ConntrolGuilding(true);
                }


                if (mLimitTime > 0)
                {
                    if (mTimePlayCounter < mLimitTime && mGameState == GameState.State_GamePlay)
                    {
                        mTimePlayCounter += Time.deltaTime;
                    }

                    // The time is up. Choose and pairing games score the turn as zero, advance it
                    // and release any drag in progress. Other rules end the game at once.
                    if (mTimePlayCounter >= mLimitTime && mGameState == GameState.State_GamePlay)
                    {
                        if (mGameRuleType == eGameRuleType.GAME_RULE_CHOOSE_CORRECT_OBJ
                            || mGameRuleType == eGameRuleType.GAME_RULE_PAIRING)
                        {
                            // Choose and pairing games end on the turn count, as in
                            // OnRecievePlayerAnswer.
                            if (mCurrentTurn <= mTotalTurn)
                            {
                                HandleAutoTurnScore();
                                mCurrentTurn++;
                                Debug.Log("Dev Log: NotifyGameTurn when timeout");

                                NotifyGameTurn();

                                var chracters = GameObject.FindGameObjectsWithTag("MGame_Char");
                                foreach (var character in chracters)
                                {
                                    character.GetComponent<GameCharacterComponent>()
                                        .OnUserDragAction(eDragAction.DRAG_END);
                                }

                                // Results start exactly when the turn count reaches
                                // mTotalTurn. Going past it falls to the else branch on the
                                // next timeout.
                                if (mCurrentTurn == mTotalTurn)
                                    SetState(GameState.State_Result);
                            }
                            else
                            {
                                // Reached only once the turn index is already past mTotalTurn.
                                SetState(GameState.State_Result);
                            }

                            // Restarts the per-turn timer and the question delay and hides the
                            // sliders for the next turn.
                            mTimePlayCounter = 0;
                            mTimeCountToShowQuestion = 0;
                            mCountdownTimeShowed = false;

                            mLeftCountdown.gameObject.SetActive(false);
                            mRightCountdown.gameObject.SetActive(false);
                        }
                        else
                        {
                            SetState(GameState.State_Result);
                        }
                    }

                    // Stays true after a timeout until the counter passes the start value again,
                    // so the sliders reappear each turn.
                    if (mTimePlayCounter >= mStartShowCountdownTime && mGameState == GameState.State_GamePlay)
                    {
                        if (!mCountdownTimeShowed)
                        {
                            // Runs once per turn: it sizes both sliders to the remaining time,
                            // fills them and shows them.
                            mTotalCountdownTime = mLimitTime - mStartShowCountdownTime;
                            mCountdownTimeShowed = true;
                            mRightCountdown.maxValue = mTotalCountdownTime;
                            mRightCountdown.value = mTotalCountdownTime;
                            mLeftCountdown.maxValue = mTotalCountdownTime;
                            mLeftCountdown.value = mTotalCountdownTime;

                            mLeftCountdown.gameObject.SetActive(true);
                            mRightCountdown.gameObject.SetActive(true);
                        }

                        UpdateCountdownSlider();
                    }
                }
                else if (mGameState == GameState.State_GamePlay)
                {
                    // Untimed games count play time too, so answers pass the 0.35 s input guard.
                    mTimePlayCounter += Time.deltaTime;
                }

                // Shows the tutorial once if no action came within mTimeToShowTut seconds;
                // mIsTutShowed keeps it from running again.
                if (mIsTutShowed == false)
                {
                    mTimeCountToShowTut += Time.deltaTime;
                    if (mTimeCountToShowTut >= mTimeToShowTut)
                    {
                        mIsTutShowed = true;
                        if (mTutObj != null)
                        {
                            mTutObj.SetActive(true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Moves to the next turn without scoring, counting or checking for the result, for callers
        /// that decide a turn is over on their own.
        /// </summary>
        public void ForceNotifyGameTurn()
        {
            mCurrentTurn++;
            NotifyGameTurn();
        }

        /// <summary>
        /// Set when the sliders are shown and cleared on each turn change or timeout, so the slider
        /// setup runs once per turn.
        /// </summary>
        bool mCountdownTimeShowed = false;
        float mTotalCountdownTime = 0;


        /// <summary>
        /// Uses the left slider's value as the remaining time, lowers it by one frame's time within
        /// 0 and the full range, and copies it to both sliders so they stay equal.
        /// </summary>
        private void UpdateCountdownSlider()
        {
            var progress = mLeftCountdown.value;
            progress -= Time.deltaTime;

            progress = Mathf.Clamp(progress, 0, mTotalCountdownTime);

            mLeftCountdown.value = progress;
            mRightCountdown.value = progress;

        }

        /// <summary>
        /// Any action restarts the question delay. In drag games the tutorial and hand are left
        /// alone here; DisableTutorialHandGameDrag handles them.
        /// </summary>
        public void OnUserDoAction()
        {
            mTimeCountToShowQuestion = 0;
            if (mScoreType != eGameScoreType.GAME_SCORE_DRAG)
            {
                if (mTutObj != null)
                {
                    mTutObj.SetActive(false);
                }
                mIsTutShowed = true;
                mGuildingIsShowing = false;
                mGuildingCountTer = 0;
                ConntrolGuilding(false);
            }
        }

        /// <summary>
        /// First node of a pairing attempt; null while no node is selected.
        /// </summary>
        private ActionSequence currentActionSequence = null;

        /// <summary>
        /// Pairs two nodes. The first call stores the node, and a second call on the same node does
        /// nothing. A different node counts as a correct answer only when both nodes have equal
        /// mPairTag values, and then the selection is cleared.
        /// </summary>
        public void CheckNode(ActionSequence actionSq)
        {
            mGuildingIsShowing = false;
            mGuildingCountTer = 0;
            ConntrolGuilding(false);
            if (currentActionSequence == null)
            {
                currentActionSequence = actionSq;
                return;
            }

            if (currentActionSequence == actionSq)
            {
                return;
            }

            if (!currentActionSequence.mPairTag.Equals(actionSq.mPairTag))
            {
                OnRecievePlayerAnswer(false, Vector3.zero);
            }
            else
            {
                OnRecievePlayerAnswer(true, Vector3.zero);
            }

            ResetPairingNodes();
        }

        /// <summary>
        /// Also drops every pairing listener, so each pair attempt needs its listeners registered
        /// again.
        /// </summary>
        private void ResetPairingNodes()
        {
            currentActionSequence = null;
            mListPairingCallback.Clear();

        }

        /// <summary>
        /// Once set, later calls to DisableTutorialHandGameDrag return at once.
        /// </summary>
        private bool mIsTutorialDone;

        /// <summary>
        /// Drag games use this instead of OnUserDoAction to hide the tutorial and hand, and do so
        /// only the first time.
        /// </summary>
        public void DisableTutorialHandGameDrag()
        {
            if (mIsTutorialDone)
            {
                return;
            }
            if (mScoreType != eGameScoreType.GAME_SCORE_DRAG)
            {
                return;
            }
            if (mTutObj != null)
            {
                mTutObj.SetActive(false);
            }
            mIsTutShowed = true;

            mIsTutorialDone = true;
            mGuildingIsShowing = false;
            mGuildingCountTer = 0;
            ConntrolGuilding(false);
        }

        /// <summary>
        /// Picks at random one active pairing node that has a RectTransform with a y rotation of 0,
        /// and puts the hand 0.8 units right of and below it.
        /// </summary>
        private void ControlGuildingGamePairing()
        {
            List<GameObject> posiableObjects = new List<GameObject>();

            var chracters = GameObject.FindGameObjectsWithTag("MGame_Char");
            foreach (var character in chracters)
            {
                var actionSequences = character.GetComponents<ActionSequence>();
                foreach (var actionSq in actionSequences)
                {
                    if (actionSq.IsHasPairingComponent() && actionSq.gameObject.activeSelf && actionSq.GetComponent<RectTransform>() != null
                    && actionSq.GetComponent<RectTransform>().localEulerAngles.y == 0)
                    {
                        posiableObjects.Add(actionSq.gameObject);
                    }
                }
            }
            if (posiableObjects.Count > 0)
            {
                var obj = posiableObjects[Random.Range(0, posiableObjects.Count)];
                var pos = obj.transform.position;
                pos.y -= 0.8f;
                pos.x += 0.8f;
                mNewGuildingObj.transform.position = pos;
                mNewGuildingObj.SetActive(true);
            }
            else
            {
                // With no candidate, the hand is hidden and the guiding delay restarts, so
                // LateUpdate tries again after mTimeToShowGuilding.
                mGuildingIsShowing = false;
                mGuildingCountTer = 0;
                ConntrolGuilding(false);
            }
        }

        /// <summary>
        /// Shows or hides the guiding hand. To show it, the method finds a target for the rule in
        /// mGuildingRule, places the hand 0.8 units right of and below that target and, for drag
        /// rules, loops a tween that slides it to the drop point.
        /// </summary>
        void ConntrolGuilding(bool isShow)
        {
            GameObject tragetObj = null;
            if (mNewGuildingObj != null)
            {

                if (isShow)
                {
                    // The pairing rule has its own search, so the steps below are skipped.
                    if (mGuildingRule == eGuildingRuleType.GULDING_PAIRING_TAG)
                    {
                        ControlGuildingGamePairing();
                        return;
                    }

                    var gpObjs = GameObject.FindGameObjectsWithTag("MGame_GP_Object");
                    GameObject tragetObjCorrect = null;

                    // Picks the first active correct object of the first DragInteraction that has
                    // one, skipping objects whose Image is disabled. It also keeps the
                    // DragInteraction's own object as the place to slide the hand to.
                    if (mGuildingRule == eGuildingRuleType.GULDING_MULTIPLEDRAG)
                    {
                        foreach (var gpObj in gpObjs)
                        {
                            var dragInteraction = gpObj.GetComponent<DragInteraction>();
                            if (dragInteraction != null)
                            {
                                foreach (var match in dragInteraction.CorrectObjects)
                                {
                                    if (match.activeSelf)
                                    {
                                        if (match.GetComponent<Image>() && match.GetComponent<Image>().IsActive())
                                        {
                                            tragetObj = match;
                                            tragetObjCorrect = dragInteraction.gameObject;
                                            break;
                                        }
                                        else if (match.GetComponent<Image>() == null)
                                        {
                                            tragetObj = match;
                                            tragetObjCorrect = dragInteraction.gameObject;
                                            break;
                                        }
                                    }
                                }
                            }

                            if (tragetObj != null)
                                break;
                        }
                    }
                    else
                    {
                        // All other rules point at the first active, unfinished ActionSequence
                        // that holds a correct action among the tagged gameplay objects.
                        foreach (var gpObj in gpObjs)
                        {
                            var actionSequences = gpObj.GetComponents<ActionSequence>();
                            foreach (var actionSq in actionSequences)
                            {
                                if (actionSq.IsContainCorrectAction() && !actionSq.IsFinished() && actionSq.gameObject.activeSelf)
                                {
                                    tragetObj = actionSq.gameObject;
                                    break;
                                }
                            }

                            if (tragetObj != null)
                                break;
                        }
                    }

                    if (tragetObj != null)
                    {
                        switch (mGuildingRule)
                        {
                            // Slides the hand from the found object to the drag target of the
                            // first of its ActionSequences that reports one.
                            case eGuildingRuleType.GULDING_TRUEFAIL_DRAG:
                                {
                                    GameObject dragTargetObj = null;
                                    
                                    var actionSequences = tragetObj.GetComponents<ActionSequence>();
                                    foreach (var actionSq in actionSequences)
                                    {
                                        var dragTarget = actionSq.GetDragTarget();
                                        if (dragTarget != null)
                                        {
                                            dragTargetObj = dragTarget;
                                            break;
                                        }
                                    }

                                    if (dragTargetObj != null)
                                    {
                                        var pos = tragetObj.transform.position;
                                        pos.y -= 0.8f;
                                        pos.x += 0.8f;
                                        mNewGuildingObj.transform.position = pos;
                                        mNewGuildingObj.SetActive(true);
                                        
                                        var posTarget = dragTargetObj.transform.position;
                                        var wcs = new Vector3[4];
                                
                                        dragTargetObj.GetComponent<RectTransform>().GetWorldCorners(wcs);
                                        // A pivot at 0 puts the position on the corner, so half
                                        // the world-space width or height is added to reach the
                                        // centre. For example, a width of 2 units moves the point
                                        // 1 unit.
                                        if (dragTargetObj.GetComponent<RectTransform>().pivot.x == 0)
                                            posTarget.x += Mathf.Abs((wcs[0] - wcs[2]).x) / 2;
                                        if (dragTargetObj.GetComponent<RectTransform>().pivot.y == 0)
                                            posTarget.y += Mathf.Abs((wcs[0] - wcs[1]).y) / 2;
                                        posTarget.y -= 0.5f;
                                        posTarget.x += 0.5f;
                                        
                                        // Kills the previous tween so two animations never fight
                                        // over the hand.
                                        if (mGuildingSequence != null && mGuildingSequence.IsPlaying())
                                            mGuildingSequence.Kill();

                                        mNewGuildingObj.GetComponent<RectTransform>().localScale = Vector3.one;
                                        // Loops forever: four 0.39 s pulses, a linear move taking
                                        // 0.14 s per unit of distance (5 units take 0.7 s), then
                                        // four 0.3 s pulses, restarting from the first pulse.
                                        mGuildingSequence = DOTween.Sequence()
                                            .Append(mNewGuildingObj.GetComponent<RectTransform>()
                                                .DOScale(new Vector3(0.8f, 0.8f, 0.8f), 0.39f)
                                                .SetLoops(4, LoopType.Yoyo)
                                                .SetEase(Ease.Linear))
                                            .Append(mNewGuildingObj.transform
                                                .DOMove(posTarget, Vector3.Distance(posTarget, pos) * 0.14f).SetEase(Ease.Linear))
                                            .Append(mNewGuildingObj.GetComponent<RectTransform>()
                                                .DOScale(new Vector3(0.8f, 0.8f, 0.8f), 0.3f)
                                                .SetLoops(4, LoopType.Yoyo)
                                                .SetEase(Ease.Linear)).SetLoops(-1, LoopType.Restart);
                                    }
                                }
                                break;
                            // Tap rules only place the hand beside the target, with no animation.
                            case eGuildingRuleType.GULDING_OTHER_TAP:
                            case eGuildingRuleType.GULDING_TRUEFAIL_TAP:
                                {
                                    var pos = tragetObj.transform.position;
                                    pos.y -= 0.8f;
                                    pos.x += 0.8f;
                                    mNewGuildingObj.transform.position = pos;
                                    mNewGuildingObj.SetActive(true);
                                }
                                break;
                            // This rule finds a target but shows no hand.
                            case eGuildingRuleType.GULDING_OTHER_DRAG:
                                break;
                            // Slides the hand from the found correct object to the DragInteraction
                            // object it belongs to.
                            case eGuildingRuleType.GULDING_MULTIPLEDRAG:
                                {

                                    if (tragetObjCorrect != null)
                                    {
                                        var pos = tragetObj.transform.position;
                                        pos.y -= 0.8f;
                                        pos.x += 0.8f;
                                        mNewGuildingObj.transform.position = pos;
                                        mNewGuildingObj.SetActive(true);

                                        var posTarget = tragetObjCorrect.transform.position;
                                        var wcs = new Vector3[4];

                                        tragetObjCorrect.GetComponent<RectTransform>().GetWorldCorners(wcs);
                                        if (tragetObjCorrect.GetComponent<RectTransform>().pivot.x == 0)
                                            posTarget.x += Mathf.Abs((wcs[0] - wcs[2]).x) / 2;
                                        if (tragetObjCorrect.GetComponent<RectTransform>().pivot.y == 0)
                                            posTarget.y += Mathf.Abs((wcs[0] - wcs[1]).y) / 2;
                                        posTarget.y -= 0.5f;
                                        posTarget.x += 0.5f;

                                        if (mGuildingSequence != null && mGuildingSequence.IsPlaying())
                                            mGuildingSequence.Kill();

                                        mNewGuildingObj.GetComponent<RectTransform>().localScale = Vector3.one;
                                        mGuildingSequence = DOTween.Sequence()
                                            .Append(mNewGuildingObj.GetComponent<RectTransform>()
                                                .DOScale(new Vector3(0.8f, 0.8f, 0.8f), 0.39f)
                                                .SetLoops(4, LoopType.Yoyo)
                                                .SetEase(Ease.Linear))
                                            .Append(mNewGuildingObj.transform
                                                .DOMove(posTarget, Vector3.Distance(posTarget, pos) * 0.14f).SetEase(Ease.Linear))
                                            .Append(mNewGuildingObj.GetComponent<RectTransform>()
                                                .DOScale(new Vector3(0.8f, 0.8f, 0.8f), 0.3f)
                                                .SetLoops(4, LoopType.Yoyo)
                                                .SetEase(Ease.Linear)).SetLoops(-1, LoopType.Restart);
                                    }
                                }
                                break;
                            // Same slide as the true/fail drag rule, but the destination comes
                            // from GetDrawingDragTarget.
                            case eGuildingRuleType.GUIDING_DRAG_DRAWING:
                                {
                                    GameObject dragTargetObj = null;

                                    var actionSequences = tragetObj.GetComponents<ActionSequence>();
                                    foreach (var actionSq in actionSequences)
                                    {
                                        var dragTarget = actionSq.GetDrawingDragTarget();
                                        if (dragTarget != null)
                                        {
                                            dragTargetObj = dragTarget;
                                            break;
                                        }
                                    }

                                    if (dragTargetObj != null)
                                    {
                                        var pos = tragetObj.transform.position;
                                        pos.y -= 0.8f;
                                        pos.x += 0.8f;
                                        mNewGuildingObj.transform.position = pos;
                                        mNewGuildingObj.SetActive(true);

                                        var posTarget = dragTargetObj.transform.position;
                                        var wcs = new Vector3[4];

                                        dragTargetObj.GetComponent<RectTransform>().GetWorldCorners(wcs);
                                        if (dragTargetObj.GetComponent<RectTransform>().pivot.x == 0)
                                            posTarget.x += Mathf.Abs((wcs[0] - wcs[2]).x) / 2;
                                        if (dragTargetObj.GetComponent<RectTransform>().pivot.y == 0)
                                            posTarget.y += Mathf.Abs((wcs[0] - wcs[1]).y) / 2;
                                        posTarget.y -= 0.5f;
                                        posTarget.x += 0.5f;

                                        if (mGuildingSequence != null && mGuildingSequence.IsPlaying())
                                            mGuildingSequence.Kill();

                                        mNewGuildingObj.GetComponent<RectTransform>().localScale = Vector3.one;
                                        mGuildingSequence = DOTween.Sequence()
                                            .Append(mNewGuildingObj.GetComponent<RectTransform>()
                                                .DOScale(new Vector3(0.8f, 0.8f, 0.8f), 0.39f)
                                                .SetLoops(4, LoopType.Yoyo)
                                                .SetEase(Ease.Linear))
                                            .Append(mNewGuildingObj.transform
                                                .DOMove(posTarget, Vector3.Distance(posTarget, pos) * 0.14f).SetEase(Ease.Linear))
                                            .Append(mNewGuildingObj.GetComponent<RectTransform>()
                                                .DOScale(new Vector3(0.8f, 0.8f, 0.8f), 0.3f)
                                                .SetLoops(4, LoopType.Yoyo)
                                                .SetEase(Ease.Linear)).SetLoops(-1, LoopType.Restart);
                                    }
                                }
                                break;
                        }

                    }
                }
                else
                {
                    // Hiding leaves any running tween in place; the next show kills it if it is
                    // still playing.
                    mNewGuildingObj.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Stops any coroutines still running on this component when it is destroyed.
        /// </summary>
        public void OnDestroy()
        {

            StopAllCoroutines();
        }

        /// <summary>
        /// One required answer slot for a turn. Status turns true when UpdateChoices fills the
        /// slot, and the turn is complete once all of its slots are true.
        /// </summary>
        private class MultipleChoice
        {
            private int _currentTurn;
            private bool _status;

            public MultipleChoice(int turn, bool status)
            {
                _currentTurn = turn;
                _status = status;
            }

            public bool Status
            {
                get { return _status; }
                set { _status = value; }
            }

            public int GetTurn()
            {
                return _currentTurn;
            }
        }
   }


}
