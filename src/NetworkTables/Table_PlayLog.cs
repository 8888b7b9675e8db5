/*
 * Maps a play log response into Info, an error flag plus string data. Both overloads use
 * JsonMapper.ToObject. A failed mapping keeps the old Info and only sets error to true.
 */
using LitJson;

namespace NetworkTables {
    public class Table_PlayLog : TableBase {

        public override void Parse (JsonData json) {
            try {
                Info = LitJson.JsonMapper.ToObject<RequestResult> (json.ToJson ());
            } catch {
                Info.error = true;
            }
        }

        public override void Parse (string json) {
            try {
                Info = LitJson.JsonMapper.ToObject<RequestResult> (json);
            } catch {
                Info.error = true;
            }
        }

        public RequestResult Info = new RequestResult ();
        public class RequestResult {
            public bool error;
            public string data;
        }

    }
}
