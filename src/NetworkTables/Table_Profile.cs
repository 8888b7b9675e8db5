/*
 * Maps a profile response into Info, whose data holds a Profile with result, school, class name
 * and class size. A successful parse replaces Info entirely. A failure keeps the prior Info and
 * sets its error flag.
 */
using LitJson;

namespace NetworkTables
{
    public class Table_Profile : TableBase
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
            public Profile data;
        }

        /// <summary>
        /// Each field is filled from the JSON key of the same name inside data. class_size is an
        /// int, so that key must hold a number.
        /// </summary>
        public class Profile
        {
            public string result;
            public string school;
            public string class_name;
            public int class_size;
        }
    }
}
