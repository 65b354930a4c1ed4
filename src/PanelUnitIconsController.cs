using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The buttons of the unit map; the parent-area button looks different for a VIP user.
/// </summary>
public class PanelUnitIconsController : MonoBehaviour
{
    public Image btnInfoParent;
    public Sprite spriteInfoNormal;
    public Sprite spriteInfoVip;

    /// <summary>
    /// Shows the VIP or the normal parent-area button, in the event theme's look while the event
    /// theme is on.
    /// </summary>
    public void ChangeSpriteInfoBtn(bool isVip)
    {
        Sprite sprite = isVip ? spriteInfoVip : spriteInfoNormal;
        if (HomeManager.mCurrentThemeEvent.Equals(HomeManager.GetThemeEvent()))
        {
            Sprite themed = ImagePersistor.LoadSpriteByConfig(ResourcesLocation.btnFolder,
                isVip ? ResourcesLocation.icon_infomation_vip : ResourcesLocation.icon_infomation_normal);
            if (themed)
            {
                sprite = themed;
            }
        }
        if (sprite)
        {
            btnInfoParent.sprite = sprite;
        }
    }
}
