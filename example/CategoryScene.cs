// The host's part: the "Categories" scene (the library of videos, stories and game topics: the rows of
// each type, the paged list of one category, the games of a topic) with the tiles it instantiates, and
// the "CategoryDetail" scene where one item downloads and plays.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.ProceduralImage;

namespace Example
{
    /// <summary>
    /// Builds the library scene and the detail scene by assembling their hierarchies in code and
    /// pointing each component's fields at the objects it reads. The components wired here drive
    /// the screens.
    /// </summary>
    public static class CategoryScene
    {
        /// <summary>
        /// Everything hangs under a root that stays inactive until the last line. CategoryManager
        /// and the panel controllers therefore get their Awake only after every field below is
        /// assigned; activating earlier would let them wake with unset references.
        /// </summary>
        public static void Build()
        {
            // Templates live under this holder, which is switched off so they never show or run.
            // The templates themselves stay active, so a clone moved under a visible parent shows
            // at once.
            var prefabs = Ui.Node(null, "Prefabs").transform;
            prefabs.gameObject.SetActive(false);

            var root = Ui.Node(null, "CategoryCanvas", typeof(Canvas), typeof(CanvasScaler));
            root.SetActive(false);
            // Unity raises an error when a tag is not declared in the project's tag list, so
            // "PopupRoot" must exist there.
            root.tag = "PopupRoot";
            var manager = root.AddComponent<CategoryManager>();
            var loader = root.AddComponent<LoadCategoryItem>();
            loader.Canvas = root.GetComponent<CanvasScaler>();
            // The notice is built under this scene's own holder by the same routine Home uses, so
            // the library keeps its own copy of the notice template.
            loader.PopUp = HomeScene.ThongBao(Ui.Node(prefabs, "PopUpThongBao"));

            // Shown when the library is empty; it starts hidden, and its button and the list's
            // back button both call the same OnClickBack.
            manager.panelBackToHome = Ui.Node(root.transform, "PanelBackToHome");
            Ui.Label(manager.panelBackToHome.transform, "Text", "Thư viện chưa có bài nào, con quay lại nhé!");
            Ui.Button(manager.panelBackToHome.transform, "BtnBackHome", "Về trang chủ", manager.OnClickBack);
            manager.panelBackToHome.SetActive(false);

            // One gift object is handed to both tile templates, so every clone of either tile
            // refers to this same template.
            var gift = Ui.Node(prefabs, "Gift", typeof(Animator));
            Ui.Image(gift.transform, "GiftImage", "category_gift");
            // The two tile templates come from the same routine and differ only in name.
            var itemVideoAndStory = Tile(prefabs, "ItemVideoAndStory", gift);
            var itemGame = Tile(prefabs, "ItemGame", gift);
            // The "show all" tile is a bare CategoryItem with none of the status, title or
            // duration fields Tile sets. Its click goes to OnClickShowFullDetailBtn instead of
            // OnClickItemButton.
            var itemShowDetail = Ui.Node(prefabs, "ItemShowDetail", typeof(Image), typeof(Button));
            var showDetail = itemShowDetail.AddComponent<CategoryItem>();
            Ui.Label(itemShowDetail.transform, "Text", "Xem tất cả");
            itemShowDetail.GetComponent<Button>().onClick.AddListener(showDetail.OnClickShowFullDetailBtn);

            // the rows of each type
            var list = Ui.Node(root.transform, "ListDefault", typeof(Image)).AddComponent<PanelCategoryListController>();
            // ListDefault is left active while the detail and game-unit panels start hidden, so
            // the rows of each type are what the canvas shows first.
            manager.listDefault = list;
            list.banner = Ui.Image(list.transform, "Banner").gameObject;
            // Both sprite lists are indexed by type number, the same 1, 2, 3 passed to
            // OnClickBtnCtgType and to Rows. For example, the story tab's type 2 picks the sprite
            // loaded from "category_bg_story".
            list.imageBgCategoryType = Sprites("category_bg");
            list.imageBannerCategoryType = Sprites("category_banner");
            list.btnVideo = Tab(list.transform, "BtnVideo", "Video", () => manager.OnClickBtnCtgType(1));
            list.btnStory = Tab(list.transform, "BtnStory", "Truyện", () => manager.OnClickBtnCtgType(2));
            list.btnGame = Tab(list.transform, "BtnGame", "Trò chơi", () => manager.OnClickBtnCtgType(3));
            // Each type gets its own rows object, but all three share the same three tile
            // templates.
            list.typeVideo = Rows(list.transform, "TypeVideo", 1, itemVideoAndStory, itemGame, itemShowDetail);
            list.typeStory = Rows(list.transform, "TypeStory", 2, itemVideoAndStory, itemGame, itemShowDetail);
            list.typeGame = Rows(list.transform, "TypeGame", 3, itemVideoAndStory, itemGame, itemShowDetail);
            Ui.Button(list.transform, "BtnBack", "Về trang chủ", manager.OnClickBack);

            // all items of one category, by pages
            var detailGo = Ui.Node(root.transform, "DetailList");
            detailGo.SetActive(false);
            var detail = detailGo.AddComponent<PanelCategoryDetailListController>();
            manager.detailList = detail;
            detail.title = Ui.TmpLabel(detailGo.transform, "Title");
            // ScrollCommon receives video and story tiles cloned from itemCommon, and ScrollGame
            // receives game tiles from itemGame. Each contentReal field points at its view's
            // content.
            detail.scrollViewCommon = Scroll(detailGo.transform, "ScrollCommon");
            detail.contentRealCommon = detail.scrollViewCommon.content.gameObject;
            detail.scrollViewGame = Scroll(detailGo.transform, "ScrollGame");
            detail.contentRealGame = detail.scrollViewGame.content.gameObject;
            detail.itemCommon = itemVideoAndStory;
            detail.itemGame = itemGame;
            // Each scroll view has its own previous/next pair, yet all four buttons call the same
            // OnClickNextDetail: true steps forward, false steps back.
            detail.itemPreviousCommon = Ui.Button(detailGo.transform, "BtnPreviousCommon", "<", () => detail.OnClickNextDetail(false)).gameObject;
            detail.itemNextCommon = Ui.Button(detailGo.transform, "BtnNextCommon", ">", () => detail.OnClickNextDetail(true)).gameObject;
            detail.itemPreviousGames = Ui.Button(detailGo.transform, "BtnPreviousGames", "<", () => detail.OnClickNextDetail(false)).gameObject;
            detail.itemNextGames = Ui.Button(detailGo.transform, "BtnNextGames", ">", () => detail.OnClickNextDetail(true)).gameObject;
            detail.txtPage = Ui.TmpLabel(detailGo.transform, "TxtPage");
            Ui.Button(detailGo.transform, "BtnBackDetail", "Quay lại", detail.OnClickBack);

            // the games of a game topic
            var unitGo = Ui.Node(root.transform, "ListGameUnit");
            unitGo.SetActive(false);
            var unit = unitGo.AddComponent<PanelCategoryListGameUnitController>();
            manager.listGameUnit = unit;
            unit.title = Ui.TmpLabel(unitGo.transform, "Title");
            unit.scrollViewGame = Scroll(unitGo.transform, "ScrollGame");
            // The loading image and the retry box both start hidden; retry's button calls
            // OnClickRetry on the same controller.
            unit.loading = Ui.Image(unitGo.transform, "Loading", "loading").gameObject;
            unit.loading.SetActive(false);
            unit.retry = Ui.Node(unitGo.transform, "Retry");
            Ui.Label(unit.retry.transform, "Text", "Chưa tải được trò chơi, con thử lại nhé!");
            Ui.Button(unit.retry.transform, "BtnRetry", "Thử lại", unit.OnClickRetry);
            unit.retry.SetActive(false);
            // The game-unit tile is made inline rather than by Tile: it has no status, title or
            // gift, and its click calls OnClickItemGame.
            var gameTile = Ui.Node(prefabs, "ItemGameUnit", typeof(Image), typeof(Button));
            var game = gameTile.AddComponent<CategoryItemGameUnit>();
            gameTile.GetComponent<Button>().onClick.AddListener(game.OnClickItemGame);
            unit.itemGame = gameTile;
            Ui.Button(unitGo.transform, "BtnBackGameUnit", "Quay lại", unit.OnClickBack);
            // Activating the root last runs the Awake of every component added above, now that
            // their references are set.
            root.SetActive(true);
        }

        /// <summary>A tile: thumbnail, learned mark, title and (for videos) duration; its click opens it.</summary>
        static GameObject Tile(Transform prefabs, string name, GameObject gift)
        {
            var tile = Ui.Node(prefabs, name, typeof(Image), typeof(Button));
            var item = tile.AddComponent<CategoryItem>();
            item.imageStatus = Ui.Add<ProceduralImage>(tile.transform, "Status");
            // Index 0 is the not-learned icon and index 1 the learned one; the status starts on
            // index 0.
            item.spriteStatusLearnedOrNot = new List<Sprite> { Resources.Load<Sprite>("icon_not_learned"), Resources.Load<Sprite>("icon_learned") };
            item.imageStatus.sprite = item.spriteStatusLearnedOrNot[0];
            item.title = Ui.TmpLabel(Ui.Node(tile.transform, "TitleBox").transform, "Title");
            // The duration label sits inside a box that starts hidden. Unity does not draw a child
            // while its parent is inactive, so showing a duration takes turning on the box, not
            // just the label.
            var durationBox = Ui.Node(tile.transform, "DurationBox");
            item.durationVideo = Ui.TmpLabel(durationBox.transform, "Duration");
            durationBox.SetActive(false);
            item.giftAnim = gift;
            tile.GetComponent<Button>().onClick.AddListener(item.OnClickItemButton);
            return tile;
        }

        /// <summary>The tab of a type: its highlight (child 0), its animated icon and its label.</summary>
        static GameObject Tab(Transform parent, string name, string label, UnityEngine.Events.UnityAction onClick)
        {
            var tab = Ui.Node(parent, name, typeof(Image), typeof(Button));
            // The highlight starts hidden; the icon below carries an Animator with no controller
            // assigned here.
            Ui.Image(tab.transform, "Selected", "tab_selected").gameObject.SetActive(false);
            Ui.Node(tab.transform, "Icon", typeof(Animator));
            Ui.Label(tab.transform, "Text", label);
            tab.GetComponent<Button>().onClick.AddListener(onClick);
            return tab;
        }

        /// <summary>The rows of one type: each row's name (child 0) and its tiles.</summary>
        static GameObject Rows(Transform parent, string name, int type, GameObject itemVideoAndStory, GameObject itemGame, GameObject itemShowDetail)
        {
            var rows = Ui.Node(parent, name);
            // The type number matches the tab and sprite indices: 1 video, 2 story, 3 game.
            var c = rows.AddComponent<CategoryControllerByType>();
            c.categoryType = type;
            c.scrollVer = rows.AddComponent<ScrollRect>();
            c.listChildScrollHor = new List<ScrollRect>();
            // Exactly four rows, Row1 to Row4, each a horizontal scroll, so a type has room for
            // four named rows.
            for (int i = 1; i <= 4; i++)
            {
                var row = Scroll(rows.transform, "Row" + i);
                // Scroll has already made the Content child, so the name label comes second and is
                // moved to the front: Name becomes child 0 and Content child 1.
                Ui.TmpLabel(row.transform, "Name").transform.SetAsFirstSibling();
                // Every row starts hidden, and so does the whole type object at the end.
                row.gameObject.SetActive(false);
                c.listChildScrollHor.Add(row);
            }
            c.itemVideoAndStory = itemVideoAndStory;
            c.itemGame = itemGame;
            c.itemShowDetail = itemShowDetail;
            rows.SetActive(false);
            return rows;
        }

        static ScrollRect Scroll(Transform parent, string name)
        {
            var scroll = Ui.Add<ScrollRect>(parent, name);
            // Content carries a HorizontalLayoutGroup, so clones placed under it line up left to
            // right. The cast holds because a layout group requires a RectTransform on its object.
            scroll.content = (RectTransform)Ui.Node(scroll.transform, "Content", typeof(HorizontalLayoutGroup)).transform;
            return scroll;
        }

        /// <summary>The sprites of types 1 to 3 (index 0 is unused).</summary>
        static List<Sprite> Sprites(string name)
        {
            // The null at index 0 makes the list index equal the type number.
            // Sprites("category_banner") gives [null, category_banner_video,
            // category_banner_story, category_banner_game].
            var list = new List<Sprite> { null };
            // Resources.Load returns null for a missing sprite, so a missing file leaves a null at
            // its index instead of failing here.
            foreach (var type in new[] { "video", "story", "game" }) list.Add(Resources.Load<Sprite>(name + "_" + type));
            return list;
        }

        /// <summary>The item being played: its download, its game (a pack's mini game or story, or a video) and the pause panel.</summary>
        public static void BuildDetail()
        {
            // This holder is separate from Build's, so the detail scene keeps its own templates.
            var prefabs = Ui.Node(null, "Prefabs").transform;
            prefabs.gameObject.SetActive(false);

            var managerGo = Ui.Node(null, "DetailManager");
            managerGo.SetActive(false);
            var detail = managerGo.AddComponent<CategoryDetailController>();
            var loader = managerGo.AddComponent<CategoryDetailLoader>();
            // The controller and the loader reference each other both ways; the loader's
            // DetailController and gameplayController are the same object.
            detail.loadingPanelController = loader;
            loader.DetailController = detail;
            loader.gameplayController = detail;
            detail.customSpeechRecognizer = managerGo.AddComponent<CustomSpeechRecognizer>();

            // The detail controller and its loader go where GameScene.Canvas expects a
            // StatusManagerWhilePlayingGame and a LoadingPanelController. The game root, pause and
            // skip buttons, loading panel, camera and video texture are therefore wired as in the
            // game scene.
            var canvas = GameScene.Canvas("DetailCanvas", detail, loader);
            // ExtraPlaceholder is made at the scene root, outside the canvas.
            detail.mExtraPlaceholder = Ui.Node(null, "ExtraPlaceholder");

            var quit = Ui.Node(prefabs, "PanelQuit", typeof(Canvas));
            quit.tag = "PanelQuit";
            var quitPanel = quit.AddComponent<CategoryQuitPanel>();
            Ui.Label(quit.transform, "Text", "Con có muốn dừng không?");
            // The quit buttons get no listener here; the panel receives them as ContinueButton and
            // QuitButton. The game scene's quit panel, by contrast, gets its handlers in place.
            quitPanel.ContinueButton = Ui.Button(quit.transform, "BtnContinue", "Tiếp tục", null);
            quitPanel.QuitButton = Ui.Button(quit.transform, "BtnQuit", "Thoát", null);
            detail.panelQuitPrefab = quit;

            // Reuses the game scene's video template, the registered pack assets and the speech
            // input placed on this canvas.
            GameScene.Games(prefabs, canvas, detail);
            managerGo.SetActive(true);
        }
    }
}
