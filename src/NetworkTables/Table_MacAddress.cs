/*
 * Maps a MAC address request response into Info, a RequestResult holding an error flag and string
 * data. Either Parse overload replaces Info on success. If mapping throws, it keeps the previous
 * Info and sets error to true.
 */
using LitJson;

namespace NetworkTables
{
    public class Table_MacAddress : TableBase
    {
        public override void Parse(JsonData json)
        {
            try
            {
                Info = LitJson.JsonMapper.ToObject<RequestResult>(json.ToJson());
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
                Info = LitJson.JsonMapper.ToObject<RequestResult>(json);
            }
            catch
            {
                Info.error = true;
            }
        }

        public RequestResult Info = new RequestResult();
        public class RequestResult
        {
            public bool error;
            public string data;
        }
    }
}
