// The host's part: the VIP order page prefab (RegisterPanelCtrl) that the parent area opens: its video,
// the bodies of each layout, the order forms with their confirmation and success screens, the
// keep-user popup and the order notices.
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace Example
{
    /// <summary>
    /// Builds the VIP order page in code instead of loading a prefab. Build creates the panel and
    /// its popups, and Form makes each order form with its own confirmation and success screens.
    /// </summary>
    public static class OrderPage
    {
        /// <summary>
        /// Creates the page under prefabs, adds RegisterPanelCtrl and fills its fields in
        /// dependency order. The scroll rect must exist before the bodies, the bodies and bottom
        /// containers before the forms placed in them, and the register popup before the detail
        /// popup that points to it. Returns the root page object.
        /// </summary>
        public static GameObject Build(Transform prefabs)
        {
            var page = Ui.Node(prefabs, "PanelDangKyMua", typeof(Image));
            var p = page.AddComponent<RegisterPanelCtrl>();
            // The video node holds the VideoPlayer, a play icon and a full button that calls
            // OnClickVideo.
            p.mVideoPlayer = Ui.Node(page.transform, "Video", typeof(VideoPlayer));
            Ui.Image(p.mVideoPlayer.transform, "PlayIcon", "icon_play");
            Ui.Button(p.mVideoPlayer.transform, "BtnVideo", null, p.OnClickVideo);
            // Tuning values the panel reads: autoplay on, limits of -100 and 600, and a scroll
            // speed of 1000, stored as given.
            p.mIsAutoPlayVideo = true;
            p.mLimitUpVideo = -100;
            p.mLimitDownVideo = 600;
            p.mAutoScrollSpd = 1000;
            // The MyScrollRect component and its GameObject go into two separate fields, so both
            // need setting.
            p.scrollRect = Ui.Add<MyScrollRect>(page.transform, "Scroll");
            p.mScrollRect = p.scrollRect.gameObject;
            // The viewport is sized to 1080 by 1200.
            Ui.Node(p.scrollRect.transform, "Viewport").GetComponent<RectTransform>().sizeDelta = new Vector2(1080, 1200);

            // Makes one layout body inside the scroll area with a text label and leaves it
            // inactive. All three bodies start hidden, so none shows until the panel turns one on.
            GameObject Body(string name, string text)
            {
                var b = Ui.Node(p.scrollRect.transform, name);
                Ui.Label(b.transform, "Text", text);
                b.SetActive(false);
                return b;
            }
            p.mBodyOLD = Body("BodyOld", "Gói VIP: học không giới hạn tất cả bài học");
            p.mBodyNEWChangeTopImage = Body("BodyTopImage", "Gói VIP: học không giới hạn tất cả bài học");
            // Both top-image bodies get a child named TopImage with the same sprite key. The panel
            // keeps a separate field for each.
            p.mImageBodyNEWChangeTopImage = Ui.Image(p.mBodyNEWChangeTopImage.transform, "TopImage", "vip_top");
            p.mBodyNEWNotice = Body("BodyNotice", "Gói VIP: học không giới hạn tất cả bài học");
            p.mImageNewNotice = Ui.Image(p.mBodyNEWNotice.transform, "TopImage", "vip_top");
            p.mBottomOLD = Ui.Node(page.transform, "BottomOld");
            p.mBottomNEW_Notice = Ui.Node(page.transform, "BottomNotice");
            // The bottom containers also start hidden, along with the forms that will sit inside
            // them.
            p.mBottomOLD.SetActive(false);
            p.mBottomNEW_Notice.SetActive(false);
            // The three inline forms are built with popup false, so each gets the panel reference.
            // FormTopImage sits inside its body, while the other two sit in bottom containers.
            p.mBottomCore = Form(p.mBottomOLD.transform, "FormCore", false, p);
            p.mBottomChangeImage = Form(p.mBodyNEWChangeTopImage.transform, "FormTopImage", false, p);
            p.mBottomNotice = Form(p.mBottomNEW_Notice.transform, "FormNotice", false, p);
            Ui.Button(page.transform, "BtnDetail", "Xem chi tiết", p.OnShowDetailPopup);
            // The lambda passes "Button" as the source argument, while the detail and close
            // buttons call their handlers directly.
            Ui.Button(page.transform, "BtnOpenRegister", "Đăng ký ngay", () => p.OnShowRegisterPopup("Button"));
            Ui.Button(page.transform, "BtnQuitOrder", "Đóng", p.OnQuit);

            // The popup form is built with popup true, so it gets no panel reference and has a
            // close button. Only its GameObject is stored.
            p.mRegisterPopup = Form(page.transform, "RegisterPopup", true, p).gameObject;
            // The detail popup needs the register popup object, which is why that popup is built
            // first.
            var detail = Ui.Node(page.transform, "DetailPopup").AddComponent<DetailPopupCtrl>();
            detail.mRegisterPopup = p.mRegisterPopup;
            Ui.Label(detail.transform, "Text", "Gói VIP 12 tháng: mở khoá toàn bộ bài học, sách sticker và lớp học trực tuyến.");
            Ui.Button(detail.transform, "BtnDetailRegister", "Đăng ký", detail.OnOpenRegister);
            Ui.Button(detail.transform, "BtnDetailClose", "Đóng", detail.OnClose);
            p.mDetailPopup = detail.gameObject;
            var keep = Ui.Node(page.transform, "KeepUserPopup").AddComponent<KeepUserPopupCtrl>();
            Ui.Label(keep.transform, "Text", "Bố mẹ ơi, ưu đãi chỉ còn hôm nay! Bố mẹ có muốn đăng ký cho con không?");
            Ui.Button(keep.transform, "BtnKeepContinue", "Đăng ký", keep.ContinueProcess);
            Ui.Button(keep.transform, "BtnKeepClose", "Để sau", keep.OnClose);
            p.mKeepUserPopup = keep.gameObject;
            // KeepUserOld is left active and KeepUserNew is hidden. These are separate from the
            // KeepUserPopup controller built above.
            p.mKeepUserOLD = Ui.Node(page.transform, "KeepUserOld");
            p.mKeepUserNEW = Ui.Node(page.transform, "KeepUserNew");
            p.mKeepUserNEW.SetActive(false);

            // The notice needs an Animator, which is added when the node is created, before
            // PopupNoticeCtrls is added.
            var notice = Ui.Node(page.transform, "PopupNotice", typeof(Animator));
            var n = notice.AddComponent<PopupNoticeCtrls>();
            // The notice's text labels and animator are assigned by field name through Ui.Set, not
            // by direct assignment.
            Ui.Set(n, "txtName", Ui.TmpLabel(notice.transform, "Name"));
            Ui.Set(n, "txtTime", Ui.TmpLabel(notice.transform, "Time"));
            Ui.Set(n, "txtAlert", Ui.TmpLabel(notice.transform, "Alert"));
            Ui.Set(n, "animator", notice.GetComponent<Animator>());
            notice.SetActive(false);
            p.mPopupNotice = notice;
            return page;
        }

        /// <summary>An order form: name, phone, address with their errors, a countdown, the confirmation and success screens.</summary>
        static RegisterPopupCtrl Form(Transform parent, string name, bool popup, RegisterPanelCtrl panel)
        {
            // Creates the form node under parent and adds RegisterPopupCtrl. Every field below is
            // filled on that controller.
            var f = Ui.Node(parent, name).AddComponent<RegisterPopupCtrl>();
            f.mIsPopup = popup;
            // Only inline forms get the panel reference. Popup forms leave mStaticRegisterPanel
            // unset.
            if (!popup) f.mStaticRegisterPanel = panel;
            f.mMainObj = Ui.Node(f.transform, "Main");
            f.mInputName = Ui.Add<InputField>(f.mMainObj.transform, "InputName");
            f.mInputPhone = Ui.Add<InputField>(f.mMainObj.transform, "InputPhone");
            f.mInputAddress = Ui.Add<InputField>(f.mMainObj.transform, "InputAddress");
            f.mErrorText = Errors(f.mMainObj.transform, "Vui lòng nhập họ tên", "Vui lòng nhập số điện thoại", "Vui lòng nhập địa chỉ");
            // The countdown label is stored as its GameObject, not as a text component.
            f.mCountDownTxt = Ui.TmpLabel(f.mMainObj.transform, "CountDown").gameObject;
            Ui.Button(f.mMainObj.transform, "BtnRegister", "Đặt hàng", f.OnRegister);
            // Only the popup form gets a close button. Inline forms stay on the page.
            if (popup) Ui.Button(f.mMainObj.transform, "BtnCloseForm", "Đóng", f.OnClose);

            // the popup form hides itself on an accepted order: its confirmation and success sit beside it
            var screens = popup ? parent : f.transform;
            // The confirmation is built with its own two inputs and error labels, separate from
            // the form's name, phone and address fields.
            var confirm = Ui.Node(screens, "Confirmation").AddComponent<RewardConfirmationPopup>();
            confirm.mMainObj = Ui.Node(confirm.transform, "Main");
            Ui.Label(confirm.mMainObj.transform, "Text", "Bố mẹ xác nhận lại thông tin nhận quà nhé");
            confirm.mInputFild1 = Ui.Add<InputField>(confirm.mMainObj.transform, "InputConfirm1");
            confirm.mInputFild2 = Ui.Add<InputField>(confirm.mMainObj.transform, "InputConfirm2");
            confirm.mErrorText = Errors(confirm.mMainObj.transform, "Vui lòng nhập thông tin", "Vui lòng nhập thông tin");
            Ui.Button(confirm.mMainObj.transform, "BtnConfirm", "Xác nhận", confirm.OnRegister);
            Ui.Button(confirm.mMainObj.transform, "BtnCloseConfirm", "Đóng", confirm.OnClose);
            var success = Ui.Node(screens, "Success").AddComponent<RegisterSuccessCtrl>();
            // TmpLabel's result is cast to TextMeshProUGUI because mTextInfor is typed that way.
            success.mTextInfor = (TextMeshProUGUI)Ui.TmpLabel(success.transform, "Info", "Đặt hàng thành công! Chúng tôi sẽ liên hệ với bố mẹ sớm.");
            Ui.Button(success.transform, "BtnCloseSuccess", "Đóng", success.OnClose);
            success.gameObject.SetActive(false);
            // Screens chain forward: the form's mSucessPopup holds the confirmation, and the
            // confirmation's mSucessPopup holds the success screen. Both start hidden.
            confirm.mSucessPopup = success.gameObject;
            confirm.gameObject.SetActive(false);
            f.mSucessPopup = confirm.gameObject;
            return f;
        }

        /// <summary>
        /// Adds one hidden label per text, in argument order, under a container named Errors. The
        /// container stays active, so each label can be shown on its own.
        /// </summary>
        static GameObject Errors(Transform parent, params string[] texts)
        {
            var e = Ui.Node(parent, "Errors");
            foreach (var t in texts) Ui.Label(e.transform, "Error", t).gameObject.SetActive(false);
            return e;
        }
    }
}
