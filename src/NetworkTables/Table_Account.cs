/*
 * Turns an account response, given either as JSON text or as a LitJson JsonData tree, into a typed
 * account_info tree held in Info. Both Parse overloads go through JsonMapper.ToObject, which
 * matches public field names to JSON keys. On success, Info is replaced. If mapping throws, Info
 * keeps its earlier contents and only its error flag is set.
 */
using LitJson;

namespace NetworkTables
{
    /// <summary>
    /// Both Parse overloads are empty here, so a subclass that overrides only one of them silently
    /// ignores input passed to the other.
    /// </summary>
    public class TableBase
    {
        public virtual void Parse(string json)
        {
        }

        public virtual void Parse(JsonData json)
        {
        }
    }

    public class Table_Account : TableBase
    {
        public override void Parse(JsonData json)
        {
            try
            {
                // The JsonData tree is written back to text with ToJson and then mapped, so both
                // overloads accept the same JSON shapes.
                Info = LitJson.JsonMapper.ToObject<account_info>(json.ToJson());
            }
            catch
            {
                Info.error = true;
            }
        }

        public override void Parse(string json)
        {
            try
            {
                Info = LitJson.JsonMapper.ToObject<account_info>(json);
            }
            catch
            {
                Info.error = true;
            }
        }

        /// <summary>
        /// Starts as an empty instance (error false, data null), so the catch blocks have an object
        /// to flag even before any parse succeeds.
        /// </summary>
        public account_info Info = new account_info();
        
        // *summary*
        // 실패 여부, 로그인 성공 시 유저 정보
        public class account_info
        {
            public bool error;
            public user_info data;
        }

        // *summary*
        // 유저 고유 번호, 맥 어드래스 개수, 맥 어드래스, 커리큘럼 목록
        public class user_info
        {
            public int user_uid;
            public int mac_address_cnt;
            public string mac_address;
            public curriculum_info[] curriculum_list;
        }

        // *summary*
        // 커리큘럼의 식별용 UID, 커리큘럼의 이름, 미션 정보들
        public class curriculum_info
        {
            public string uid;
            public string name;
            /// <summary>
            /// This is a jagged array, so the JSON value must be an array of arrays of mission
            /// objects.
            /// </summary>
            public mission_info[][] missions;
        }

        // *summary*
        // 미션의 식별용 UID, 미션의 이름, 각각의 영상과 자막의 버전 및 파일 URL
        public class mission_info
        {
            public string uid;
            public string name;

            public string ani_version;
            public string desc_version;
            public string ending_version;

            public string ani_version_subtitle;
            public string desc_version_subtitle;
            public string ending_version_subtitle;

            public string ani_file_url;
            public string desc_file_url;
            public string ending_file_url;

            public string ani_subtitle_file_url;
            public string desc_subtitle_file_url;
            public string ending_subtitle_file_url;
        }
    }
}
