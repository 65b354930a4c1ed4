// The host's part: the "Home" scene (the bus map of units and lessons, the level panel, the part list)
// and the prefabs HomeManager instantiates, with children at the indices the code reads.
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Builds the Home scene's manager and panels, then every template HomeManager and its children
    /// clone. Everything is wired before the manager is activated.
    /// </summary>
    public static class HomeScene
    {
        /// <summary>
        /// This template holder is shared by every Prefab call. It is static, so it survives across
        /// scene loads until the next Build replaces it.
        /// </summary>
        static Transform prefabs;

        /// <summary>
        /// A prefab: an object kept out of the running scene until the code clones it; as an asset, it
        /// outlives Home (the library's detail clones HomeManager's notice), until Home is built again.
        /// </summary>
        static GameObject Prefab(string name, params Type[] components)
        {
            // `!prefabs` catches a holder whose GameObject was destroyed: the C# reference stays
            // non-null, but Unity's object compares false once destroyed.
            if (prefabs == null || !prefabs)
            {
                // The holder is created on the first Prefab call, kept inactive so templates never
                // show, and marked to survive scene loads.
                prefabs = Ui.Node(null, "Prefabs").transform;
                prefabs.gameObject.SetActive(false);
                UnityEngine.Object.DontDestroyOnLoad(prefabs.gameObject);
            }
            return Ui.Node(prefabs, name, components);
        }

        public static void Build()
        {
            // Destroy takes effect only at the end of the frame, so the old holder would still
            // compare true and Prefab would keep adding templates to it. Clearing the field makes
            // the next Prefab call create a fresh holder.
            if (prefabs) UnityEngine.Object.Destroy(prefabs.gameObject);
            prefabs = null;
            var hmGo = Ui.Node(null, "HomeManager");
            // The manager stays inactive until the last line of Build, so HomeManager wakes with
            // every field below already assigned.
            hmGo.SetActive(false);
            var hm = hmGo.AddComponent<HomeManager>();
            hm.fullScreen = hmGo.AddComponent<FullScreen>();
            // The background, the birds and the three check points are scene-root objects outside
            // the canvas.
            hm.BGRepeat = Ui.Node(null, "BGRepeat", typeof(MeshRenderer));
            hm.Bird = Ui.Node(null, "Bird");
            hm.BirdBg = Ui.Node(null, "BirdBg");
            hm.PointCheckBot = Ui.Node(null, "PointCheckBot").transform;
            hm.PointCheckLeft = Ui.Node(null, "PointCheckLeft").transform;
            hm.PointCheckRight = Ui.Node(null, "PointCheckRight").transform;

            // Canvas holds the home panels and GamePlayHolder. Canvas2 is a second, separate
            // canvas whose scaler goes to canvas2.
            var canvas = Ui.Canvas("Canvas");
            hm.canvas = canvas.GetComponent<CanvasScaler>();
            hm.HomeParent = canvas.gameObject;
            var home = Ui.Node(canvas, "PanelHome");
            hm.PanelHome = home;
            Ui.Node(canvas, "GamePlayHolder");
            var canvas2 = Ui.Canvas("Canvas2");
            hm.canvas2 = canvas2.GetComponent<CanvasScaler>();

            // Order matters. The unit panel creates listImageTheme and BtnLiveClass, which the
            // part panel extends and the other panels give a listener. The other panels create
            // PanelInfoParent, which BuildPrefabs reads for its device and order templates.
            BuildUnitPanel(hm, home.transform);
            BuildLevelPanel(hm, home.transform);
            BuildPartPanel(hm, home.transform);
            BuildOtherPanels(hm, home.transform);
            BuildPrefabs(hm);
            hmGo.SetActive(true);
        }

        static void BuildUnitPanel(HomeManager hm, Transform home)
        {
            var unit = Ui.Node(home, "PanelUnit");
            hm.PanelUnit = unit;
            // ListUnitParent is the scroll's content and carries a horizontal layout, so buses
            // placed in it line up left to right.
            var scroll = Ui.Node(unit.transform, "ScrollUnit", typeof(ScrollRect)).GetComponent<ScrollRect>();
            hm.scrollRectUnit = scroll;
            var list = Ui.Node(scroll.transform, "ListUnitParent", typeof(HorizontalLayoutGroup));
            scroll.content = list.GetComponent<RectTransform>();
            hm.ListUnitParent = list;
            // ControlScrollByArrow goes on the scroll's own object.
            scroll.gameObject.AddComponent<ControlScrollByArrow>();

            var top = Ui.Node(unit.transform, "TopBar");
            hm.iconsController = top.AddComponent<PanelUnitIconsController>();
            hm.TextLevel = Ui.Label(top.transform, "TextLevel", "");
            // The sticker button first requests the topic list with CallbackListStickerTopic as
            // its callback, then calls OnClickButtonSticker(true).
            var btnSticker = Ui.Button(top.transform, "BtnSticker", "Sách sticker", () =>
            {
                hm.CallApiListStickerTopic(hm.CallbackListStickerTopic);
                hm.OnClickButtonSticker(true);
            });
            var btnLevel = Ui.Button(top.transform, "BtnLevel", "Cấp độ", hm.OnClickButtonLevel);
            // The parent button always passes 0 to OnClickInfoParent.
            hm.btnInfoParent = Ui.Button(top.transform, "BtnInfoParent", "Bố mẹ", () => hm.OnClickInfoParent(0)).gameObject;
            hm.BtnCategory = Ui.Button(top.transform, "BtnCategory", "Thư viện", hm.OnClickBtnCategory).gameObject;
            // mCategoryBtn and BtnCategory are the same object.
            hm.mCategoryBtn = hm.BtnCategory;
            // There is no handler here; BuildOtherPanels adds the listener that opens the
            // live-class panel.
            hm.BtnLiveClass = Ui.Button(top.transform, "BtnLiveClass", "Lớp học trực tuyến", null).gameObject;
            hm.Loadding2 = Ui.Image(unit.transform, "Loadding2", "loading").gameObject;
            // The theme list starts with the sticker and level buttons; BuildPartPanel appends
            // three more.
            hm.listImageTheme = new[] { btnSticker.gameObject, btnLevel.gameObject };
        }

        static void BuildLevelPanel(HomeManager hm, Transform home)
        {
            var panelGo = Ui.Node(home, "PanelLevel");
            panelGo.SetActive(false);
            var panel = panelGo.AddComponent<PanelLevel>();
            hm.PanelLevel = panelGo;

            var detail = Ui.Node(panelGo.transform, "PanelLevelDetail");
            panel.PanelLevelDetail = detail;
            // Five details, LevelDetail1 to LevelDetail5 at indices 0 to 4, each start hidden.
            // ToArray runs the query at once, so they exist before the loop below reads them.
            hm.listLevelDetail = Enumerable.Range(1, 5).Select(i =>
            {
                var d = Ui.Node(detail.transform, "LevelDetail" + i);
                Ui.Label(d.transform, "Text", "Cấp độ " + i);
                d.SetActive(false);
                return d;
            }).ToArray();
            // Each detail gets one TuVung and one MauCau label, stored at the detail's index.
            panel.lvTuvung = new TMP_Text[5];
            panel.lvBaihat = new TMP_Text[5];
            for (int i = 0; i < 5; i++)
            {
                panel.lvTuvung[i] = Ui.TmpLabel(hm.listLevelDetail[i].transform, "TuVung");
                panel.lvBaihat[i] = Ui.TmpLabel(hm.listLevelDetail[i].transform, "MauCau");
            }
            // lvPercent is an empty array, so no level has a percent label.
            panel.lvPercent = new TMP_Text[0];
            var scroll = Ui.Node(detail.transform, "ScrollUnitInLevel", typeof(ScrollRect)).GetComponent<ScrollRect>();
            hm.scrollRectUnitInLevel = scroll;
            // The units of a level stack vertically in this scroll's content.
            hm.ListUnitInLevelParent = Ui.Node(scroll.transform, "ListUnitInLevelParent", typeof(VerticalLayoutGroup));
            scroll.content = hm.ListUnitInLevelParent.GetComponent<RectTransform>();
            Ui.Button(detail.transform, "BtnDoiTuongHoc", "Đổi cấp độ", panel.OnclickDoiTuongHoc);
            Ui.Button(detail.transform, "BtnBackLevel", "Quay lại", panel.OnclickBack);

            var listGo = Ui.Node(panelGo.transform, "PanelListLevel");
            panel.PanelListLevel = listGo;
            // Five level buttons, Level1 to Level5, each start hidden. Each is recorded in both
            // the panel's array and HomeManager's listLevel.
            panel.listbuttonLevel = new GameObject[5];
            for (int i = 0; i < 5; i++)
            {
                var b = Ui.Node(listGo.transform, "Level" + (i + 1), typeof(Image), typeof(Button));
                var hl = b.AddComponent<Home_Level>();
                b.GetComponent<Button>().onClick.AddListener(hl.OnClickButtonLevel);
                Ui.Image(b.transform, "Icon", "level_" + (i + 1));
                hl.txtNameLevel = Ui.Label(b.transform, "Name", "Cấp độ " + (i + 1));
                hl.numberVoca = Ui.TmpLabel(Ui.Node(b.transform, "TuVung").transform, "Number");
                hl.numberSten = Ui.TmpLabel(Ui.Node(b.transform, "MauCau").transform, "Number");
                // Each button shares the labels of the detail with the same index. Level3 (i = 2)
                // uses lvTuvung[2] and lvBaihat[2], which sit in LevelDetail3.
                hl.numberVocaInDetail = panel.lvTuvung[i];
                hl.numberStenInDetail = panel.lvBaihat[i];
                b.SetActive(false);
                panel.listbuttonLevel[i] = b;
                hm.listLevel.Add(b);
            }
            Ui.Button(listGo.transform, "BtnBackListLevel", "Quay lại", panel.OnclickBack);
        }

        static void BuildPartPanel(HomeManager hm, Transform home)
        {
            var partGo = Ui.Node(home, "PanelPart");
            partGo.SetActive(false);
            var ctrl = partGo.AddComponent<PanelPartCtrl>();
            hm.PanelPart = partGo;
            // The background image is also a theme target, appended below with the back and report
            // buttons.
            ctrl.mBgImage = Ui.Image(partGo.transform, "Bg", "part_page_bg");
            hm.NameLesson = Ui.Label(partGo.transform, "NameLesson", "");
            hm.DesLesson = Ui.Label(partGo.transform, "DesLesson", "");
            var scroll = Ui.Node(partGo.transform, "ScrollPart", typeof(ScrollRect)).GetComponent<ScrollRect>();
            hm.scrollRectPart = scroll;
            // Parts line up horizontally in the scroll's content.
            hm.ListLessonParent = Ui.Node(scroll.transform, "ListLessonParent", typeof(HorizontalLayoutGroup));
            scroll.content = hm.ListLessonParent.GetComponent<RectTransform>();
            // The back and report buttons get neither label nor handler here; the back button's
            // Image goes to PanelPartCtrl.btnBack.
            hm.btnBackPart = Ui.Button(partGo.transform, "BtnBackPart", null, null);
            ctrl.btnBack = hm.btnBackPart.GetComponent<Image>();
            var btnReport = Ui.Button(partGo.transform, "BtnReport", null, null);
            // Concat extends the array from BuildUnitPanel to five entries: sticker, level,
            // background, back and report.
            hm.listImageTheme = hm.listImageTheme.Concat(new[] { ctrl.mBgImage.gameObject, hm.btnBackPart.gameObject, btnReport.gameObject }).ToArray();
        }

        static void BuildOtherPanels(HomeManager hm, Transform home)
        {
            // This local helper makes a hidden node, under home unless another parent is given.
            GameObject Off(string name, Transform parent = null)
            {
                var g = Ui.Node(parent ?? home, name);
                g.SetActive(false);
                return g;
            }
            hm.PanelSticker = Off("PanelSticker");
            Ui.Button(hm.PanelSticker.transform, "BtnBackSticker", "Quay lại", hm.OnclickBackSticker);
            hm.TopicStickerParent = Ui.Node(hm.PanelSticker.transform, "TopicStickerParent");
            // The banner sits under the sticker panel and starts hidden.
            hm.BannerSticker = Off("BannerSticker", hm.PanelSticker.transform);
            // HorizontalScrollSnap comes from the UI Extensions library; the sticker units and
            // their header go under its child.
            var snap = Ui.Node(hm.PanelSticker.transform, "StickerScroll", typeof(UnityEngine.UI.Extensions.HorizontalScrollSnap));
            hm.StickerUnitParent = Ui.Node(snap.transform, "StickerUnitParent");
            Ui.Node(hm.StickerUnitParent.transform, "StickerHeader");
            // the live classes (under the parent area, which their VIP button opens): a tab and an information
            // page for each class of the config (LIVECLASS_LOP_1_*, LIVECLASS_LOP_2_*)
            hm.PanelListLiveClass = Off("PanelListLiveClass");
            // LiveClassController sits on the list panel, which starts hidden; BtnLiveClass below
            // shows it.
            var live = hm.PanelListLiveClass.AddComponent<LiveClassController>();
            // For n = 1 and 2 this makes a tab and a hidden info page. Each tab passes n - 1, so
            // indices 0 and 1 match the order of listInfoLiveClass. Each lambda call gets its own
            // n, so the buttons keep separate indices, and ToArray runs the query at once.
            live.listInfoLiveClass = new[] { 1, 2 }.Select(n =>
            {
                Ui.Button(live.transform, "BtnLop" + n, "Lớp " + n, () => hm.OnClickListInfoLiveClass(n - 1));
                var info = Off("InfoLop" + n, live.transform);
                Ui.Label(info.transform, "Text", "Lớp " + n + ": con học tiếng Anh trực tuyến cùng giáo viên mỗi tối.");
                return info;
            }).ToArray();
            // The first class's info page is the one showing when the panel opens.
            live.listInfoLiveClass[0].SetActive(true);
            Ui.Button(live.transform, "BtnUnlockVIP", "Đăng ký VIP để tham gia", hm.OnClickUnlockVIPUser);
            Ui.Button(live.transform, "BtnBackLiveClass", "Quay lại", live.OnClickBackLiveClass);
            // This is the only listener on the live-class button, and it shows the live-class
            // list.
            hm.BtnLiveClass.GetComponent<Button>().onClick.AddListener(() => hm.PanelListLiveClass.SetActive(true));
            hm.PanelInfoParent = Off("PanelInfoParent");
            // PanelAccountDetail sits on the parent area itself; BuildPrefabs later fetches it
            // with GetComponent to give it the device and order templates.
            var account = hm.PanelInfoParent.AddComponent<PanelAccountDetail>();
            Ui.Label(hm.PanelInfoParent.transform, "Title", "Góc bố mẹ");
            Ui.Button(hm.PanelInfoParent.transform, "BtnKetQuaHocTap", "Kết quả học tập", account.OnClickKetQuaHocTap);
            Ui.Button(hm.PanelInfoParent.transform, "BtnQuanLyThietBi", "Quản lý thiết bị", account.OnClickQuanLyThietBi);
            // Passes false and the source "ParentArea" to OnClickDangKyMua.
            Ui.Button(hm.PanelInfoParent.transform, "BtnDangKyMua", "Đăng ký VIP", () => account.OnClickDangKyMua(false, "ParentArea"));
            Ui.Button(hm.PanelInfoParent.transform, "BtnBackParent", "Quay lại", account.OnClickBack);
            Ui.Button(hm.PanelInfoParent.transform, "BtnCauHoiThuongGap", "Câu hỏi thường gặp", hm.CauHoiThuongGap);
            Ui.Button(hm.PanelInfoParent.transform, "BtnVeChungToi", "Về chương trình học", hm.VeChungToi);
            Ui.Button(hm.PanelInfoParent.transform, "BtnChinhSach", "Chính sách bảo mật", hm.OpenPolicy);
            Ui.Button(hm.PanelInfoParent.transform, "BtnChiaSe", "Chia sẻ ứng dụng", hm.ShareApp);
            Ui.Button(hm.PanelInfoParent.transform, "BtnHotline", "Gọi hotline", hm.PhoneCall);
            // The study-results page is a hidden child of the parent area, holding its three count
            // labels.
            account.panelKetQuaHocTap = Off("PanelKetQuaHocTap", hm.PanelInfoParent.transform);
            account.textSoBaiHoc = Ui.Label(account.panelKetQuaHocTap.transform, "SoBaiHoc", "");
            account.textSoTuVung = Ui.Label(account.panelKetQuaHocTap.transform, "SoTuVung", "");
            account.textSoMauCau = Ui.Label(account.panelKetQuaHocTap.transform, "SoMauCau", "");
            hm.PanelUpdatePopup = Off("PanelUpdatePopup");
            hm.popupJoinLiveClassNow = Off("PopupJoinLiveClassNow");
            // Loadding1 is made and then hidden, whereas Loadding2 in the unit panel is left
            // active.
            hm.Loadding1 = Ui.Image(home, "Loadding1", "loading").gameObject;
            hm.Loadding1.SetActive(false);
        }

        static void BuildPrefabs(HomeManager hm)
        {
            // a lesson on a bus: [0] connector (its [0] the "done" fill), [1] highlight, [2] the lesson
            var lesson = Prefab("Lesson");
            // The done fill starts hidden under the road image.
            var connector = Ui.Image(lesson.transform, "Connector", "road");
            Ui.Image(connector.transform, "Done", "road_done").gameObject.SetActive(false);
            // The highlight carries UniformModifier and EffectLeson and starts hidden.
            var highlight = Ui.Image(lesson.transform, "Highlight", "lesson_current").gameObject;
            highlight.AddComponent<UniformModifier>();
            highlight.AddComponent<EffectLeson>();
            highlight.SetActive(false);
            var lessonButton = Ui.Node(lesson.transform, "LessonButton", typeof(Image), typeof(Button));
            // LessonFields makes the button a Home_Lesson; the lesson template keeps the connector
            // and highlight around it.
            LessonFields(lessonButton, hm);
            hm.LessonPrefab = lesson;

            // The activity template is the lesson button alone, with no connector or highlight,
            // wired by the same LessonFields.
            var activity = Prefab("Activity", typeof(Image), typeof(Button));
            LessonFields(activity, hm);
            hm.LessonActivityPrefab = activity;

            // buses: [0] body: [0] car image, [1] unit name, [2] the lessons, [3] description
            hm.listCarUnitPrefab = new[] { "Bus3", "Bus4", "BusLong" }.Select(n =>
            {
                // Three bus templates, Bus3, Bus4 and BusLong, are built alike. Each gets
                // Home_Unit and a size of 1200 by 750.
                var bus = Prefab(n);
                var body = Ui.Node(bus.transform, "Body");
                var unit = bus.AddComponent<Home_Unit>();
                unit.mCarImage = Ui.Image(body.transform, "CarImage", "bus_body");
                unit.Name = Ui.Label(body.transform, "UnitName", "");
                // The lessons row carries a horizontal layout and is stored in the field named
                // "tranListLessions".
                Ui.Set(unit, "tranListLessions", Ui.Node(body.transform, "Lessons", typeof(HorizontalLayoutGroup)).transform);
                unit.Des = Ui.Label(body.transform, "UnitDes", "");
                bus.GetComponent<RectTransform>().sizeDelta = new Vector2(1200, 750);
                return bus;
            }).ToArray();

            // the activity kiosk: [0] body: [0] image, [1] title, [2] the activities, [3] roof
            var kiosk = Prefab("Kiosk");
            // The kiosk reuses Home_Unit but sets only mCarImage. Its title, activities and roof
            // are not kept in fields, and at 600 by 750 it is half a bus wide.
            var kbody = Ui.Node(kiosk.transform, "Body");
            var kunit = kiosk.AddComponent<Home_Unit>();
            kunit.mCarImage = Ui.Image(kbody.transform, "KioskImage", "kiosk_body");
            Ui.Label(kbody.transform, "Title", "Hoạt động");
            Ui.Node(kbody.transform, "Activities", typeof(HorizontalLayoutGroup));
            Ui.Image(kbody.transform, "Roof", "kiosk_roof");
            kiosk.GetComponent<RectTransform>().sizeDelta = new Vector2(600, 750);
            hm.listCarUniActivityPrefab = new[] { kiosk };

            // A level list's unit item: its click goes to ItemLevel.OnClickItemLevel, and its
            // title and content labels go to the same component.
            var item = Prefab("UnitItem", typeof(Image), typeof(Button));
            var itemLevel = item.AddComponent<ItemLevel>();
            item.GetComponent<Button>().onClick.AddListener(itemLevel.OnClickItemLevel);
            itemLevel.textTitle = Ui.TmpLabel(item.transform, "Title");
            itemLevel.textContent = Ui.TmpLabel(item.transform, "Content");
            hm.ItemListLevelPrefab = item;

            // the hand hint: [0..2] the rings it pulses (off until their turn), then the hand
            var hand = Prefab("Hand", typeof(CircleFingerAnimation));
            // Each ring uses the "ring" sprite at 0.3 scale. The hand icon, added after the loop,
            // is child 3.
            for (int i = 1; i <= 3; i++)
            {
                var ring = Ui.Add<UnityEngine.UI.ProceduralImage.ProceduralImage>(hand.transform, "Ring" + i);
                ring.sprite = Resources.Load<Sprite>("ring");
                ring.transform.localScale = new Vector3(0.3f, 0.3f, 1f);
                ring.gameObject.SetActive(false);
            }
            Ui.Image(hand.transform, "Icon", "hand");
            hm.bantayHuongDan = hand;
            // Target is a bare image template.
            hm.TargetLessonPrefab = Prefab("Target", typeof(Image));

            var intro = Prefab("Intro", typeof(Image));
            Ui.Label(intro.transform, "Text", "Chào mừng con! Chạm vào bài học đầu tiên để bắt đầu nhé.");
            // Closing hides the intro object instead of destroying it.
            Ui.Button(intro.transform, "BtnCloseIntro", "OK", () => intro.SetActive(false));
            hm.Intro = intro;

            // a part: [0] background, [1] the pulsed card, [2] its button with the lock over it; the stars
            var part = Prefab("Part");
            var hp = part.AddComponent<Home_Part>();
            hp.BgPart = Ui.Image(part.transform, "BgPart", "part_bg");
            hp.imgPart = Ui.Image(part.transform, "Card", "study-1");
            // The part's button calls OnclickPart; the name, number and level image follow as
            // further children.
            hp.btnPart = Ui.Button(part.transform, "BtnPart", null, hp.OnclickPart);
            hp.Name = Ui.Label(part.transform, "Name", "");
            hp.textNumber = Ui.Label(part.transform, "Number", "");
            hp.imgLevel = Ui.Image(part.transform, "ImgLevel", "part_level");
            hp.GachNgang = Ui.Image(part.transform, "GachNgang", "line").gameObject;
            hp.MuiTen = Ui.Image(part.transform, "MuiTen", "arrow").gameObject;
            // The lock is a button inside BtnPart, so it sits over the part's button and takes
            // clicks with OnClickBtnPartVisible.
            hp.PartVisible = Ui.Button(hp.btnPart.transform, "PartLock", null, hp.OnClickBtnPartVisible).gameObject;
            hp.PartVisible.GetComponent<Image>().sprite = Resources.Load<Sprite>("icon_lock");
            hp.BgStar = Ui.Image(part.transform, "BgStar", "star_bg").gameObject;
            hp.ImgComplete = Ui.Image(part.transform, "ImgComplete", "complete").gameObject;
            // The complete mark starts hidden.
            hp.ImgComplete.SetActive(false);
            hp.Star = Stars(part.transform);
            hm.PartPrefab = part;

            var userFree = Prefab("PopUpUserFree", typeof(Image), typeof(PanelPopUpUserFree));
            Ui.Label(userFree.transform, "Text", "Hôm nay con đã học đủ phần học mới. Hẹn con ngày mai, hoặc bố mẹ đăng ký VIP để học tiếp nhé!");
            // Closing destroys the popup object.
            Ui.Button(userFree.transform, "BtnClose", "Đóng", () => UnityEngine.Object.Destroy(userFree));
            hm.PanelPopUpUserFree = userFree;

            // the parent gate: root image, [0] the gate that scales away
            var gate = Prefab("PanelParentLock", typeof(Image));
            // PanelBoMe takes the question, answer input and message from the gate body. Confirm
            // and close go to OnClickXacNhan and OnClickClose.
            var boMe = gate.AddComponent<PanelBoMe>();
            var gateBody = Ui.Node(gate.transform, "Gate");
            boMe.textQuestion = Ui.Label(gateBody.transform, "Question", "");
            boMe.inputAnswer = Ui.Add<InputField>(gateBody.transform, "InputAnswer");
            boMe.textMessage = Ui.Label(gateBody.transform, "Message", "");
            Ui.Button(gateBody.transform, "BtnXacNhan", "Xác nhận", boMe.OnClickXacNhan);
            Ui.Button(gateBody.transform, "BtnCloseGate", "Đóng", boMe.OnClickClose);
            hm.PanelParentLock = gate;

            // a sticker topic: its icon and lock; its page lists the topic's stickers
            var sticker = Prefab("Sticker", typeof(Image));
            // The sticker template is an image with a lock child, handed to the topic as
            // stickerPrefab.
            Ui.Image(sticker.transform, "Lock", "icon_lock");
            var topic = Prefab("Topic", typeof(Image), typeof(Button));
            var ts = topic.AddComponent<TopicSticker>();
            topic.GetComponent<Button>().onClick.AddListener(ts.OnClickTopic);
            ts.textName = Ui.Label(topic.transform, "Name", "");
            ts.imgLock = Ui.Image(topic.transform, "TopicLock", "icon_lock").gameObject;
            ts.panelTopicDetail = Ui.Node(topic.transform, "TopicDetail");
            // The topic's detail page lives inside the topic and starts hidden; its back button
            // calls OnClickBackTopic.
            ts.panelTopicDetail.SetActive(false);
            ts.textNameTopic = Ui.Label(ts.panelTopicDetail.transform, "NameTopic", "");
            ts.imgBgTopicDetail = Ui.Image(ts.panelTopicDetail.transform, "BgTopic");
            ts.panelStickers = Ui.Node(ts.panelTopicDetail.transform, "Stickers");
            Ui.Button(ts.panelTopicDetail.transform, "BtnBackTopic", "Quay lại", ts.OnClickBackTopic);
            ts.stickerPrefab = sticker;
            hm.mStickerTopicPref = topic;

            // The report templates are built here, before the device and order templates, all
            // under the same holder.
            BuildReport(hm);

            var device = Prefab("Device");
            // A device row has its name labels and a delete button calling OnClickDeleteDevice.
            var dev = device.AddComponent<Device>();
            dev.nameDevice = Ui.Label(device.transform, "NameDevice", "");
            dev.deviceCurrent = Ui.Label(device.transform, "DeviceCurrent", "");
            dev.ButtonDelete = Ui.Button(device.transform, "BtnDelete", "Xoá", dev.OnClickDeleteDevice).gameObject;
            var devices = Prefab("PanelQuanLyThietBi");
            var qltb = devices.AddComponent<PanelQuanLyThietBi>();
            Ui.Label(devices.transform, "Title", "Thiết bị đã đăng nhập");
            // Device rows stack vertically in ListDevice.
            qltb.ParentDevice = Ui.Node(devices.transform, "ListDevice", typeof(VerticalLayoutGroup));
            qltb.DevicePrefab = device;
            Ui.Button(devices.transform, "BtnCloseDevices", "Đóng", qltb.OnClickDestroyPanel);
            // Both templates go to the PanelAccountDetail that BuildOtherPanels put on the parent
            // area.
            hm.PanelInfoParent.GetComponent<PanelAccountDetail>().PanelQuanLyThietBiPrefab = devices;
            // OrderPage.Build receives the holder itself, which the earlier Prefab calls in this
            // method have already created.
            hm.PanelInfoParent.GetComponent<PanelAccountDetail>().PanelDangKyMuaPrefab = OrderPage.Build(prefabs);

            // The report variant of a part has a lock image, a hidden complete mark and the same
            // Stars group a part has.
            var report = Prefab("PartReport");
            var pr = report.AddComponent<PartReport>();
            Ui.Image(report.transform, "Bg", "part_bg");
            Ui.Button(report.transform, "BtnReport", "Kết quả", pr.OnclickPartReport);
            pr.textNumber = Ui.Label(report.transform, "Number", "");
            pr.btnVisible = Ui.Image(report.transform, "ReportLock", "icon_lock").gameObject;
            pr.imgComplete = Ui.Image(report.transform, "ImgComplete", "complete").gameObject;
            pr.imgComplete.SetActive(false);
            pr.Star = Stars(report.transform);
            hm.PartReportPrefab = report;

            var warning = Prefab("PopupWarningKQHT");
            var canhBao = warning.AddComponent<PanelPopUpCanhBaoHocTap>();
            Ui.Label(warning.transform, "Text", "Con chưa học xong bài này. Con có muốn rời đi không?");
            Ui.Button(warning.transform, "BtnRoiDi", "Rời đi", canhBao.OnClickRoiDi);
            // The second button only calls DestroyObject; the first goes to OnClickRoiDi.
            Ui.Button(warning.transform, "BtnHocTiep", "Học tiếp", canhBao.DestroyObject);
            hm.PanelPopupWarrningKQHTPrefab = warning;

            // The general notice goes to HomeManager and, below, to both lesson templates.
            var thongBao = ThongBao(Prefab("PopUpThongBao"));
            hm.PanelPopUpPanelThongBao = thongBao;
            // a locked part opens its own notice, its message face on (the code turns on no face)
            var partNotice = ThongBao(Prefab("PopUpPartLock")).GetComponent<PanelPopUpThongBaoUnLock>();
            // The separate part-lock notice has popUp1 switched on and its default text replaced.
            // It is given to the part template's Home_Part.
            partNotice.popUp1.SetActive(true);
            partNotice.textPopUp1.text = "Con hãy học xong phần trước để mở khoá phần này nhé!";
            hp.PanelPopUpPanelThongBao = partNotice.gameObject;

            // This popup sends a locked lesson to the library, with a close button and a
            // to-library button.
            var toCategory = Prefab("PopUpToCategory");
            var notify = toCategory.AddComponent<CategoryPopUpNotifyLocked>();
            Ui.Label(toCategory.transform, "Text", "Bài học này đang khoá. Con hãy vào Thư viện để học thêm nhé!");
            Ui.Button(toCategory.transform, "BtnClose", "Đóng", notify.OnClickClosePanel);
            Ui.Button(toCategory.transform, "BtnToCategory", "Vào Thư viện", notify.OnClickToCategory);
            // Both lesson templates, the bus lesson's button and the activity, get the same notice
            // and the same library popup.
            foreach (var l in new[] { lessonButton, activity })
            {
                l.GetComponent<Home_Lesson>().PanelPopUpPanelThongBao = thongBao;
                l.GetComponent<Home_Lesson>().panelToCategory = toCategory;
            }
        }

        /// <summary>Makes the object the notice prefab (PanelPopUpThongBaoUnLock): popUp1 for a message, popUp2 for a VIP-only lesson.</summary>
        internal static GameObject ThongBao(GameObject thongBao)
        {
            // Adds the notice component to the given object and builds both faces inside it; the
            // same object is returned.
            var tb = thongBao.AddComponent<PanelPopUpThongBaoUnLock>();
            tb.popUp1 = Ui.Node(thongBao.transform, "PopUp1");
            // Both faces start hidden. popUp1's text is a default that callers may overwrite, as
            // the part-lock notice does.
            tb.popUp1.SetActive(false);
            tb.textPopUp1 = Ui.Label(tb.popUp1.transform, "Text", "Con hãy học xong bài trước để mở khoá bài này nhé!");
            Ui.Button(tb.popUp1.transform, "BtnClose", "Đóng", tb.OnClickClose);
            tb.popUp2 = Ui.Node(thongBao.transform, "PopUp2");
            Ui.Label(tb.popUp2.transform, "Text", "Bài học này dành cho tài khoản VIP. Bố mẹ hãy đăng ký để mở khoá cho con nhé!");
            // Each face has its own close button, and both call OnClickClose.
            Ui.Button(tb.popUp2.transform, "BtnClose", "Đóng", tb.OnClickClose);
            tb.popUp2.SetActive(false);
            return thongBao;
        }

        /// <summary>The lesson report and what shows after it.</summary>
        static void BuildReport(HomeManager hm)
        {
            // This local helper makes a hidden node under the given parent.
            GameObject Off(Transform parent, string name)
            {
                var g = Ui.Node(parent, name);
                g.SetActive(false);
                return g;
            }
            // Makes n hidden stars named Star1 to Starn: 3 for the overall rating and 5 for each
            // skill section.
            GameObject[] StarRow(Transform parent, int n) => Enumerable.Range(1, n).Select(i =>
            {
                var st = Ui.Image(parent, "Star" + i, "star").gameObject;
                st.SetActive(false);
                return st;
            }).ToArray();

            // A listening row has content and point labels.
            var line = Prefab("LineReport");
            Ui.Label(line.transform, "Content", "");
            Ui.Label(line.transform, "Point", "");
            // A speaking row adds a mic icon and a listen button that calls
            // ButtonPhatAmChuan.OnClickPhatAm.
            var speakLine = Prefab("LineSpeakReport");
            Ui.Label(speakLine.transform, "Content", "");
            Ui.Label(speakLine.transform, "Point", "");
            Ui.Image(speakLine.transform, "Icon", "icon_mic");
            var listenBtn = Ui.Node(speakLine.transform, "BtnListen", typeof(Image), typeof(Button));
            var phatAm = listenBtn.AddComponent<ButtonPhatAmChuan>();
            listenBtn.GetComponent<Button>().onClick.AddListener(phatAm.OnClickPhatAm);

            var report = Prefab("PanelLessonReport", typeof(Image));
            // The "LessonReport" tag must be declared in the project.
            report.tag = "LessonReport";
            var r = report.AddComponent<PanelLessonReport>();
            r.imgAvarta = Ui.Image(report.transform, "Avatar", "avatar").gameObject;
            r.textTitleLesson = Ui.Label(report.transform, "TitleLesson", "");
            r.textNgayHoc = Ui.Label(report.transform, "NgayHoc", "");
            r.textKhen = Ui.Label(report.transform, "Khen", "");
            r.listStar = StarRow(Ui.Node(report.transform, "Stars").transform, 3);
            r.textNumberTuVung = Ui.Label(report.transform, "SoTuVung", "");
            r.textNumberMauCau = Ui.Label(report.transform, "SoMauCau", "");
            r.textNumberSoSanh = Ui.Label(report.transform, "XepHang", "");
            r.textDaHoc = Ui.Label(report.transform, "DaHoc", "");
            r.textLevel = Ui.Label(report.transform, "Level", "");
            r.sliderHoc = Ui.Node(report.transform, "SliderHoc");
            Ui.Add<UnityEngine.UI.ProceduralImage.ProceduralImage>(r.sliderHoc.transform, "Fill");
            r.scrRect = Ui.Add<ScrollRect>(report.transform, "Scroll");
            // Listen, Speaking, Reading and Writing all start hidden under the scroll. Listen,
            // Reading and Writing have a Rows parent for their lines; Speaking has only its stars.
            r.Listen = Off(r.scrRect.transform, "Listen");
            r.ListenParent = Ui.Node(r.Listen.transform, "Rows");
            r.listStarListen = StarRow(r.Listen.transform, 5);
            r.Speaking = Off(r.scrRect.transform, "Speaking");
            r.listStarSpeak = StarRow(r.Speaking.transform, 5);
            r.Reading = Off(r.scrRect.transform, "Reading");
            r.ReadParent = Ui.Node(r.Reading.transform, "Rows");
            r.listStarRead = StarRow(r.Reading.transform, 5);
            r.Writing = Off(r.scrRect.transform, "Writing");
            r.WriteParent = Ui.Node(r.Writing.transform, "Rows");
            r.listStarWrite = StarRow(r.Writing.transform, 5);
            // Titles are added after the stars, so each is the last child of its section.
            r.textListenVn = Ui.Label(r.Listen.transform, "Title", "Nghe").gameObject;
            r.textSpeakingVn = Ui.Label(r.Speaking.transform, "Title", "Nói").gameObject;
            r.textReadingVn = Ui.Label(r.Reading.transform, "Title", "Đọc").gameObject;
            r.textWritingVn = Ui.Label(r.Writing.transform, "Title", "Viết").gameObject;
            r.LineListenReport = line;
            r.LineSpeakReport = speakLine;
            // The share button has no label and carries two hidden children, Vi and En.
            r.btnKhoeNgay = Ui.Button(report.transform, "BtnKhoeNgay", null, r.OnClickKhoeNgay).gameObject;
            Off(r.btnKhoeNgay.transform, "Vi");
            Off(r.btnKhoeNgay.transform, "En");
            // The bottom bar holds the start-course and connect-teacher buttons.
            r.BottomBanGiaoVu = Ui.Node(report.transform, "BottomBanGiaoVu");
            Ui.Button(r.BottomBanGiaoVu.transform, "BtnBatDauKhoaHoc", "Bắt đầu khoá học", r.OnClickBatDauKhoaHoc);
            Ui.Button(r.BottomBanGiaoVu.transform, "BtnKetNoiGiaoVien", "Kết nối giáo viên", r.OnClickKetNoiGiaoVien);
            Ui.Button(report.transform, "BtnBackReport", "Quay lại", r.OnBackLessonReport);
            // The same template serves as both the lesson report and the PanelCuoikyReportPrefab.
            hm.PanelLessonReportPrefab = report;
            hm.PanelCuoikyReportPrefab = report;

            // Both popups destroy themselves on close.
            var addSticker = Prefab("PanelAddSticker", typeof(Image));
            Ui.Label(addSticker.transform, "Text", "Con nhận được một sticker mới! Hãy xem trong sách sticker nhé.");
            Ui.Button(addSticker.transform, "BtnCloseAddSticker", "Đóng", () => UnityEngine.Object.Destroy(addSticker));
            hm.PanelAddStickerPrefab = addSticker;
            var rate = Prefab("PanelRateApp", typeof(Image));
            Ui.Label(rate.transform, "Text", "Bố mẹ có hài lòng với ứng dụng không?");
            Ui.Button(rate.transform, "BtnCloseRate", "Đóng", () => UnityEngine.Object.Destroy(rate));
            hm.PanelRateAppPrefab = rate;
        }

        /// <summary>Stars: [0] background, [1] the three stars (hidden until earned).</summary>
        static GameObject Stars(Transform parent)
        {
            // The three stars and their Stars container all start hidden, so showing an earned
            // star takes turning on the container as well.
            var star = Ui.Node(parent, "Star");
            Ui.Image(star.transform, "StarBg", "star_bg");
            var three = Ui.Node(star.transform, "Stars");
            for (int i = 1; i <= 3; i++) Ui.Image(three.transform, "Star" + i, "star").gameObject.SetActive(false);
            three.SetActive(false);
            return star;
        }

        static void LessonFields(GameObject button, HomeManager hm)
        {
            var hl = button.AddComponent<Home_Lesson>();
            // The click goes to OnClickLesson, and imgLesson is the button's own image.
            button.GetComponent<Button>().onClick.AddListener(hl.OnClickLesson);
            hl.imgLesson = button.GetComponent<Image>();
            hl.nameLesson = Ui.Label(button.transform, "NameLesson", "");
            hl.DesLesson = Ui.Label(button.transform, "DesLesson", "");
            hl.LockAndStar = Ui.Node(button.transform, "LockAndStar");
            hl.StarEnable = Ui.Node(hl.LockAndStar.transform, "StarEnable");
            // Three hidden stars sit inside StarEnable, which is itself hidden, all under
            // LockAndStar.
            for (int i = 1; i <= 3; i++) Ui.Image(hl.StarEnable.transform, "Star" + i, "star").gameObject.SetActive(false);
            hl.StarEnable.SetActive(false);
            // The lock is a button beside StarEnable under LockAndStar, using the icon_lock sprite
            // and OnClickLessonUnLock as its handler.
            Ui.Button(hl.LockAndStar.transform, "Lock", null, hl.OnClickLessonUnLock).GetComponent<Image>().sprite = Resources.Load<Sprite>("icon_lock");
            // The lock-or-phone image shows icon_phone and starts hidden.
            hl.lockOrPhone = Ui.Image(button.transform, "LockOrPhone", "icon_phone").gameObject;
            hl.lockOrPhone.SetActive(false);
        }
    }
}
