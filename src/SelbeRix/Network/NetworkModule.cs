/*
 * Sends game messages to a login server and a logic server as protobuf-encoded HTTP POSTs and
 * turns the replies into callbacks. Util supplies the encoding. A payload is serialized plainly,
 * wrapped in a PBMsgRequest envelope with the account id, message id and stored token, and the
 * envelope is serialized with a 4-byte length prefix. PostMessage sends the envelope through
 * HttpClient and decodes the PBMsgResponse. It then either reports the failure to OnErrorResponse
 * or passes the inner payload to the caller as a ReqResult. ReqCheckAccount has to run first,
 * because it sets the user id later requests need and stores the server's token in PlayerPrefs.
 */
using UnityEngine;
using System.Text;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace SelbeRix.Network
{
	public class Util
	{
		public Util()
		{
			;
		}

		//时间戳记
		public static Int64 GetTimeSpawn()
		{
			// Counts whole seconds from the Unix epoch start to the local DateTime.Now; the cast
			// truncates the fraction.
			DateTime epStart = new DateTime(1970, 1, 1, 0, 0, 0);
			return (Int64)(DateTime.Now - epStart).TotalSeconds;
		}

		public static string MD5String(string source)
		{
			return MD5String(Encoding.UTF8.GetBytes(source));
		}

		public static string MD5String(byte[] source)
		{
			System.Security.Cryptography.MD5CryptoServiceProvider x = new System.Security.Cryptography.MD5CryptoServiceProvider();
			byte[] constBuffer = source;
			byte[] bts = x.ComputeHash(constBuffer, 0, constBuffer.Length);
			x.Clear();

			string calcValue = string.Empty;
			// Each digest byte becomes lowercase hex padded to two digits; for example 0x0A gives
			// "a" and then "0a". A 16-byte digest yields exactly 32 characters, so the PadLeft(32)
			// that follows leaves the string unchanged.
			for (int i = 0; i < bts.Length; i++) 
			{
				calcValue += Convert.ToString(bts[i], 16).PadLeft(2, '0');
			}
			calcValue = calcValue.PadLeft(32, '0');
			return calcValue;
		}

		/// <summary>
		/// 计算文件的MD5值
		/// </summary>
		public static string MD5file(string file)
		{
			// Any failure, such as a missing file under FileMode.Open, is rethrown as a plain
			// Exception carrying the original message.
			try
			{
				System.IO.FileStream fs = new System.IO.FileStream(file, System.IO.FileMode.Open);
				System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
				byte[] retVal = md5.ComputeHash(fs);
				fs.Close();

				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				for (int i = 0; i < retVal.Length; i++)
				{
					// Uses the same lowercase two-digit hex format as MD5String.
					sb.Append(retVal[i].ToString("x2"));
				}
				return sb.ToString();
			}
			catch (Exception ex)
			{
				throw new Exception("md5file() fail, error:" + ex.Message);
			}
		}

		public static string GetFileText(string path)
        {
            // Failures are logged and turned into an empty string, so callers cannot tell an
            // unreadable file from an empty one.
            try
            {
                return System.IO.File.ReadAllText(path);
            }
            catch (System.Exception e)
            {
                DebugWrapper.GetInstance().LogError(e);
            }
            return string.Empty;
        }

        /// <summary>
        /// Must be run as a coroutine. onRead is called once at the end with the success flag and
        /// the text read.
        /// </summary>
        public static System.Collections.IEnumerator ReadStreamingAssetsFile(string filePath,System.Action<bool, string> onRead)
        {
            string path = Application.streamingAssetsPath + "/" + filePath;
            string content = string.Empty;
            bool success = false;
            // On Android, StreamingAssets sit inside the APK and cannot be opened with System.IO,
            // so the file is fetched through WWW instead.
            if (Application.platform == RuntimePlatform.Android)
            {
                using (WWW www = new WWW(path))
                {
                    yield return www;
                    content = www.text;
                    if (string.IsNullOrEmpty(www.error))
                        success = true;
                }
            }
            else
            {
                // On other platforms the file is read directly. Any exception leaves success false
                // and content empty.
                try
                {
                    content = System.IO.File.ReadAllText(path);
                    success = true;
                }
                catch (System.Exception)
                {
                }

            }
            onRead(success, content);
        }

		public static bool NetAvailable
		{
			// True for any reachability other than NotReachable. This reports that a network route
			// exists, not that a server answered.
			get{return (Application.internetReachability != NetworkReachability.NotReachable);}
		}

		/// <summary>
		/// 是否是无线
		/// </summary>
		public static bool IsWifi
		{
			// ReachableViaLocalAreaNetwork covers WiFi or cable, as opposed to carrier data.
			get{return (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork);}
		}


		/// <summary>
		/// 获取设备ID
		/// </summary>
		/// <returns></returns>
		public static String GetDeviceUniqueId()
		{
			return SystemInfo.deviceUniqueIdentifier;
		}
		
		public static string GetDeviceName()
		{
			return SystemInfo.deviceModel;
		}
		
		public static string GetDeviceSystem()
		{
			return SystemInfo.operatingSystem;
		}

		public static void CheckDir(string path)
		{
			// CreateDirectory also creates any missing parent directories.
			if (!System.IO.Directory.Exists(path))
			{
				System.IO.Directory.CreateDirectory(path);
			}
		}

        /// <summary>
		/// Converts a structure to an array of bytes.
		/// </summary>
		/// <param name="obj">The <see cref="object"/> to convert.</param>
		/// <returns>The array of bytes representing the structure.</returns>
		public static byte[] Object2Bytes(object obj)
        {
            // The buffer is sized to the unmanaged layout of obj and pinned so its address stays
            // fixed while StructureToPtr writes into it. The handle is freed even if marshaling
            // throws.
            byte[] buff = new byte[Marshal.SizeOf(obj)];
            GCHandle handle = GCHandle.Alloc(buff, GCHandleType.Pinned);
            try
            {
                IntPtr bufferIntPtr = Marshal.UnsafeAddrOfPinnedArrayElement(buff, 0);
                Marshal.StructureToPtr(obj, bufferIntPtr, true);
            }
            finally
            {
                handle.Free();
            }
            return buff;
        }

		/// <summary>
		/// 复制字节数组给对应的结构
		/// </summary>
		/// <param name="buff">字节数组</param>
		/// <param name="typ">结构类型</param>
		/// <returns>返回对应的结构</returns>
		public static object Bytes2Object(byte[] buff, Type typ)
        {
            // buff must hold at least the marshaled size of typ. The struct is read from the start
            // of the pinned array and returned boxed.
            GCHandle handle = GCHandle.Alloc(buff, GCHandleType.Pinned);
            try
            {
                IntPtr bufferIntPtr = Marshal.UnsafeAddrOfPinnedArrayElement(buff, 0);
                return Marshal.PtrToStructure(bufferIntPtr, typ);
            }
            finally
            {
                handle.Free();
            }
        }

		private byte[] FileContent(string filePath)
		{
			System.IO.FileStream fs = new System.IO.FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
			try
			{
				byte[] buff = new byte[fs.Length];
				// The whole file is read in one call. If reading throws, the error is logged and
				// null is returned, and the finally block closes the stream either way.
				fs.Read(buff, 0, (int)fs.Length);
				return buff;
			}
			catch (Exception ex)
			{
				DebugWrapper.GetInstance().Log(ex.Message);
				return null;
			}
			finally
			{
				if (fs != null)
					fs.Close();
			}
		}

		/// <summary>
		/// Protos the serialize.
		/// </summary>
		/// <returns>The serialize.</returns>
		/// <param name="record">Record.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static byte[] ProtoSerialize<T>(T record) where T : class
		{
			// A null record gives null rather than an exception.
			if (null == record)
				return null;
			try
			{
				using (var ms = new System.IO.MemoryStream())
				{
					ProtoBuf.Serializer.Serialize(ms, record);
					return ms.ToArray();
				}
			}
			catch
			{
				throw;
			}
		}

		public static byte[] ProtoSerializeWithLength<T>(T record) where T : class
		{
			if (record == null)
				return null;
			try
			{
				using (var ms = new System.IO.MemoryStream())
				{
					// Fixed32 writes a 4-byte length before the message, so a 100-byte message
					// becomes 104 bytes. ProtoDeserializeWithLength reads this format back.
					ProtoBuf.Serializer.SerializeWithLengthPrefix(ms, record, ProtoBuf.PrefixStyle.Fixed32);
					return ms.ToArray();
				}
			}
			catch
			{
				throw;
			}
		}

		public static T ProtoDeserialize<T>(byte[] data) where T : class
		{
			if (data == null)
				return null;

			try
			{
				using (var ms = new System.IO.MemoryStream(data))
				{
					return ProtoBuf.Serializer.Deserialize<T>(ms);
                }
            }
            catch (Exception e)
            {
                // On a decode failure the error and the raw bytes are logged and null is returned.
                // Bytes are written as decimal numbers with no separator, so the bytes 1 and 23
                // log as "123".
                DebugWrapper.GetInstance().Log(e.Message);

                StringBuilder sb = new StringBuilder();

                foreach (byte b in data)
                    sb.Append(b);
                DebugWrapper.GetInstance().Log(sb.ToString());
				return null;
			}
		}

		public static T ProtoDeserializeWithLength<T>(byte[] data) where T : class
		{
			if (data == null)
				return null;
			
			try
			{
				using (var ms = new System.IO.MemoryStream(data))
				{
					// Expects the 4-byte prefix written by ProtoSerializeWithLength. PostMessage
					// uses this to read back the envelope it uploaded.
					return ProtoBuf.Serializer.DeserializeWithLengthPrefix<T>(ms, ProtoBuf.PrefixStyle.Fixed32);
				}
            }
            catch (Exception e)
            {
                DebugWrapper.GetInstance().Log(e.Message);

                StringBuilder sb = new StringBuilder();

                foreach (byte b in data)
                    sb.Append(b);
                DebugWrapper.GetInstance().Log(sb.ToString());
				return null;
			}
		}
	}

	/// <summary>
	/// 网络请求结果
	/// </summary>
	public struct ReqResult
	{
		/// <summary>
		/// A ReqResult is built only on PostMessage's success path, so this always holds ERROR_OK
		/// there.
		/// </summary>
		public int errorCode;
		/// <summary>
		/// The length-prefixed envelope that was sent, not the plain payload.
		/// </summary>
		public byte[] postData;
		public byte[] receiveData;

		public T DeserializeReceiveData<T>()
			where T : class
		{
			// Decoded without a length prefix, the same way PostMessage decodes the PBMsgResponse.
			return Util.ProtoDeserialize<T>(receiveData);
		}
	};

	public class NetworkModule
	{
		/// <summary>
		/// Set by ReqCheckAccount and cleared on ERROR_ANOTHER_DEVICE; null or empty means not
		/// logged in.
		/// </summary>
		private string userId = null;
		private string verifyMsg
		{
			// The token is stored in PlayerPrefs under "token" and saved immediately, so it
			// survives restarts. The getter returns the literal default until a server token has
			// been stored.
			set 
			{
				PlayerPrefs.SetString("token", value);
				PlayerPrefs.Save();
			}
			get
			{
				return PlayerPrefs.GetString("token", "10000000000000000000000000000000");
			}
		}

		//登录服务器地址
		private string loginURL = "http://203.0.113.10:17001";

		//逻辑服务器地址
		private string logicURL = "http://203.0.113.10:10011";

		private static NetworkModule instance = null;

		/// <summary>
		/// Gets the instance. 单实例对象
		/// </summary>
		/// <value>The instance.</value>
		public static NetworkModule Instance
		{
			get
			{
				if (instance == null)
					instance = new NetworkModule();
				return instance;
			}
		}

		/// <summary>
		/// Init the specified loginURL and logicURL. 初始化登录和对应服务端地址
		/// </summary>
		/// <param name="loginURL">Login UR.</param>
		/// <param name="logicURL">Logic UR.</param>
		public void Init(string loginURL, string logicURL)
		{
			// Replaces the default addresses. Both URLs are read each time a request is built, so
			// Init affects only requests sent after it.
			this.loginURL = loginURL;
			this.logicURL = logicURL;
		}

		public bool IsLoggedIn()
		{
			if (userId == null || userId == string.Empty)
				return false;
			return true;
		}

        /// <summary>
        /// Posts the message. 包装网络请求协议
        /// </summary>
        /// <param name="userId">User identifier.</param>
        /// <param name="msgid">Msgid.</param>
        /// <param name="verifyMsg">Verify message.</param>
        /// <param name="msg">Message.</param>
        /// <param name="callback">Callback.</param>
        private void PostMessage(string url, string userId, int msgid, string verifyMsg, byte[] msg, Action<ReqResult> callback, int timeout = 3)
        {
            //判断网络可用
            var netAvailable = Util.NetAvailable;
            // When offline, error code 0 is reported with an empty message and the method returns
            // before anything is built, so the caller's callback never runs.
            if (netAvailable == false)
            {
                OnErrorResponse(0, string.Empty, msgid);
                return;
            }

            // Envelope carrying the account id, message id, token bytes and the already serialized
            // payload.
            SelbeRix.Config.PBMsgRequest req = new SelbeRix.Config.PBMsgRequest();
            req.account_id = userId;//此用户ID可能是唯一账号ID或临时ID，取决于游戏登陆方式
            req.msg_id = msgid;
            req.verify_msg = Encoding.UTF8.GetBytes(verifyMsg);
            req.msg = msg;
            // Serialized with the 4-byte length prefix; this prefixed form is what gets uploaded.
            var reqbuff = Util.ProtoSerializeWithLength(req);
            DebugWrapper.GetInstance().Log(string.Format("PostMsg [ len:{0}  userId:{1}  msgid:{2}  url:{3} ]", reqbuff.Length, userId, msgid, url));

            // The shared HttpClient.Timeout is set just before Post. The coroutine copies it into
            // its request before its first yield, so the next call can change it without affecting
            // this one.
            HttpClient.Instance.Timeout = timeout;
            // The caller's callback travels as the param object and is cast back to
            // Action<ReqResult> only on success.
            HttpClient.Instance.Post(url, reqbuff, (result, param) =>
            {
                // On a transport or HTTP failure, the message id is recovered by decoding the
                // uploaded envelope in the same length-prefixed format, and -1 is reported.
                if (!string.IsNullOrEmpty(result.Error))
                {
                    // 强行反序列化失败请求数据
                    var request = Util.ProtoDeserializeWithLength<SelbeRix.Config.PBMsgRequest>(result.PostBytes);
                    OnErrorResponse(-1, result.Error, request.msg_id);
                    return;
                }
                //反序列化收到的数据
                var answer = Util.ProtoDeserialize<SelbeRix.Config.PBMsgResponse>(result.Bytes);
                if (answer == null)
                {
                    // 强行反序列化失败请求数据
                    var request = Util.ProtoDeserializeWithLength<SelbeRix.Config.PBMsgRequest>(result.PostBytes);
                    OnErrorResponse(-1, result.Error, request.msg_id);
                    return;
                }
                var error = answer.error;
                DebugWrapper.GetInstance().Log(string.Format("ResponseMsg [ Len:{0}  errorCode:{1} ]", result.Bytes.Length, error));
                // A server-side error code is forwarded unchanged to OnErrorResponse.
                if (error != (int)SelbeRix.Config.EErrorCode.ERROR_OK)
                {
                    // 强行反序列化失败请求数据
                    var request = Util.ProtoDeserializeWithLength<SelbeRix.Config.PBMsgRequest>(result.PostBytes);
                    OnErrorResponse(error, result.Error, request.msg_id);
                    return;
                }
                //回调
                if (param != null)
                {
                    Action<ReqResult> reqResult = (Action<ReqResult>)param;
                    if (reqResult != null)
                    {
                        reqResult(new ReqResult()
                        {
                            errorCode = error,
                            postData = result.PostBytes,
                            receiveData = answer.msg
                        });
                    }
                }
                return;
            }, callback);
        }

        private void PostMessage<T>(SelbeRix.Config.EMessageType msgId, T msg, Action<ReqResult> callback)
            where T : class
        {
            // The payload is serialized without a prefix. It goes to the logic server with the
            // current userId, the stored token and the default 3-second timeout.
            var msgBuff = Util.ProtoSerialize(msg);
            PostMessage(logicURL, userId, (int)msgId, verifyMsg, msgBuff, callback);
        }

		/// <summary>
		/// 检查账户
		/// </summary>
		public void ReqCheckAccount(int loginType, string accountId, Action onResponse)
		{
			SelbeRix.Config.PBLoginCheckAccountRequest reqmsg = new SelbeRix.Config.PBLoginCheckAccountRequest();
			reqmsg.session_key = string.Empty;
			reqmsg.login_type = loginType;
			reqmsg.account_id = accountId;

			var buff = Util.ProtoSerialize<SelbeRix.Config.PBLoginCheckAccountRequest>(reqmsg);
			// userId is set before the reply arrives, so IsLoggedIn returns true as soon as this
			// request is sent.
			userId = accountId;
			// This request goes to loginURL and carries whatever token is stored so far, which is
			// the default on first run.
			PostMessage(loginURL, accountId, (int)SelbeRix.Config.EMessageType.MSGTYPE_CSLOGIN_CHECKACCOUNT, verifyMsg, buff, (result) =>
			{
				SelbeRix.Config.PBLoginCheckAccountResponse answer = Util.ProtoDeserialize<SelbeRix.Config.PBLoginCheckAccountResponse>(result.receiveData);
				// Storing the new token through verifyMsg writes it to PlayerPrefs, so every later
				// request, including those in later sessions, sends it.
				verifyMsg = answer.token;
				DebugWrapper.GetInstance().Log("token updated");
				if (onResponse != null)
				{
					onResponse();
				}
				return;
			});
		}

		/// <summary>
		/// 获取玩家所有数据
		/// </summary>
		/// <param name="onResponse">On response.</param>
		public void ReqGetUserData(string localVersion, string accountName, string deviceIdentifier, string deviceModel, string deviceOS, string devicePlatform, string channer,
			Action<ReqResult> onResponse)
		{
			SelbeRix.Config.PBGetUserAccountRequest reqmsg = new SelbeRix.Config.PBGetUserAccountRequest();
			reqmsg.version = localVersion;
			reqmsg.account_name = accountName;
			// Call this only after ReqCheckAccount, because userId is dereferenced here.
			reqmsg.account_id = userId.ToString();
			reqmsg.device_info = new SelbeRix.Config.PBDeviceInfo()
			{
				uniq_ID = deviceIdentifier,
				device_name = deviceModel,
				operating_system = deviceOS,
				os_type = devicePlatform,
			};
			reqmsg.channel = channer;

            PostMessage(SelbeRix.Config.EMessageType.MSGTYPE_CS_GET_PLAYER_DATA_OPERATOR, reqmsg, onResponse);
        }

        public void ReqUploadPlayerData(SelbeRix.Config.PBPlayerProfile playerData, bool force, Action<ReqResult> onResponse)
        {
            // Without a user id nothing is sent and onResponse is never called.
            if (string.IsNullOrEmpty(userId))
                return;

            SelbeRix.Config.PBSavePlayerDataRequest reqmsg = new SelbeRix.Config.PBSavePlayerDataRequest();
            reqmsg.player_data = playerData;
            // The version string comes from PlayerPrefs, falling back to the literal default when
            // none is stored.
            reqmsg.version = PlayerPrefs.GetString("playerdata_version",
                "1.0.1");
            reqmsg.b_force = force;
            // Whole seconds from GetTimeSpawn, converted to unsigned for the message field.
            reqmsg.local_time = (System.UInt64)Util.GetTimeSpawn();

            PostMessage(SelbeRix.Config.EMessageType.MSGTYPE_CS_SAVEPALYER, reqmsg, onResponse);
        }

        public void ReqMailOperator(SelbeRix.Config.PBMailOperatorRequest msg, Action<ReqResult> onResponse)
        {
            // Returns without calling onResponse when no user id is set.
            if (string.IsNullOrEmpty(userId))
                return;
            PerformanceHelper.Begin("proMailOperator");

            PostMessage(SelbeRix.Config.EMessageType.MSGTYPE_CS_MAIL_OPERATOR, msg, onResponse);
        }

        //领取许可证物品
        public void ReqPermitPicOperator(SelbeRix.Config.EUserPicOperatorType userPicOperatorType, int permitId, SelbeRix.Config.PBPermitPicData data, Action<ReqResult> onResponse)
        {
            SelbeRix.Config.PBPlayerPicDataRequest reqmsg = new SelbeRix.Config.PBPlayerPicDataRequest();
            reqmsg.type = userPicOperatorType;
            reqmsg.permit_id = permitId;
            reqmsg.pic_data = data;

            PostMessage(SelbeRix.Config.EMessageType.MSGTYPE_CS_PLAYER_PIC_DATA_OPERATOR, reqmsg, onResponse);

        }

        //玩家好友操作
        public void ReqFriendOp(SelbeRix.Config.EFriendOpType friendOpType, List<string> userId, Action<SelbeRix.Config.PBFriendOperatorResponse> onResponse)
        {
            PerformanceHelper.Begin("proFriendOperator");
            SelbeRix.Config.PBFriendOperatorRequest req = new SelbeRix.Config.PBFriendOperatorRequest();
            req._type = friendOpType;
            // The userId parameter is the list of target users and hides the field. The envelope
            // still uses the field's value through PostMessage<T>.
            req.user_id = userId;
            PostMessage(SelbeRix.Config.EMessageType.MSGTYPE_CS_FRIEND_OPERATOR, req, (result) =>
            {
                // This lambda runs only after a successful reply, so this End is reached only on
                // success.
                PerformanceHelper.End("proFriendOperator");
                // The inner payload is decoded here, so onResponse receives a typed response, or
                // null if decoding fails.
                SelbeRix.Config.PBFriendOperatorResponse answer = Util.ProtoDeserialize<SelbeRix.Config.PBFriendOperatorResponse>(result.receiveData);
                if (onResponse != null)
                    onResponse(answer);

            });
        }

        /// <summary>
		/// 错误回调
		/// </summary>
		/// <param name="errorCode">Error code.</param>
		private void OnErrorResponse(int errorCode, string msg, int msgId)
        {
            // Logs every failure. When msgId is 1 or the player-data request, the player is sent
            // back to the login scene whatever the error code. The branches that follow only log
            // by error code, except ERROR_ANOTHER_DEVICE, which also clears userId.
            DebugWrapper.GetInstance().Log(string.Format("OnErrorResponse [ errorCode:{0}  error:{1}  msgId:{2} ]", errorCode, msg, msgId));

            //回到登陆界面
            if (msgId == 1 || msgId == (int)SelbeRix.Config.EMessageType.MSGTYPE_CS_GET_PLAYER_DATA_OPERATOR)
            {
                GameManager.instance.LoadMetaGameLogin();
            }

            if (errorCode == (int)SelbeRix.Config.EErrorCode.ERROR_CONNECT_FAILED)
            {
                // Save requests fail here without the "Need Network" log.
                if (msgId != (int)SelbeRix.Config.EMessageType.MSGTYPE_CS_SAVEPALYER)
                {
                    DebugWrapper.GetInstance().Log("Need Network");
                }
            }
            else if (errorCode == (int)SelbeRix.Config.EErrorCode.ERROR_OPCODE)
            {
                if (msgId == (int)SelbeRix.Config.EMessageType.MSGTYPE_CS_SAVEPALYER)
                {

                    DebugWrapper.GetInstance().Log(msg);
                }
            }
            else if (errorCode == (int)SelbeRix.Config.EErrorCode.ERROR_VERIFY)
            {
                if (string.IsNullOrEmpty(userId))
                {
                    DebugWrapper.GetInstance().Log("发现服务器返回了错误的用户ID,需要成功登陆服务器才能进行此功能");
                }
                else
                {
                    DebugWrapper.GetInstance().Log("校验失败，返回到登陆场景");
                }
            }
            else if (errorCode == (int)SelbeRix.Config.EErrorCode.ERROR_DB_STOP)
            {
                DebugWrapper.GetInstance().Log("账号被锁定，返回到登陆场景");
            }

            else if (errorCode == (int)SelbeRix.Config.EErrorCode.ERROR_ANOTHER_DEVICE)
            {
                // Clearing userId makes IsLoggedIn false. ReqUploadPlayerData and ReqMailOperator
                // then return without sending until ReqCheckAccount runs again.
                userId = null;
                DebugWrapper.GetInstance().Log("账号可能在另一台设备登陆，需要重现登陆，返回到登陆场景");
            }

            else if (!string.IsNullOrEmpty(msg))
            {
                msg = string.Format("Error code is {0}", errorCode);
            }
		}

	}
}
