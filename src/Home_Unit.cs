/*
 * Lays out one unit on the home roadmap: a car image holding the unit's lesson buttons, with the
 * unit's name and description. InitData fills the texts, stores the car type and widens the car
 * for long units. GetParent hands out the container where the lesson buttons are placed. Start
 * swaps in the event-theme car sprite that matches the stored type.
 */
using Lean.Localization;
using UnityEngine;
using UnityEngine.UI;

public class Home_Unit : MonoBehaviour

{
    public Text Name;

    public Text Des;
    public string idUnit;
    public Image[] Car;
    public bool isCar;

    [SerializeField] private Transform tranListLessions;
    /// <summary>
    /// The default of -1 matches no case in Start, so the sprite stays unchanged unless InitData
    /// has run before Start.
    /// </summary>
    public int typeOfCar = -1;


    public Image mCarImage;

    private void Start()
    {
        string eventTheme = HomeManager.GetThemeEvent();
        // The sprite is replaced only while the current theme event equals the one HomeManager
        // reports. Types 2, 3 and 4 each load their own configured sprite, and a failed load
        // leaves the existing one.
        if (HomeManager.mCurrentThemeEvent.Equals(eventTheme))
        {
            switch (typeOfCar)
            {
                case 2:
                    Sprite mLoadImg1 = ImagePersistor.LoadSpriteByConfig(ResourcesLocation.carFolder, ResourcesLocation.car_activity);
                    if (mCarImage != null && mLoadImg1)
                    {
                        mCarImage.sprite = mLoadImg1;
                    }
                    break;
                case 3:
                    Sprite mLoadImg2 = ImagePersistor.LoadSpriteByConfig(ResourcesLocation.carFolder, ResourcesLocation.car_size_3);
                    if (mCarImage != null && mLoadImg2)
                    {
                        mCarImage.sprite = mLoadImg2;
                    }
                    break;
                case 4:
                    Sprite mLoadImg3 = ImagePersistor.LoadSpriteByConfig(ResourcesLocation.carFolder, ResourcesLocation.car_size_4);
                    if (mCarImage != null && mLoadImg3)
                    {
                        mCarImage.sprite = mLoadImg3;
                    }
                    break;
                default:
                    break;
            }
        }
    }

    public void InitData(int type, string name, string des, string id, int sizeLession)
    {
        typeOfCar = type;
        if (Name)
        {
            Name.text = name;
        }

        // The description is written only for Vietnamese; in other languages the prefab text
        // stays.
        if (LeanLocalization.CurrentLanguage.Equals("Vietnamese") && Des)
        {
            Des.text = des;
        }

        idUnit = id;

        ResizeCar(sizeLession);
    }

    public Transform GetParent()
    {
        return tranListLessions;
    }

    /// <summary>
    /// Units with more than 5 lessons widen the car by 260 per extra lesson, and the root becomes
    /// 160 wider with a fixed height of 750. E.g. 7 lessons on a 1000-wide car give 1520, and the
    /// root becomes 1680 by 750.
    /// </summary>
    private void ResizeCar(int sizeLession)
    {
        if (sizeLession > 5)
        {
            int extraLessons = sizeLession - 5;
            RectTransform r = mCarImage.GetComponent<RectTransform>();
            Vector2 v2 = r.sizeDelta;
            float carWidth = v2.x + extraLessons * 260;
            r.sizeDelta = new Vector2(carWidth, v2.y);

            GetComponent<RectTransform>().sizeDelta = new Vector2(carWidth + 160, 750);
        }
    }
}
