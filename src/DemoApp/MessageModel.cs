/*
 * Plain property holders with no logic of their own: every class only stores values that other
 * code sets and reads, with no validation or conversion, so unset strings stay null, numbers 0 and
 * flags false.
 */
using System;
using System.Collections.Generic;
using static Android.Provider.ContactsContract;

namespace DemoApp
{
    public class PhotoModel
    {
        public String path { get; set; }
        public String base64 { get; set; }

        public String fileName { get; set; }

        public Boolean isok { get; set; }

        public String msg { get; set; }
    }

    public class CoodModel
    {
        /// <summary>
        /// Each entry is a separate double array whose length this class does not fix.
        /// </summary>
        public List<double[]> coods { get; set; }
        public string key { get; set; }
    }

    /// <summary>
    /// Every field here is a string, so coordinates stay text until the caller parses them.
    /// </summary>
    public class NavModel
    {
        //终点经度
        public string tlng { get; set; }
        //终点纬度
        public string tlat { get; set; }
        //起点经度
        public string flng { get; set; }
        //起点纬度
        public string flat { get; set; }
        //路径规划类型
        public string navtype { get; set; }
    }

    public class OfflineModel{
        public string base64 { get; set; }
        public string layer { set; get; }
        public string serviceName { get; set; }
        /// <summary>
        /// The three tile indexes default to 0 when unset.
        /// </summary>
        public int tilematrix { get; set; }
        public int tilecol { get; set; }
        public int tilerow { get; set; }
        public string format { set; get; }
        public string request { set; get; }
        public int offset { get; set; }
    }

    public class AudioModel
    {
        public string id { get; set; }
        public bool auto { get; set; }
    }
}
