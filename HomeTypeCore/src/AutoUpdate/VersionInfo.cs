// AutoUpdate.VersionInfo: a version on the update server (the diy3d_queryClientVersion reply) and the updater's
// command line for installing it.
using System;

namespace AutoUpdate
{
    public class VersionInfo
    {
        // "1" the main program, "2" the updater.
        public string type;
        public string version;
        public string verDesc;
        // "1": the update must be installed to go on, "0": it may be skipped.
        public string updFlag;
        public string updDesc;
        public string url;
        public string md5;
        public DateTime time;
        public string updTime;

        // key=value words that StartupInfo.ArgsList reads back; a word holding a space is quoted.
        public string CreateParam()
        {
            return Arg("type", type) + " " + Arg("version", version) + " " + Arg("updTime", updTime) + " "
                + Arg("updFlag", updFlag) + " " + Arg("url", url) + " " + Arg("md5", md5);
        }

        private static string Arg(string key, string value)
        {
            string word = key + "=" + value;
            return word.IndexOf(' ') >= 0 ? "\"" + word + "\"" : word;
        }
    }
}
