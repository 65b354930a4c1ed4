/*
 * A data-only component that holds the UI references for one package entry. These are the text
 * labels, icon, button, radio images, highlight objects, check sprite and its packageId, with no
 * behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GoiCuoc : MonoBehaviour
{
    public TMP_Text Title;
    public TMP_Text Price;
    public TMP_Text PriceForMonth;
    public TMP_Text GiamGia;
    public Image imgIcon;
    public Button btnGoiCuoc;
    public int packageId;
    public Image RadioUnCheck,RadioCheck;
    public GameObject TietKiemNhat,RadioButton,VienXanh;
    public Sprite CheckPackage;
}
