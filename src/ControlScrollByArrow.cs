/*
 * Moves a ScrollRect, or a MyScrollRect when there is no ScrollRect, while arrow or WASD keys are
 * held. Awake finds the scroll component and Update polls the keys every frame. The scrollType
 * field picks which key pair and axis is used. The isBlock flag, which SetBlockValue sets, stops
 * all movement and is checked both in Update and in each move method. Each frame moves the
 * normalized position by Time.deltaTime on a ScrollRect and by a tenth of that on a MyScrollRect.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControlScrollByArrow : MonoBehaviour {

    public enum ScrollType { HORIZONTAL, VERTICAL }
    public bool isBlock = false; // cho phep dieu khien
    public ScrollType scrollType = ScrollType.HORIZONTAL;
    private ScrollRect scrollRect;
    private MyScrollRect myScrollRect;

    void Awake()
    {
        // Whatever value isBlock has in the Inspector is reset here, so scrolling always starts
        // enabled until SetBlockValue(true) is called.
        isBlock = false;
        scrollRect = GetComponent<ScrollRect>();
        // MyScrollRect is only looked up when no ScrollRect exists. If neither component is
        // present, both references stay null and the move methods change nothing.
        if (scrollRect == null)
        {
            myScrollRect = GetComponent<MyScrollRect>();
        }
    }
    // Update is called once per frame
    void Update()
    {
        if (!isBlock)
        {
            // Only one axis is polled per frame. A VERTICAL setting ignores left, right, A and D
            // completely.
            if (scrollType == ScrollType.HORIZONTAL) //Scroll ngang
            {


                // The two checks are independent. Holding left and right together runs both moves
                // in the same frame, so the steps roughly cancel out.
                if (Input.GetKey(KeyCode.LeftArrow) ||
                    Input.GetKey(KeyCode.A))
                {
                    MoveScrollLeftRight(true);
                }
                if (Input.GetKey(KeyCode.RightArrow) ||
                    Input.GetKey(KeyCode.D))
                {
                    MoveScrollLeftRight(false);
                }
            }
            else  //Scroll Doc
            {
                if (Input.GetKey(KeyCode.UpArrow) ||
                    Input.GetKey(KeyCode.W))
                {
                    MoveScrollUpDown(true);
                }
                if (Input.GetKey(KeyCode.DownArrow) ||
                    Input.GetKey(KeyCode.S))
                {
                    MoveScrollUpDown(false);
                }
            }
        }
    }

    /// <summary>
    /// Down lowers verticalNormalizedPosition and up raises it (1 is the top); movement stops once
    /// the value passes 0 or 1.
    /// </summary>
    private void MoveScrollUpDown(bool isUp)
    {
        if (isBlock)
            return;

        if (!isUp)
		{
            if (scrollRect)
            {
                if (scrollRect.verticalNormalizedPosition <= 0)
					return;
                // For example, at 60 fps deltaTime is about 0.0167, so holding the key for one
                // second moves the position about 1.0, which is the whole range.
                scrollRect.verticalNormalizedPosition -= Time.deltaTime;
            }
            else if (myScrollRect)
            {
                if (myScrollRect.verticalNormalizedPosition <= 0)
					return;
                // The same one-second hold moves a MyScrollRect only about 0.1, because the step
                // is divided by 10.
                myScrollRect.verticalNormalizedPosition -= Time.deltaTime / 10f;
            }
        }
        else
        {
            if (scrollRect)
            {
                if (scrollRect.verticalNormalizedPosition >= 1)
					return;
                scrollRect.verticalNormalizedPosition += Time.deltaTime;
            }
            else if (myScrollRect)
            {
                if (myScrollRect.verticalNormalizedPosition >= 1)
					return;
                myScrollRect.verticalNormalizedPosition += Time.deltaTime / 10f;
            }
        }
    }

    /// <summary>
    /// Applies the same bound-then-step pattern as MoveScrollUpDown to
    /// horizontalNormalizedPosition. Left lowers it toward 0 and right raises it toward 1.
    /// </summary>
    private void MoveScrollLeftRight(bool isLeft)
    {
        if (isBlock)
            return;

        if (isLeft)
        {
            // The axis is checked again here, so a call while the type is VERTICAL does nothing.
            if (scrollType == ScrollType.HORIZONTAL)
            {
                if (scrollRect)
                {
                    if (scrollRect.horizontalNormalizedPosition <= 0)
						return;
                    
                    scrollRect.horizontalNormalizedPosition -= Time.deltaTime;
                }
                else if (myScrollRect)
                {
                    if (myScrollRect.horizontalNormalizedPosition <= 0)
						return;
                    myScrollRect.horizontalNormalizedPosition -= Time.deltaTime / 10f;
                }
            }
        }
        else
        {
            if (scrollType == ScrollType.HORIZONTAL)
            {
                if (scrollRect)
                {
                    if (scrollRect.horizontalNormalizedPosition >= 1)
						return;
                    
                    scrollRect.horizontalNormalizedPosition += Time.deltaTime;
                }
                else if (myScrollRect)
                {
                    if (myScrollRect.horizontalNormalizedPosition >= 1)
						return;
                    myScrollRect.horizontalNormalizedPosition += Time.deltaTime / 10f;
                }
            }
        }
    }

    /// <summary>
    /// Public entry point for other components to turn keyboard scrolling off or back on.
    /// </summary>
    public void SetBlockValue(bool is_block)
    {
        isBlock = is_block;
    }
}
