using UnityEngine;

/// <summary>
/// Popup telling a free user that today's free parts are used up.
/// </summary>
public class PanelPopUpUserFree : MonoBehaviour
{
    /// <summary>
    /// True when the popup also offers the free trial ("học thử miễn phí").
    /// </summary>
    public bool isShowBtnHocThuMienPhi;
}
