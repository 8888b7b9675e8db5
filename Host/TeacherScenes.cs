// The teacher program's scenes and prefabs, built in code: Title (0) and Main (1).
using System.Linq;
using RenderHeads.Media.AVProVideo.Demos;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Host.Builder;

namespace Host
{
    public static class TeacherScenes
    {
        public static void Register()
        {
            Prefabs.Register();
            SceneManager.Register("Title", BuildTitle);
            SceneManager.Register("Main", BuildMain);
        }

        static void BuildTitle()
        {
            var system = EventSystem();
            Obj("InputManager").AddComponent<InputManager>();
            Obj("MissonDownloadController").AddComponent<MissonDownloadController>();

            var canvas = Obj("Canvas");
            var logo = Picture("Logo", canvas);
            var subtitle = Label("Subtitle", canvas);
            var progress = Obj("Progress", canvas);
            var login = Obj("Login", progress);
            var id = Field("ID", login);
            var password = Field("Password", login);
            var download = Obj("Download", progress);
            Label("Text", download);
            var flash = Picture("Flash", canvas, null, false);
            flash.color = new Color(1, 1, 1, 0);

            var root = canvas.AddComponent<TitleRoot>()
                .Set("Progress", new[] { login, download })
                .Set("LogoSprites", new[] { Resources.Load<Sprite>("Logos/Briritra"), Resources.Load<Sprite>("Logos/ODYSSEY") })
                .Set("UserNameText", id.textComponent)
                .Set("PasswordText", password.textComponent)
                .Set("Subtitle", subtitle)
                .Set("LogoImage", logo)
                .Set("FlashImage", flash)
                .Set("system", system);
            Button("LoginButton", login, root, "OnClickLogin", "로그인");
        }
    

        static void BuildMain()
        {
            var system = EventSystem();
            Obj("InputManager").AddComponent<InputManager>();
            Obj("TeamDataController").AddComponent<TeamDataController>();
            Obj("MissionController").AddComponent<MissionController>();
            var photon = Obj("Photon");
            photon.AddComponent<PhotonController>();
            photon.AddComponent<PhotonListener>();

            var canvas = Obj("Canvas");
            var menus = Obj("Menus", canvas);
            var controller = menus.AddComponent<UIMenuController>();
            var profile = Profile(menus, system);
            var select = SelectContents(menus);
            var contents = Contents(menus);
            controller.Set("MenuUIs", new[] { profile, select, contents, Obj("EditTeam", menus) });
            var flash = Picture("Flash", canvas);
            canvas.AddComponent<MainUiRoot>().Set("MenuController", controller).Set("FlashImage", flash);
            Obj("PopupRoot");
        }

        static GameObject Profile(GameObject menus, UnityEngine.EventSystems.EventSystem system)
        {
            var go = Obj("Profile", menus);
            var menu = go.AddComponent<UIMenu_RegistProfile>();
            var top = Obj("Top", go);
            Label("Text", Obj("PrifileTitle", top));
            Button("NextButton", top, menu, "OnClickNextButton");
            var inputs = Obj("ProfileInputs", go);
            Label("Title", Obj("Info", inputs));
            InputField Input(string name) { var f = Field(name, inputs); Label("Label", f.gameObject); return f; }
            var institution = Input("Institution");
            var className = Input("Class");
            var people = Input("People");
            var teams = Obj("Teams", go);
            menu.Set("KidGardenName", institution).Set("ClassName", className).Set("PeopleCount", people)
                .Set("TypeTexts", new[] { institution, className, people }.Select(f => f.transform.Find("Label").GetComponent<Text>())
                    .Append(Label("Required", inputs)).ToArray())
                .Set("Teams", Enumerable.Range(1, 8).Select(i => Prefabs.TeamSlot("Team" + i, teams)).ToArray())
                .Set("system", system);
            return go;
        }

        static GameObject SelectContents(GameObject menus)
        {
            var go = Obj("SelectContents", menus);
            var menu = go.AddComponent<UIMenu_SelectContents>();
            var top = Obj("Top", go);
            Button("QuitButton", top, menu, "OnClickCloseAppalition");
            var left = Obj("LeftButtons", top);
            Button("Logout", left, menu, "OnClickLogout");
            Button("Help", left, menu, "OnClickHelpButton");
            Button("EditTeam", left, menu, "OnClickEditTeamButton");
            var contents = Obj("Contents", go);
            Label("Text", Obj("PrifileTitle", contents));
            var account = Obj("AccountInfos", contents);
            Label("Text", account);
            var month = Obj("SelectMonth", contents);
            Label("Text", month);
            var dropdown = Obj("Dropdown", Obj("Dropbox", month)).AddComponent<Dropdown>();
            dropdown.onValueChanged.AddPersistentListener(menu, "OnSelectMonth");
            var template = Obj("Template", dropdown.gameObject, false);
            var item = Obj("Item", template);
            item.AddComponent<Toggle>();
            var itemLabel = Label("Label", item);
            item.AddComponent<MisisonDropDownItem>().Set("ItemText", itemLabel).Set("ItemBG", Picture("Background", item))
                .Set("ActiveTextColor", new Color(1f, 0.6f, 0f)).Set("DisalbeTextColor", new Color(0.3f, 0.3f, 0.3f));
            dropdown.template = (RectTransform)template.transform;
            dropdown.itemText = itemLabel;
            var mission = Obj("SelectMission", contents);
            Label("Text", mission);

            var element = Engine.Prefab(() =>
            {
                var e = Obj("Mission");
                var m = e.AddComponent<MissionElement>().Set("MissionText", Label("Text", e));
                e.AddComponent<Button>().onClick.AddPersistentListener(m, "OnClickMissionButton");
                return e;
            });
            menu.Set("Teams", new ProfileTeamElement[0])
                .Set("CurriculumText", Label("Curriculum", account))
                .Set("AccountMissionInfo", Label("MissionCount", account))
                .Set("MissionListRoot", Obj("List", mission))
                .Set("MissionListElement", element)
                .Set("MonthDropDown", dropdown);
            return go;
        }

        /// <summary>The mission session: video content, score content, the bottom bar and the video controller.</summary>
        static GameObject Contents(GameObject menus)
        {
            var go = Obj("Contents", menus);
            var menu = go.AddComponent<UIMenu_Content>();
            var video = Obj("Video", go);
            var display = video.AddComponent<DisplayUGUI>();
            var subtitle = Label("Subtitle", video);
            var subtitles = subtitle.gameObject.AddComponent<SubtitlesUGUI>().Set("_text", subtitle);
            var score = ScoreBoards.Build(go);

            var bar = Obj("Bottom", go);
            var group = bar.AddComponent<CanvasGroup>();
            var trigger = bar.AddComponent<UnityEngine.EventSystems.EventTrigger>();
            trigger.onPointerEnter.AddPersistentListener(menu, "OnEnterPointerOnControl");
            trigger.onPointerExit.AddPersistentListener(menu, "OnExitPointerOnControl");
            Button("Prev", bar, menu, "OnClickPreProgressButton", "이전");
            Button("Next", bar, menu, "OnClickNextProgressButton", "다음");
            Button("Home", bar, menu, "OnClickHome", "홈");
            Button("Help", bar, menu, "OnClickHelp", "도움말");

            var controller = Obj("VideoController").AddComponent<VideoController>();
            var play = Toggle("Play", bar, false, controller, "OnTogglePlay");
            var subtitleToggle = Toggle("SubtitleToggle", bar, true, menu, "OnToggleSubscription");
            var mute = Toggle("Mute", bar, false, controller, "OnMuteChange");
            Slider Slide(string name, float value, string method)
            {
                var slider = Obj(name, bar).AddComponent<Slider>().Set("m_Value", value);
                slider.onValueChanged.AddPersistentListener(controller, method);
                return slider;
            }
            var player = Engine.Prefab(() => Obj("Player").AddComponent<MediaPlayer>().gameObject);
            foreach (var field in new[] { "OpeningVideoPrefab", "MissionIntroVideoPrefab", "DiscussionVideoPrefab", "MissionVideoPrefab", "MissionEndingVideoPrefab", "EndingVideoPrefab" })
                controller.Set(field, player);
            controller.Set("_mediaDisplay", display).Set("_videoSeekSlider", Slide("Seek", 0f, "OnVideoSeekSlider"))
                .Set("_audioVolumeSlider", Slide("Volume", 1f, "OnAudioVolumeSlider"))
                .Set("_subtitleUIText", subtitles).Set("SubtitleToggle", subtitleToggle).Set("PlayToggle", play)
                .Set("_subtitleText", subtitle).Set("_MuteToggle", mute);
            menu.Set("Contents", new[] { video, score.gameObject }).Set("_videoController", controller).Set("_scoreController", score)
                .Set("PlayToggle", play).Set("SubtitleToggle", subtitleToggle).Set("ControlCanvasRoot", group);
            return go;
        }
    }
}
