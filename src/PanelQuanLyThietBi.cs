/*
 * Device management panel that asks APIRequest for the user's device list on Start. When the
 * callback reports success with a non-null list, it creates one Device row per entry under
 * ParentDevice, filled with the model name and id. The row whose id equals HomeManager.deviceId
 * gets the current-device label and has its delete button hidden; every other row gets the
 * signed-in-device label.
 */
using UnityEngine;

public class PanelQuanLyThietBi : MonoBehaviour
{
    public GameObject DevicePrefab;
    public GameObject ParentDevice;

    void Start()
    {
        StartCoroutine(APIRequest.instance.ApiGetListDevice(HomeManager.userId, HomeManager.token, CallbackListDevice));
     
    }

     void CallbackListDevice(bool callback)
    {
        if (callback && APIRequest.instance.dataListDevice.devices != null)
        {
            for (int i = 0; i < APIRequest.instance.dataListDevice.devices.Count; i++)
            {
                GameObject item = Instantiate(DevicePrefab, ParentDevice.transform);
                item.GetComponent<Device>().nameDevice.text = APIRequest.instance.dataListDevice.devices[i].device_model;
                item.GetComponent<Device>().deviceID = APIRequest.instance.dataListDevice.devices[i].device_id;


                if (APIRequest.instance.dataListDevice.devices[i].device_id == HomeManager.deviceId)
                {
                    item.GetComponent<Device>().deviceCurrent.text = "Thiết bị hiện tại";
                    item.GetComponent<Device>().ButtonDelete.SetActive(false);
                }
                else
                {
                    item.GetComponent<Device>().deviceCurrent.text = "Thiết bị đã đăng nhập";
                }
            }
        }
    }

    public void OnClickDestroyPanel()
    {
        Destroy(this.gameObject);
    }
   
}
