/*
 * Maps a profile update response into Info, an error flag plus string data. Both overloads share
 * the same JsonMapper path. If mapping throws, Info keeps its previous values with error set to
 * true.
 */
using LitJson;

namespace NetworkTables {
    public class Table_ProfileUpdateResult : TableBase {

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
