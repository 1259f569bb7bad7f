/*
 * Holds a bound login name, its password and a string-to-string category map, and persists them as
 * JSON in a hidden file. Save writes the object, with the password passed through the current
 * user's DPAPI protection by the private BindLonginPwdProtected property; Load reads it back
 * through the same property. Both Load overloads return a fresh AppInfo instead of throwing when
 * the file is missing or unreadable or holds JSON null. Both Save overloads report failure by
 * returning false.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Windows.Forms;
using Newtonsoft.Json;

namespace PTTools.Model
{
    [Serializable]
    public class AppInfo
    {
        public string BindLoginName = "";
        [JsonIgnore]
        public string BindLonginPwd = "";

        /// <summary>
        /// BindLonginPwd as the file holds it, under the same key: protected for the current user
        /// (DPAPI). A file saved before holds the plain value, which is read as it is.
        /// </summary>
        [JsonProperty("BindLonginPwd")]
        private string BindLonginPwdProtected
        {
            // A null password is written as null rather than being encrypted.
            get { return BindLonginPwd == null ? null : Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(BindLonginPwd), null, DataProtectionScope.CurrentUser)); }
            // A null value makes FromBase64String throw, so the catch leaves BindLonginPwd null. A
            // file written under another Windows user fails Unprotect, so its Base64 text itself
            // becomes the password.
            set { try { BindLonginPwd = Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(value), null, DataProtectionScope.CurrentUser)); } catch (Exception) { BindLonginPwd = value; } }
        }

        public Dictionary<string, string> AllCategory = new Dictionary<string, string>();

        /// <summary>
        /// 将配置文件序列化保存
        /// </summary>
        /// <returns>false when the file could not be written</returns>
        public bool Save()
        {
            FileStream fs = null;
            try
            {
                string fileName = Application.StartupPath + "\\PT_AppInfo.ast";

                // FileMode.Create cannot open an existing hidden file, so the Hidden attribute
                // left by an earlier save is cleared first.
                if (File.Exists(fileName))
                {
                    File.SetAttributes(fileName, FileAttributes.Normal);
                }

                // Create truncates any existing file, so a failure after this point leaves it
                // empty or partly written, and not hidden.
                fs = new FileStream(fileName, FileMode.Create);

                StreamWriter sw = new StreamWriter(fs, Encoding.UTF8);

                //序列化对象
                sw.Write(JsonConvert.SerializeObject(this));
                // Needed because only fs is closed below; text still buffered in sw would
                // otherwise never reach the file.
                sw.Flush();

                //关闭文件操作流
                fs.Close();

                File.SetAttributes(fileName, FileAttributes.Hidden);
                return true;
            }
            catch (Exception e)
            {
                // A failed save is written to the console and reported to the caller as false.
                Console.WriteLine(e.Message);
                if (fs != null)
                {
                    fs.Close();
                }
                return false;
            }
        }

        /// <summary>
        /// Same steps as Save(), but for a path chosen by the caller.
        /// </summary>
        public bool Save(string fileName)
        {
            FileStream fs = null;
            try
            {

                if (File.Exists(fileName))
                {
                    File.SetAttributes(fileName, FileAttributes.Normal);
                }

                fs = new FileStream(fileName, FileMode.Create);

                StreamWriter sw = new StreamWriter(fs, Encoding.UTF8);

                //序列化对象
                sw.Write(JsonConvert.SerializeObject(this));
                sw.Flush();

                //关闭文件操作流
                fs.Close();

                File.SetAttributes(fileName, FileAttributes.Hidden);
                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                if (fs != null)
                {
                    fs.Close();
                }
                return false;
            }
        }


        /// <summary>
        /// Tries each name in fileNames in order and returns the object from the first file that
        /// exists; the list holds one path.
        /// </summary>
        public static AppInfo Load()
        {
            FileStream fs = null;

            List<string> fileNames = new List<string>();
            fileNames.Add(Application.StartupPath + "\\PT_AppInfo.ast");
            try
            {
                foreach (string fileName in fileNames)
                {
                    if (File.Exists(fileName))
                    {
                        fs = new FileStream(fileName, FileMode.Open);

                        StreamReader sr = new StreamReader(fs, Encoding.UTF8);

                        //反序列化对象

                        AppInfo appInfoObj = JsonConvert.DeserializeObject<AppInfo>(sr.ReadToEnd());

                        //关闭文件操作流
                        fs.Close();
                        // DeserializeObject gives null for an empty file or the literal null, so a
                        // default object is returned in those cases.
                        return appInfoObj ?? new AppInfo();
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                if (fs != null)
                {
                    fs.Close();
                }
            }
            return new AppInfo();
        }

        /// <summary>
        /// Same as Load() for one given path; a missing file or any failure yields a new default
        /// AppInfo.
        /// </summary>
        public static AppInfo Load(string fileName1)
        {
            List<string> fileNames = new List<string>();
            fileNames.Add(fileName1);
            FileStream fs = null;

            try
            {
                foreach (string fileName in fileNames)
                {
                    if (File.Exists(fileName))
                    {
                        fs = new FileStream(fileName, FileMode.Open);

                        StreamReader sr = new StreamReader(fs, Encoding.UTF8);

                        //反序列化对象
                        AppInfo appInfoObj = JsonConvert.DeserializeObject<AppInfo>(sr.ReadToEnd());

                        //关闭文件操作流
                        fs.Close();
                        return appInfoObj ?? new AppInfo();
                    }
                }
            }
            catch (Exception e)
            {
                if (fs != null)
                {
                    fs.Close();
                }
                Console.WriteLine(e.Message);
            }
            return new AppInfo();
        }
    }
}
