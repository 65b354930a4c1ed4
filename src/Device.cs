/*
 * One entry in a list of devices tied to the account, holding its display texts and deviceID.
 * Deleting asks for confirmation, then shows the waiting spinner and starts the delete API call
 * with the home user id, the token and this deviceID. The reply either removes this entry or shows
 * the server's message.
 */
using UnityEngine;
using UnityEngine.UI;

public class Device : MonoBehaviour
{	
    public Text nameDevice;
    public Text deviceCurrent;
    public string deviceID;
    public GameObject PopupXoaThietBi,ButtonDelete;
    public void OnClickDeleteDevice()
    {
        PopupManager.PopUpDialog(
            "Xóa thiết bị", "Bạn có chắc chắn muốn xoá thiết bị này khỏi tài khoản?",
            "", "Không", "Có", PopupManager.DialogType.YesNoDialog, null,
            () => {},
            () => {
                WaitingCycle.WaitingForResponse(null);
                // The coroutine runs on this entry's MonoBehaviour, so it stops if the entry is
                // disabled or destroyed before the reply arrives.
                StartCoroutine(APIRequest.instance.ApiDeleteDevice(HomeManager.userId, HomeManager.token, deviceID, CallbackDeleteDevice));
            });
    }

    private void CallbackDeleteDevice(bool callback, string message)
    {
        // On success the row is removed from the list; otherwise the server's message is shown.
        WaitingCycle.HideCycle();
        if (callback)
        {
            Destroy(gameObject);
        }
        else
        {
            PopupManager.PopUpDialog("Thông báo", message, "Đóng", "", "", PopupManager.DialogType.OkDialog, null, () => { });
        }
    }
}
