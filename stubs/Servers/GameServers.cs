// Stand-in for the game's servers: login/logic server (NetworkModule), level-editor server (HttpMessageClient,
// LoginManager) and its sign-in, BI collector (BIUpload) and update/CDN server (ResourcesUpdater), on one HttpListener.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using ProtoBuf;
using SelbeRix.Config;

namespace Servers
{
    [ProtoContract]
    public class ServerAccount
    {
        [ProtoMember(1)] public string id = "";
        [ProtoMember(2)] public string token = "";
        [ProtoMember(3)] public PBPlayerProfile profile;
        [ProtoMember(4)] public string version = "";
        [ProtoMember(5)] public int save_seq;
        [ProtoMember(6)] public List<string> friends = new List<string>();
        [ProtoMember(7)] public List<PBPermitPicData> pics = new List<PBPermitPicData>();
        [ProtoMember(8)] public List<PBMailData> mails = new List<PBMailData>();
    }

    [ProtoContract]
    public class EditorUser
    {
        [ProtoMember(1)] public string device_id = "";
        [ProtoMember(2)] public int id;
        [ProtoMember(3)] public string token = "";
    }

    [ProtoContract]
    public class EditorStore
    {
        [ProtoMember(1)] public List<EditorUser> users = new List<EditorUser>();
        [ProtoMember(2)] public PBLevelListDetail library;
        [ProtoMember(3)] public int next_level_id;
    }

    public class GameServers
    {
        const int EditorReplyOffset = 4096;
        readonly string dataDir;
        readonly HttpListener listener = new HttpListener();
        readonly Dictionary<string, ServerAccount> accounts = new Dictionary<string, ServerAccount>();
        EditorStore editor;
        readonly HashSet<string> codes = new HashSet<string>(), accessTokens = new HashSet<string>();

        public string Url { get; }

        public GameServers(string dataDir, int port)
        {
            this.dataDir = dataDir;
            Url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Url);
            Directory.CreateDirectory(AccountDir);
            foreach (var f in Directory.GetFiles(AccountDir, "*.bin"))
            {
                var a = Load<ServerAccount>(f);
                accounts[a.id] = a;
            }
            editor = File.Exists(EditorFile) ? Load<EditorStore>(EditorFile) : new EditorStore();
            editor.library ??= new PBLevelListDetail { list_id = "root", alias_name = "M3 Level Lib" };
        }

        string AccountDir => Path.Combine(dataDir, "accounts");
        string EditorFile => Path.Combine(dataDir, "editor.bin");
        string CdnDir => Path.Combine(dataDir, "cdn");
        string MailDir => Path.Combine(dataDir, "mail");
        static ulong Now => (ulong)DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        public void Start()
        {
            listener.Start();
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = await listener.GetContextAsync(); } catch { return; }
                    _ = Task.Run(() => Serve(ctx));
                }
            });
        }

        public void Stop() { if (listener.IsListening) listener.Close(); }

        /// A mail for the account's box, as a GM tool posts it.
        public void SendMail(string accountId, PBMailData mail)
        {
            lock (this) { var a = Account(accountId, true); a.mails.Add(mail); Save(a); }
        }

        // A mail a user puts in dataDir/mail/ (a PBMailData as XML, e.g. <PBMailData type="MT_System" short_des="..." />),
        // posted to every account at the next message, as a GM tool posts one; the file goes (one that doesn't parse is named and skipped).
        void PostDroppedMails()
        {
            if (!Directory.Exists(MailDir)) return;
            foreach (var f in Directory.GetFiles(MailDir, "*.xml"))
            {
                var xml = File.ReadAllText(f);
                File.Delete(f);
                PBMailData mail;
                try { mail = (PBMailData)new System.Xml.Serialization.XmlSerializer(typeof(PBMailData)).Deserialize(new StringReader(xml)); }
                catch (InvalidOperationException e) { Console.WriteLine("servers: mail/" + Path.GetFileName(f) + " skipped, not a PBMailData: " + (e.InnerException ?? e).Message); continue; }
                if (mail.send_time == 0) mail.send_time = (uint)Now;
                foreach (var a in accounts.Values)
                {
                    var m = Serializer.DeepClone(mail);
                    if (m.mail_ID == "") m.mail_ID = Guid.NewGuid().ToString("N");
                    a.mails.Add(m);
                    Save(a);
                }
            }
        }

        void Serve(HttpListenerContext ctx)
        {
            var req = ctx.Request;
            byte[] body;
            using (var ms = new MemoryStream()) { req.InputStream.CopyTo(ms); body = ms.ToArray(); }
            int status = 200;
            byte[] reply;
            lock (this)
            try
            {
                var path = req.Url.AbsolutePath;
                var parts = req.ContentType != null && req.ContentType.StartsWith("multipart/form-data") ? Multipart(req.ContentType, body) : null;
                if (path == "/o/oauth2/v2/auth")
                {
                    // The sign-in page: the user is taken as signed in and sent back to the app with a code.
                    var code = Guid.NewGuid().ToString("N");
                    codes.Add(code);
                    status = 302;
                    reply = new byte[0];
                    // The client_id, scope and response_type parameters are never read here.
                    // Google's endpoint rejects an unknown client, or a redirect_uri not
                    // registered for it, instead of redirecting.
                    ctx.Response.RedirectLocation = req.QueryString["redirect_uri"] + "?code=" + code + "&state=" + Uri.EscapeDataString(req.QueryString["state"] ?? "");
                }
                else if (req.HttpMethod == "GET")
                    reply = Get(path, req.Headers["Range"], ref status);
                else if (path == "/oauth2/v4/token")
                    reply = SignInToken(System.Web.HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body))["code"], ref status);
                else if (path.EndsWith("/getGoogleDriveAPIBack"))
                    reply = EditorLogin(body);
                else if (parts != null && parts.ContainsKey("file"))
                    reply = BiUpload(parts);
                else if (parts != null && parts.ContainsKey("head"))
                    reply = EditorMessage(parts);
                else
                    reply = Message(body);
            }
            catch (Exception)
            {
                status = 500;
                reply = new byte[0];
            }
            ctx.Response.StatusCode = status;
            ctx.Response.ContentLength64 = reply.Length;
            ctx.Response.OutputStream.Write(reply, 0, reply.Length);
            ctx.Response.Close();
        }

        // ---- login / logic server: Fixed32-framed PBMsgRequest in, PBMsgResponse out
        byte[] Message(byte[] body)
        {
            var resp = new PBMsgResponse();
            try
            {
                PostDroppedMails();
                var req = Serializer.DeserializeWithLengthPrefix<PBMsgRequest>(new MemoryStream(body), PrefixStyle.Fixed32);
                if (req.msg_id == (int)EMessageType.MSGTYPE_CSLOGIN_CHECKACCOUNT)
                    resp.msg = CheckAccount(req);
                else
                {
                    accounts.TryGetValue(req.account_id ?? "", out var a);
                    var token = req.verify_msg == null ? "" : Encoding.UTF8.GetString(req.verify_msg);
                    if (a == null || a.token == "" || a.token != token)
                        resp.error = (int)EErrorCode.ERROR_VERIFY;
                    else
                    {
                        resp.msg = Logic(a, req);
                        if (resp.msg == null) resp.error = (int)EErrorCode.ERROR_OPCODE;
                        else Save(a);
                    }
                }
            }
            catch (Exception)
            {
                resp = new PBMsgResponse { error = (int)EErrorCode.ERROR_OPCODE };
            }
            return Bytes(resp);
        }

        byte[] CheckAccount(PBMsgRequest req)
        {
            var r = Parse<PBLoginCheckAccountRequest>(req.msg);
            var id = string.IsNullOrEmpty(r.account_id) ? req.account_id : r.account_id;
            if (string.IsNullOrEmpty(id)) return null;
            var a = Account(id, true);
            a.token = Guid.NewGuid().ToString("N");
            Save(a);
            return Bytes(new PBLoginCheckAccountResponse { token = a.token });
        }

        byte[] Logic(ServerAccount a, PBMsgRequest req)
        {
            switch ((EMessageType)req.msg_id)
            {
                case EMessageType.MSGTYPE_CS_GET_PLAYER_DATA_OPERATOR: return GetPlayerData(a, Parse<PBGetUserAccountRequest>(req.msg));
                case EMessageType.MSGTYPE_CS_SAVEPALYER: return SavePlayer(a, Parse<PBSavePlayerDataRequest>(req.msg));
                case EMessageType.MSGTYPE_CS_FRIEND_OPERATOR: return Friends(a, Parse<PBFriendOperatorRequest>(req.msg));
                case EMessageType.MSGTYPE_CS_MAIL_OPERATOR: return Mail(a, Parse<PBMailOperatorRequest>(req.msg));
                case EMessageType.MSGTYPE_CS_PLAYER_PIC_DATA_OPERATOR: return Picture(a, Parse<PBPlayerPicDataRequest>(req.msg));
                default: return null;
            }
        }

        byte[] GetPlayerData(ServerAccount a, PBGetUserAccountRequest r)
        {
            bool isNew = a.profile == null;
            a.profile ??= new PBPlayerProfile();
            var acc = a.profile.account ??= new PBUserAccount();
            acc.user_id = a.id;
            if (string.IsNullOrEmpty(acc.user_name)) acc.user_name = r.account_name ?? "";
            if (acc.firstLoginTime == 0) acc.firstLoginTime = Now;
            if (acc.lastLoginTime / 86400 != Now / 86400) acc.loginTotalDays++;
            acc.lastLoginTime = Now;
            return Bytes(new PBGetUserAccountResponse
            {
                player_data = a.profile,
                server_time = Now,
                b_new_player = isNew,
                local_version = a.version,
                mail_count = new SCMailCount { mailCount = a.mails.Count },
            });
        }

        byte[] SavePlayer(ServerAccount a, PBSavePlayerDataRequest r)
        {
            if (r.player_data == null) return null;
            // A copy older than the stored one is refused unless forced.
            if (!r.b_force && string.CompareOrdinal(r.version ?? "", a.version) < 0)
                return Bytes(new PBSavePlayerDataResponse { type = EUserDenialType.UDT_Common, save_version = r.version });
            a.profile = r.player_data;
            a.save_seq++;
            a.version = "1.0.1." + a.save_seq.ToString("D8");
            return Bytes(new PBSavePlayerDataResponse { save_version = a.version });
        }

        byte[] Friends(ServerAccount a, PBFriendOperatorRequest r)
        {
            IEnumerable<string> ids = a.friends;
            switch (r.type)
            {
                case EFriendOpType.FOT_Add:
                    // The other player is asked by mail; accepting it (MOT_Receive) makes them friends.
                    foreach (var id in r.user_id.Where(id => id != a.id && accounts.ContainsKey(id) && !Asked(a, id)))
                        Post(accounts[id], EMailType.MT_FriendApply, a);
                    break;
                case EFriendOpType.FOT_Recommend:
                    ids = accounts.Keys.Where(id => id != a.id && !a.friends.Contains(id) && accounts[id].profile != null).OrderBy(id => id);
                    break;
                case EFriendOpType.FOT_Tell:
                    // Friends the player moved past hear of it by mail.
                    foreach (var id in r.user_id.Where(a.friends.Contains))
                        Post(accounts[id], EMailType.MT_RankSurpassed, a);
                    break;
                case EFriendOpType.FOT_Ask:
                    break;
                default: return null;
            }
            var group = new PlayerTypeFriends { type = EFriendType.FT_Game };
            foreach (var id in ids.ToList())
            {
                var p = accounts[id].profile ?? new PBPlayerProfile();
                int played = p.star1_level_count + p.star2_level_count + p.star3_level_count;
                group.friend.Add(new PBPlayerFriendData
                {
                    user_id = id,
                    user_name = string.IsNullOrEmpty(p.player_name) ? id : p.player_name,
                    current_level = p.current_level_no,
                    triple_star_pro = played == 0 ? 0 : (int)Math.Round(100.0 * p.star3_level_count / played, MidpointRounding.ToEven),
                    is_can_add = !Asked(a, id),
                });
            }
            var all = new PlayerAllFriendsDatas();
            all.db_data.Add(group);
            return Bytes(new PBFriendOperatorResponse { friend_datas = all });
        }

        byte[] Mail(ServerAccount a, PBMailOperatorRequest r)
        {
            var resp = new PBMailOperatorResponse { type = r.type, result = EMailGetBackType.MGB_Success };
            var named = a.mails.Where(m => r.mail_ID.Contains(m.mail_ID)).ToList();
            switch (r.type)
            {
                case EMailOperatorType.MOT_Ask:
                    resp.mail_data.AddRange(a.mails);
                    resp.mail_ID.AddRange(a.mails.Select(m => m.mail_ID));
                    break;
                case EMailOperatorType.MOT_Receive:
                    resp.mail_ID.AddRange(named.Select(m => m.mail_ID));
                    if (named.Count == 0 || named.Any(m => m.end_time != 0 && m.end_time < Now))
                    {
                        resp.result = EMailGetBackType.MOT_Expired;
                        break;
                    }
                    resp.receive_data = new PBReceiveData();
                    foreach (var m in named)
                    {
                        if (m.type == EMailType.MT_FriendApply && accounts.TryGetValue(m.user_id, out var from) && !a.friends.Contains(from.id))
                        {
                            a.friends.Add(from.id);
                            from.friends.Add(a.id);
                            Post(from, EMailType.MT_FriendAgreed, a);
                        }
                        if (m.type == EMailType.MT_EnergySend) resp.receive_data.add_heart++;
                        resp.receive_data.add_item.AddRange(m.item);
                        resp.receive_data.add_item.AddRange(m.activity_item);
                        m.item.Clear();
                        m.activity_item.Clear();
                    }
                    break;
                case EMailOperatorType.MOT_Del:
                    resp.mail_ID.AddRange(named.Select(m => m.mail_ID));
                    a.mails.RemoveAll(named.Contains);
                    break;
                default: return null;
            }
            return Bytes(resp);
        }

        byte[] Picture(ServerAccount a, PBPlayerPicDataRequest r)
        {
            if (r.type == EUserPicOperatorType.UPO_Set && r.pic_data != null)
            {
                r.pic_data.permit_id = r.permit_id;
                a.pics.RemoveAll(p => p.permit_id == r.permit_id);
                a.pics.Add(r.pic_data);
            }
            else if (r.type != EUserPicOperatorType.UPO_Get) return null;
            var pic = a.pics.FirstOrDefault(p => p.permit_id == r.permit_id);
            return pic == null ? null : Bytes(new PBPlayerPicDataResponse { pic_data = pic });
        }

        bool Asked(ServerAccount a, string id) => a.friends.Contains(id) || accounts[id].mails.Any(m => m.type == EMailType.MT_FriendApply && m.user_id == a.id);

        void Post(ServerAccount to, EMailType type, ServerAccount from)
        {
            to.mails.Add(new PBMailData { mail_ID = Guid.NewGuid().ToString("N"), type = type, user_id = from.id, user_name = string.IsNullOrEmpty(from.profile?.player_name) ? from.id : from.profile.player_name, send_time = (uint)Now });
            Save(to);
        }

        ServerAccount Account(string id, bool create)
        {
            if (!accounts.TryGetValue(id, out var a) && create) accounts[id] = a = new ServerAccount { id = id };
            return a;
        }

        void Save(ServerAccount a) => Store(Path.Combine(AccountDir, Convert.ToHexString(Encoding.UTF8.GetBytes(a.id)) + ".bin"), a);

        // ---- sign-in: a code (from the page) is exchanged once for an access token
        byte[] SignInToken(string code, ref int status)
        {
            // Only the code is checked here. Google's token endpoint also checks grant_type,
            // client_id and redirect_uri. A refresh request carries no code, so it gets
            // invalid_grant here, where Google would issue a new access token.
            if (code == null || !codes.Remove(code))
            {
                status = 400;
                return Json(new { error = "invalid_grant" });
            }
            var access = Guid.NewGuid().ToString("N");
            // Access tokens are held only in memory, so they are lost when the process stops, and
            // they never expire even though the reply says 3600 seconds. Google's tokens stop
            // working after that time.
            accessTokens.Add(access);
            // id_token is always empty here, whereas Google returns a signed JWT when the openid
            // scope was requested.
            return Json(new { access_token = access, token_type = "Bearer", expires_in = 3600, refresh_token = Guid.NewGuid().ToString("N"), id_token = "" });
        }

        // ---- level-editor server: WWWForm with a PBHttpMessage "head"; the reply head carries request id + 4096
        byte[] EditorLogin(byte[] body)
        {
            var token = MiniJSON.Json.Deserialize(Encoding.UTF8.GetString(body)) as IDictionary<string, object>;
            var device = token != null && token.TryGetValue("device_id", out var d) ? d as string : null;
            if (string.IsNullOrEmpty(device) || !token.TryGetValue("access_token", out var access) || !accessTokens.Contains(access as string ?? ""))
                return Json(new { code = 400 });
            var u = editor.users.FirstOrDefault(x => x.device_id == device);
            if (u == null) editor.users.Add(u = new EditorUser { device_id = device, id = editor.users.Count + 1 });
            u.token = Guid.NewGuid().ToString("N");
            Store(EditorFile, editor);
            return Json(new { code = 200, md5Token = u.token, timestamp = (int)Now, user = new { id = u.id } });
        }

        byte[] EditorMessage(Dictionary<string, byte[]> form)
        {
            var head = Parse<PBHttpMessage>(form["head"]);
            var reply = new PBHttpMessage { msg_id = head.msg_id + EditorReplyOffset, session_id = head.session_id, user_id = head.user_id };
            var device = form.TryGetValue("deviceToken", out var t) ? Encoding.UTF8.GetString(t) : "";
            if (!editor.users.Any(u => u.id == head.user_id && u.token == device))
                reply.ret_code = (int)EErrorCode.ERROR_VERIFY;
            else
            {
                try { reply.body = Editor((EMessageId)head.msg_id, head.body ?? new byte[0]); }
                catch (Exception) { reply.body = null; }
                if (reply.body == null) reply.ret_code = (int)EErrorCode.ERROR_OPCODE;
                else Store(EditorFile, editor);
            }
            return Bytes(reply);
        }

        byte[] Editor(EMessageId id, byte[] body)
        {
            var root = editor.library;
            switch (id)
            {
                case EMessageId.MSG_M3LevelList_Request:
                {
                    var r = Parse<PBM3LevelListRequest>(body);
                    var node = string.IsNullOrEmpty(r.parent_id) ? root : FindList(root, r.parent_id);
                    return node == null ? null : Bytes(new PBM3LevelListResponse { list_tree = Copy(node, r.isCompleted ? int.MaxValue : r.depth, r.isCompleted) });
                }
                case EMessageId.MSG_M3LevelIdCreate_Request:
                    editor.next_level_id++;
                    return Bytes(new PBM3LevelIdCreateResponse { level_info = new PBLevelSummary { level_id = editor.next_level_id.ToString(), create_time = (uint)Now } });
                case EMessageId.MSG_M3LevelSave_Request:
                {
                    var r = Parse<PBM3LevelSaveRequest>(body);
                    var sum = r.level_info ?? new PBLevelSummary();
                    if (string.IsNullOrEmpty(sum.level_id)) sum.level_id = r.level_data?.level_id ?? "";
                    if (sum.level_id == "" || r.level_data == null) return null;
                    // A level from a folder the library doesn't know (no parent) goes to its "default" list, which a pull brings to the default folder.
                    var listId = string.IsNullOrEmpty(r.parent_id) ? "default" : r.parent_id;
                    var target = FindList(root, listId);
                    if (target == null) root.sub_lists.Add(target = new PBLevelListDetail { list_id = listId, alias_name = listId, create_time = (uint)Now });
                    var resp = new PBM3LevelSaveResponse { level_id = sum.level_id };
                    var parent = FindParent(root, sum.level_id);
                    if (parent != null)
                    {
                        var old = parent.levels.First(l => l.level_id == sum.level_id);
                        sum.create_time = old.create_time;
                        parent.levels.Remove(old);
                        if (parent != target) resp.old_parent_id = parent.list_id;
                    }
                    else sum.create_time = (uint)Now;
                    sum.modify_time = (uint)Now;
                    sum.levelSetting = Bytes(r.level_data);
                    target.levels.Add(sum);
                    return Bytes(resp);
                }
                default: return null;
            }
        }

        static PBLevelListDetail FindList(PBLevelListDetail n, string id) =>
            n.list_id == id ? n : n.sub_lists.Select(s => FindList(s, id)).FirstOrDefault(x => x != null);

        static PBLevelListDetail FindParent(PBLevelListDetail n, string levelId) =>
            n.levels.Any(l => l.level_id == levelId) ? n : n.sub_lists.Select(s => FindParent(s, levelId)).FirstOrDefault(x => x != null);

        static PBLevelListDetail Copy(PBLevelListDetail n, int depth, bool withSettings)
        {
            var c = new PBLevelListDetail { list_id = n.list_id, alias_name = n.alias_name, create_time = n.create_time };
            foreach (var l in n.levels)
            {
                var s = Serializer.DeepClone(l);
                if (!withSettings) s.levelSetting = null;
                c.levels.Add(s);
            }
            if (depth > 1) c.sub_lists.AddRange(n.sub_lists.Select(s => Copy(s, depth - 1, withSettings)));
            return c;
        }

        // ---- BI collector: multipart field "file"
        byte[] BiUpload(Dictionary<string, byte[]> form)
        {
            var dir = Path.Combine(dataDir, "bi");
            Directory.CreateDirectory(dir);
            var name = Path.GetFileName(form.TryGetValue("file:name", out var n) ? Encoding.UTF8.GetString(n) : "");
            if (name == "") name = DateTime.UtcNow.Ticks + ".log";
            using (var f = new FileStream(Path.Combine(dir, name), FileMode.Append)) f.Write(form["file"]);
            return Json(new { code = 200 });
        }

        // ---- update control and CDN: files under dataDir/cdn/<client>/<data>/<bundle folder>/
        byte[] Get(string path, string range, ref int status)
        {
            if (path == "/update")
                return Encoding.UTF8.GetBytes(UnityEngine.JsonUtility.ToJson(UpdateControl()));
            var rel = Uri.UnescapeDataString(path).TrimStart('/');
            var file = Path.GetFullPath(Path.Combine(dataDir, rel));
            var cdn = Path.GetFullPath(CdnDir) + Path.DirectorySeparatorChar;
            if (file.StartsWith(cdn, StringComparison.Ordinal))
            {
                if (File.Exists(file))
                {
                    // A download resumed from byte n asks for "bytes=n-".
                    var bytes = File.ReadAllBytes(file);
                    var from = Regex.Match(range ?? "", @"^bytes=(\d+)-$");
                    if (!from.Success) return bytes;
                    status = 206;
                    return bytes[(int)Math.Min(long.Parse(from.Groups[1].Value), bytes.Length)..];
                }
                // An expansion file's config (<file>.xml): its CRC and length.
                if (Path.GetExtension(file) == ".xml" && File.Exists(file[..^4]))
                {
                    var obb = File.ReadAllBytes(file[..^4]);
                    var crc = new ICSharpCode.SharpZipLib.Checksum.Crc32();
                    crc.Update(obb);
                    var xml = new StringWriter();
                    new System.Xml.Serialization.XmlSerializer(typeof(SelbeRix.OBBInfo)).Serialize(xml, new SelbeRix.OBBInfo { CRC32 = crc.Value, Length = obb.Length });
                    return Encoding.UTF8.GetBytes(xml.ToString());
                }
                if (Path.GetFileName(file) == "filelist.txt" && Directory.Exists(Path.GetDirectoryName(file)))
                    return Encoding.UTF8.GetBytes(UnityEngine.JsonUtility.ToJson(FileList(Path.GetDirectoryName(file), cdn)));
                if (Path.GetFileName(file) == "res_version.json" && Directory.Exists(Path.GetDirectoryName(file)))
                    return ResVersion(DataVersion(Path.GetDirectoryName(file), cdn));
            }
            status = 404;
            return new byte[0];
        }

        PBUpdateControl UpdateControl()
        {
            var control = new PBUpdateControl { control_version = "1", data_addr = Url + "cdn", client = new PBAvailableClient() };
            if (!Directory.Exists(CdnDir)) return control;
            foreach (var c in Directory.GetDirectories(CdnDir))
            {
                if (!int.TryParse(Path.GetFileName(c), out var client)) continue;
                var data = Directory.GetDirectories(c).Select(d => int.TryParse(Path.GetFileName(d), out var v) ? v : 0).Max();
                if (data == 0) continue;
                control.client.version_info.Add(new PBVersionInfo { client_version = client, data_version = data });
                control.client.top_version = Math.Max(control.client.top_version, client);
            }
            return control;
        }

        // The data version of a folder cdn/<client>/<data>/...
        static int DataVersion(string dir, string cdn)
        {
            var parts = dir.Substring(cdn.Length).Split(Path.DirectorySeparatorChar);
            return parts.Length > 1 && int.TryParse(parts[1], out var v) ? v : 0;
        }

        // The device's res_version.json: the data version a patch brings it to.
        static byte[] ResVersion(int data) => Encoding.UTF8.GetBytes(UnityEngine.JsonUtility.ToJson(new PBDataVersionInfo { data_version = data }));

        // The patch's files; a res_version.json the folder lacks is made, so the device's version moves with the patch.
        static PBFileVersionList FileList(string dir, string cdn)
        {
            var list = new PBFileVersionList { data_version = DataVersion(dir, cdn) };
            var files = Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Select(f => (path: Path.GetRelativePath(dir, f).Replace('\\', '/'), bytes: File.ReadAllBytes(f))).ToList();
            if (!files.Any(f => f.path == "res_version.json")) files.Add(("res_version.json", ResVersion(list.data_version)));
            foreach (var (path, bytes) in files.OrderBy(f => f.path, StringComparer.Ordinal))
            {
                var crc = new ICSharpCode.SharpZipLib.Checksum.Crc32();
                crc.Update(bytes);
                list.file_version.Add(new PBFileVersion
                {
                    file_path = path,
                    hash = Convert.ToHexString(System.Security.Cryptography.MD5.HashData(bytes)).ToLowerInvariant(),
                    crc32 = (uint)crc.Value,
                    size = (uint)bytes.Length,
                });
            }
            return list;
        }

        // ---- helpers
        static Dictionary<string, byte[]> Multipart(string contentType, byte[] body)
        {
            var m = Regex.Match(contentType, "boundary=\"?([^\";]+)");
            var form = new Dictionary<string, byte[]>();
            if (!m.Success) return form;
            var delim = Encoding.ASCII.GetBytes("--" + m.Groups[1].Value);
            var at = IndexOf(body, delim, 0);
            while (at >= 0)
            {
                int start = at + delim.Length, next = IndexOf(body, delim, start);
                if (next < 0) break;
                var headEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
                if (headEnd > 0 && headEnd < next)
                {
                    var head = Encoding.UTF8.GetString(body, start, headEnd - start);
                    var name = Regex.Match(head, "[;\\s]name=\"([^\"]*)\"");
                    int from = headEnd + 4, to = next;
                    if (to - 2 >= from && body[to - 2] == '\r' && body[to - 1] == '\n') to -= 2;
                    if (name.Success)
                    {
                        form[name.Groups[1].Value] = body[from..to];
                        var file = Regex.Match(head, "filename=\"([^\"]*)\"");
                        if (file.Success) form[name.Groups[1].Value + ":name"] = Encoding.UTF8.GetBytes(file.Groups[1].Value);
                    }
                }
                at = next;
            }
            return form;
        }

        static int IndexOf(byte[] hay, byte[] needle, int from)
        {
            for (int i = from; i <= hay.Length - needle.Length; i++)
            {
                int j = 0;
                while (j < needle.Length && hay[i + j] == needle[j]) j++;
                if (j == needle.Length) return i;
            }
            return -1;
        }

        static T Parse<T>(byte[] data) => Serializer.Deserialize<T>(new MemoryStream(data ?? new byte[0]));

        static byte[] Bytes<T>(T pb)
        {
            var ms = new MemoryStream();
            Serializer.Serialize(ms, pb);
            return ms.ToArray();
        }

        static byte[] Json(object o) => System.Text.Json.JsonSerializer.SerializeToUtf8Bytes(o);

        static T Load<T>(string path) { using var f = File.OpenRead(path); return Serializer.Deserialize<T>(f); }

        static void Store<T>(string path, T value)
        {
            File.WriteAllBytes(path + ".tmp", Bytes(value));
            File.Move(path + ".tmp", path, true);
        }
    }
}
