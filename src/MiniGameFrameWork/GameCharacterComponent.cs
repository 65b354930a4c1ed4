using UnityEngine;

namespace MiniGameFrameWork
{
    /// <summary>
    /// A character of a mini game (an object tagged "MGame_Char"). It follows the game's state and the
    /// player's drags, and plays the animator trigger of the same name when it has an Animator.
    /// </summary>
    public class GameCharacterComponent : MonoBehaviour
    {
        public GameState mState = GameState.State_None;

        public void OnRecieveGameState(GameState state)
        {
            mState = state;
            SetTrigger(state.ToString());
        }

        public void OnUserDragAction(eDragAction action)
        {
            SetTrigger(action.ToString());
        }

        void SetTrigger(string name)
        {
            Animator animator = GetComponent<Animator>();
            if (animator != null)
            {
                animator.SetTrigger(name);
            }
        }
    }
}
