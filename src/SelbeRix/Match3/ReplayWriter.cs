/*
 * Collects match-three input records for one level and saves them as a protobuf file when the
 * singleton's scene object is destroyed. Begin must be called first; AddRecord silently drops
 * records before that.
 */
using SelbeRix.Config;
using ProtoBuf;
using System.IO;
using System;

namespace SelbeRix.Match3
{
    public class ReplayWriter : SingletonDestroyOnLoad<ReplayWriter>
    {
        private PBMatch3Replay _replayData;
        public ReplayWriter()
        {

        }

        public void Begin(string folder, string levelId, string levelName, uint seed)
        {
            // Calling Begin again discards any records not yet written.
            _replayData = new PBMatch3Replay();
            _replayData.level_folder = folder;
            _replayData.level_id = levelId;
            _replayData.level_name = levelName;
            _replayData.seed = seed;
        }

        public void AddRecord(int frameCount, EMatch3RecordType mrtype, uint x0, uint y0, uint x1, uint y1, uint chipId)
        {
            if (_replayData == null)
                return;

            PBMatch3Record record = new PBMatch3Record();
            record.frame_count = (uint)frameCount;
            record.record_type = mrtype;
            record.x0 = x0;
            record.y0 = y0;
            record.x1 = x1;
            record.y1 = y1;
            record.chip_id = chipId;

            _replayData.records.Add(record);
        }

        public override void OnDestroy()
        {
            if (_replayData == null)
                return;

            // An empty session writes no file.
            if (_replayData.records.Count < 1)
                return;

            string folder = AssetPathDefine.ArchivesPath + "/replays";
            if (!Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
            // The name joins a local timestamp with the level name and id. Two sessions for the
            // same level that end within one second therefore share a name, and FileMode.Create
            // overwrites the earlier file.
            string file = string.Format("{0}/{1}_{2}_{3}", folder, DateTime.Now.ToString("yyyyMMdd_HHmmss"), _replayData.level_name, _replayData.level_id);
            using (FileStream fileStream = new FileStream(file, FileMode.Create))
            {
                Serializer.Serialize(fileStream, _replayData);
            }

            // Clearing the data stops a second OnDestroy from writing again.
            _replayData = null;
        }

        
    }
}
