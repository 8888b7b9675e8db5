// The prefabs that the scripts load from Resources or hold in fields, built in code.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Host.Builder;

namespace Host
{
    public static class Prefabs
    {
        public static Sprite[] Logos => Enumerable.Range(1, 8).Select(i => Resources.Load<Sprite>("Logos/Team" + i)).ToArray();

        /// <summary>The players of the music and the sound effects, which both programs use.</summary>
        public static void RegisterAudio()
        {
            Resources.Register("Prefabs/BGMPlayer", Engine.Prefab(() =>
            {
                var go = Obj("BGMPlayer");
                go.AddComponent<AudioSource>();
                return go;
            }));
            Resources.Register("Prefabs/EffectAudio", Engine.Prefab(() =>
            {
                var go = Obj("EffectAudio");
                go.AddComponent<AudioSource>();
                go.AddComponent<SFAudioController>();
                return go;
            }));
        }

        public static void Register()
        {
            RegisterAudio();
            Resources.Register("Prefabs/Popups/SelectMissionHelp", Engine.Prefab(() => Popup<SelectMissionHelpPopup>("SelectMissionHelp", "미션을 골라 수업을 시작하세요.")));
            Resources.Register("Prefabs/Popups/MissionHelp", Engine.Prefab(() => Popup<MissionHelpPopup>("MissionHelp", "다음·이전 버튼, 방향키, 숫자 1~7로 단계를 옮깁니다.")));
            Resources.Register("Prefabs/Popups/ScoreHelp", Engine.Prefab(() => Popup<InstancePopup_Base>("ScoreHelp", "왼쪽 클릭과 휠 위로 별을 더하고, 오른쪽 클릭과 휠 아래로 뺍니다.")));
            Resources.Register("Prefabs/Popups/TeamIconSelect", Engine.Prefab(IconSelect));
            Resources.Register("Prefabs/Popups/EditTeam", Engine.Prefab(EditTeam));
            Resources.Register("Prefabs/Popups/Award", Engine.Prefab(ScoreBoards.Award));
            Resources.Register("Prefabs/Popups/Alert", Engine.Prefab(Alert));
            Resources.Register("Prefabs/Popups/Loading", Engine.Prefab(() =>
            {
                var go = Obj("Loading");
                go.AddComponent<LoadingPopup>();
                Label("Text", go, "미션 영상을 불러오는 중입니다.");
                return go;
            }));
        }

        static GameObject Popup<T>(string name, string text) where T : Popup_Base
        {
            var go = Obj(name);
            var popup = go.AddComponent<T>();
            Label("Text", go, text);
            Button("CloseButton", go, popup, "OnClickCloseButton", "닫기");
            return go;
        }

        static GameObject IconSelect()
        {
            var go = Popup<TeamIconSelectPopup>("TeamIconSelect", "");
            var icon = Obj("Icon");
            var element = icon.AddComponent<IconElement>().Set("IconImage", icon.AddComponent<Image>());
            icon.AddComponent<Button>().onClick.AddPersistentListener(element, "OnClickIcon");
            var popup = go.GetComponent<TeamIconSelectPopup>()
                .Set("IconPrefab", icon)
                .Set("IconRoot", Obj("Icons", go))
                .Set("IconImages", Logos)
                .Set("Scroll", Obj("Scroll", go).AddComponent<Scrollbar>());
            Button("ScrollUp", go, popup, "OnClickScrollUpButton", "▲");
            Button("ScrollDown", go, popup, "OnClickScrollDownButton", "▼");
            return go;
        }

        static GameObject EditTeam()
        {
            var go = Obj("EditTeam");
            var popup = go.AddComponent<InstancePopup_Base>();
            var edit = go.AddComponent<UIMenu_EditTeam>();
            Label("Text", Obj("PrifileTitle", Obj("Top", go)));
            var teams = Obj("Teams", go);
            edit.Set("Teams", Enumerable.Range(1, 8).Select(i => TeamSlot("Team" + i, teams)).ToArray());
            // Completion saves and publishes the teams, then closes the popup.
            var done = Button("NextButton", Obj("Bottom", go), edit, "OnClickComplateButton");
            done.onClick.AddPersistentListener(popup, "OnClickCloseButton");
            return go;
        }

        static GameObject Alert()
        {
            var go = Obj("Alert");
            var group = go.AddComponent<CanvasGroup>();
            Label("Text", go);
            go.AddComponent<AlertPopup>().Set("ContentText", Label("Content", go)).Set("Root", group);
            return go;
        }

        /// <summary>One team's slot: on and off buttons, the name field and the logo button.</summary>
        public static ProfileTeamElement TeamSlot(string name, GameObject parent)
        {
            var go = Obj(name, parent);
            var slot = go.AddComponent<ProfileTeamElement>();
            var on = Button("On", go, slot, "OnClickDisableTeam", "켜짐");
            var off = Button("Off", go, slot, "OnClickActiveTeam", "꺼짐");
            var field = Field("Name", go);
            field.onEndEdit.AddPersistentListener(slot, "OnEndEdit");
            field.gameObject.AddComponent<InputFieldCutter>().Length = 8;
            var logo = Button("Logo", go, slot, "OnClickSelectButton", "로고");
            var selected = Obj("Selected", logo.gameObject);
            return slot.Set("PopupPosition", Obj("PopupPosition", go).transform)
                .Set("OnRoot", on.gameObject).Set("OffRoot", off.gameObject)
                .Set("IconImage", selected.AddComponent<Image>())
                .Set("IconObjects", new[] { Obj("None", logo.gameObject), Obj("Press", logo.gameObject), selected })
                .Set("TeamNameFild", field);
        }
    }
}
