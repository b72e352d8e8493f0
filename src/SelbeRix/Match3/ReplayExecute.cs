/*
 * Plays back a recorded match-three session by feeding its records to the board at the frames they
 * were captured. Start queues the records and registers Replay with FrameSchedule. Each frame,
 * Replay executes every record stamped with the current frame count. Swaps become two selections,
 * clears become a selection reset, and replacements destroy and respawn a chip.
 */
using System.Collections.Generic;
using SelbeRix.Config;

namespace SelbeRix.Match3
{
    public class ReplayExecute
    {
        private Queue<PBMatch3Record> _replayRecords;

        public ReplayExecute()
        {

        }

        public void Start(PBMatch3Replay replayData)
        {
            // Without replay data nothing is registered, so Replay never runs and the queue stays
            // null.
            if (replayData == null)
                return;

            _replayRecords = new Queue<PBMatch3Record>(replayData.records);
            FrameSchedule.Inst.RegisterAction(eFrameActionPriority.Replay, Replay, -1);
        }

        private void Replay()
        {
            if (_replayRecords.Count < 1)
                return;

            uint curFrameCount = (uint)FrameSchedule.Inst.FrameCount;
            while(_replayRecords.Count > 0)
            {
                PBMatch3Record record = _replayRecords.Peek();
                // Records must be in frame order: the loop stops at the first head record not
                // stamped with this frame, and only an exact frame match dequeues a record.
                if(record.frame_count == curFrameCount)
                {
                    record = _replayRecords.Dequeue();
                    ExecuteRecord(record);
                }
                else
                {
                    break;
                }
            }
        }

        private void ExecuteRecord( PBMatch3Record record )
        {
            switch (record.record_type)
            {
                case EMatch3RecordType.MR_Swap:
                    // Selects the first recorded cell and then the second; the uint coordinates
                    // are cast to int.
                    SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.SetSelectedPos(new Position((int)record.x0, (int)record.y0));
                    SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.SetSelectedPos(new Position((int)record.x1, (int)record.y1));
                    break;
                case EMatch3RecordType.MR_Clear:
                    SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.ClearSelectedPos(false);
                    break;
                case EMatch3RecordType.MR_Replace:
                    // As CheatsPanel.OnClickChip: the chip of the same group gives way to the recorded one.
                    var chipData = LevelManager.instance.GetChipData(record.chip_id);
                    var cell = SingletonDestroyOnLoad<LevelController>.Inst.Level.ChessBoard.GetCell(new Position((int)record.x0, (int)record.y0), true);
                    if (chipData == null || cell == null) break;
                    // Only the chip in the same group index as the new chip is destroyed, and only
                    // if one exists.
                    cell.GetChip(chipData.group_index)?.Destroy(new CellDestroyParam(eCellDestroyType.Matching), null, null);
                    cell.SpawnChip(chipData, 0, eSpawnType.Default);
                    break;
            }
        }
    }
}
