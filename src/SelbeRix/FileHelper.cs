using System.Collections;
using System.IO;
using UnityEngine.Networking;

namespace SelbeRix
{
    public static class FileHelper
    {
        /// <summary>
        /// Copies src over dst; src may be a URL (streaming assets inside an apk or obb), which is
        /// fetched first. On failure dst is left as it was, so callers check that it exists.
        /// </summary>
        public static IEnumerator CopyFile(string src, string dst)
        {
            FileUtility.TryCreateParentDirectory(dst);
            if (!src.Contains("://"))
            {
                if (File.Exists(src))
                {
                    File.Copy(src, dst, true);
                }
                yield break;
            }
            using (UnityWebRequest www = UnityWebRequest.Get(src))
            {
                yield return www.SendWebRequest();
                if (string.IsNullOrEmpty(www.error))
                {
                    File.WriteAllBytes(dst, www.downloadHandler.data);
                }
            }
        }
    }
}
