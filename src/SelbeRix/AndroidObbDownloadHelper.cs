using System;
using UnityEngine;

namespace SelbeRix
{
    public class AndroidObbDownloadHelper
    {
		public static string s_packageName;
		public static int	 s_versionCode;
		
		private static AndroidJavaClass s_environment = null;
		
		/// <summary>
		/// The flag is set before the try, so after a failed Java lookup it is not tried again;
		/// s_environment can stay null and later calls then end in their catch or error paths.
		/// </summary>
		private static bool s_initedObbInfo = false;

		/// <summary>
		/// Determine whether SDCard is mounted or not.
		/// </summary>
		/// <returns>
		/// <c>true</c> if this instance is mounted SDCard; otherwise, <c>false</c>.
		/// </returns>
		public static bool IsMountedSDCard()
		{
			InitializeObbInfo();

			string state = null;
			try
			{
				// A null s_environment throws here; the exception is logged and the method returns
				// false.
				state = s_environment.CallStatic<string>("getExternalStorageState");
			}
			catch(Exception exception)
			{
				Debug.LogException(exception);
			}

			if(!string.IsNullOrEmpty(state))
			{
				// "mounted" is the value Android's Environment returns for readable and writable
				// external storage.
				return state.Equals("mounted");
			}
			DebugWrapper.GetInstance().LogError("Error on get external storage state!");
			return false;
		}

		/// <summary>
		/// Gets current package's expansion files (OBB) directory path.
		/// </summary>
		/// <returns>
		/// A string of current package's OBB directory path. Follows
		/// Android OBB Directory naming convention, such as
		/// <code>Primary External Storage Path/Android/obb/PackageName</code>. Returns null
		/// if no SDCard is mounted.
		/// </returns>
		public static string GetExpansionFilePath()
		{
			InitializeObbInfo();
		
			if (!IsMountedSDCard())
			{
				return null;
			}

			string primaryStoragePath = null;
			try
			{
				using (AndroidJavaObject externalStorageDirectory = s_environment.CallStatic<AndroidJavaObject>("getExternalStorageDirectory"))
				{
					primaryStoragePath = externalStorageDirectory.Call<string>("getAbsolutePath");
				}
			}
			catch(Exception exception)
			{
				Debug.LogException(exception);
			}

			if (!string.IsNullOrEmpty (primaryStoragePath))
            {
                // Builds the path from the storage root, for example /storage/emulated/0 with
                // package a.b gives /storage/emulated/0/Android/obb/a.b.
                return string.Format ("{0}/{1}/{2}", primaryStoragePath, "Android/obb", s_packageName);
            }

            DebugWrapper.GetInstance().LogError ("Error on get external storage directory!");
            return null;
        }

        /// <summary>
        /// Gets the main OBB's name of current package.
        /// </summary>
        /// <returns>
        /// A string of main OBB name. Follows OBB naming convention, such as
        /// <code>main.[VersionCode].[PackageName].obb</code>.
        /// </returns>
        public static string GetMainOBBName()
        {
            InitializeObbInfo();
            // For example, version code 12 and package a.b give main.12.a.b.obb.
            string mainOBBName = string.Format ("main.{0}.{1}.obb", s_versionCode, s_packageName);
            return mainOBBName;
        }

        /// <summary>
        /// Gets the main OBB's path of current package.
        /// </summary>
        /// <returns>
        /// A string of main OBB path. Follows OBB naming convention, such as
        /// <code>[Primary External Storage Path]/Android/obb/[PackageName]/main.[VersionCode].[PackageName].obb</code>.
        /// </returns>
        public static string GetMainOBBPath()
        {
            InitializeObbInfo();
            
            if (!IsMountedSDCard())
            {
                return null;
            }

            string expansionFilePath = GetExpansionFilePath ();
            // If GetExpansionFilePath returns null, the format still yields
            // "/main.<version>.<package>.obb", which is not a null result.
            string mainObbPath = string.Format("{0}/main.{1}.{2}.obb", expansionFilePath, s_versionCode, s_packageName);
            return mainObbPath;
        }

		static void InitializeObbInfo()
		{
			if (s_initedObbInfo)
				return;
			s_initedObbInfo = true;

			try
			{
				s_environment = new AndroidJavaClass("android.os.Environment");

	            using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
	            {
	                AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

	                s_packageName = activity.Call<string>("getPackageName");

	                AndroidJavaObject packageInfo = activity.Call<AndroidJavaObject> ("getPackageManager").Call<AndroidJavaObject> ("getPackageInfo", s_packageName, 0);
	                s_versionCode = packageInfo.Get<int>("versionCode");
	            }
			}
			catch(Exception exception)
			{
				Debug.LogException(exception);
			}
		}
	}
}
