/*
 * Holds the player's booster counts in memory and applies reward packs. On load, boosters from the
 * profile's booster_bag are indexed by product ID; on save, the bag's list is rebuilt from that
 * index. AddBooster and RemoveBooster change counts and raise HandlePlayerBoostersNumChanged with
 * the resulting quantity. AddPackedItem routes each pack type to the balance, task or booster
 * logic.
 */
using SelbeRix.Config;
using System;
using System.Collections.Generic;

using SelbeRix.Common;

namespace SelbeRix
{
    /// <summary>
    /// Receives the product ID and the quantity left after the change, not the amount added or
    /// removed.
    /// </summary>
    public delegate void HandlePlayerBoostersNumChanged(uint boosterProductId, uint number);

    // 道具逻辑层
    public class PlayerItemLogic : PlayerLogicBase
    {
        /// <summary>
        /// Keyed by booster_product_id; it holds the PBBoosterData entries read from the profile
        /// list in OnLoadData and written back in OnSaveData.
        /// </summary>
        private Dictionary<uint, PBBoosterData> _boosters = new Dictionary<uint, PBBoosterData>();

        public PlayerItemLogic() { }

        protected override void OnLoadData()
        {
            if (this.m_PlayerData.booster_bag != null)
            {
                for (int i = 0; i < this.m_PlayerData.booster_bag.boosters.Count; i++)
                {
                    PBBoosterData boosterProto = this.m_PlayerData.booster_bag.boosters[i];
                    // When the bag lists a product twice, only the first entry is kept, so later
                    // duplicates are not written back on save.
                    if (!this._boosters.ContainsKey(boosterProto.booster_product_id))
                    {
                        this._boosters.Add(boosterProto.booster_product_id, boosterProto);
                    }
                }
            }
        }

        protected override void RegisterMessages()
        {
        }

        protected override void OnSaveData()
        {
            // 写回到pb
            if (this._boosters.Count > 0)
            {
                if (this.m_PlayerData.booster_bag == null)
                {
                    this.m_PlayerData.booster_bag = new PBBoosterBag();
                }
                this.m_PlayerData.booster_bag.boosters.Clear();
                foreach (var rd in this._boosters.Values)
                {
                    this.m_PlayerData.booster_bag.boosters.Add(rd);
                }
            }
        }

        public UInt32 GetBoosterQuantity(UInt32 boosterProductId)
        {
            PBBoosterData boosterProto;
            if (this._boosters.TryGetValue(boosterProductId, out boosterProto))
            {
                return boosterProto.quantity;
            }
            // Unknown product IDs read as zero.
            return 0;
        }

        public event HandlePlayerBoostersNumChanged HandlePlayerBoostersNumChanged;

        public void RemoveBooster(UInt32 productId, UInt32 quantity)
        {
            PBBoosterData boosterProto;
            UInt32 leftNum = 0;
            if (this._boosters.TryGetValue(productId, out boosterProto))
            {
                // Removal is clamped at zero: holding 3 and removing 5 leaves 0.
                if (boosterProto.quantity < quantity)
                {
                    boosterProto.quantity = 0;
                }
                else
                {
                    boosterProto.quantity -= quantity;
                }
                leftNum = boosterProto.quantity;
            }
            // The event also fires for a product that was never held, reporting 0.
            if (this.HandlePlayerBoostersNumChanged != null)
            {
                this.HandlePlayerBoostersNumChanged(productId, leftNum);
            }
        }

        public void AddBooster(UInt32 productId, UInt32 quantity, bool notify = true)
        {
            PBBoosterData boosterProto;
            UInt32 leftNum = 0;
            if (this._boosters.TryGetValue(productId, out boosterProto))
            {
                boosterProto.quantity += quantity;
                leftNum = boosterProto.quantity;
            }
            else
            {
                boosterProto = new PBBoosterData();
                boosterProto.booster_product_id = productId;
                boosterProto.quantity = quantity;
                this._boosters.Add(productId, boosterProto);
                leftNum = quantity;
            }
            // Passing notify as false updates the count silently.
            if (this.HandlePlayerBoostersNumChanged != null && notify)
            {
                this.HandlePlayerBoostersNumChanged(productId, leftNum);
            }
        }

        public void AddPackedItem(PBPackedItem pack, int eventRelateId = 0)
        {
            if (pack == null)
                return;
            if (pack.item_type == EItemType.Item_None)
                return;
            // Coin and task packs both add coins; they differ only in the action source passed,
            // Auto versus Award.
            if (pack.item_type == EItemType.Item_Coin)
            {
                PlayerLogic.GetInstance().BalanceLogic.AddMoney(ECurrencyXType.Currency_Coin, pack.unit_num, BI.eBITokenActionSource.Auto);
            }
            else if (pack.item_type == EItemType.Item_Task)
            {
                PlayerLogic.GetInstance().BalanceLogic.AddMoney(ECurrencyXType.Currency_Coin, pack.unit_num, BI.eBITokenActionSource.Award);
            }
            else if (pack.item_type == EItemType.Item_Public)
            {
                PlayerLogic.GetInstance().BalanceLogic.AddMoney(ECurrencyXType.Currency_Public, pack.unit_num, BI.eBITokenActionSource.Auto);
            }
            else if (pack.item_type == EItemType.Item_ParentProgress)
            {
                // Progress packs add no item; they dispatch a task-progress trigger of unit_num
                // points tied to eventRelateId.
                PBEventTrigger trigger = new PBEventTrigger();
                trigger.event_code = SelbeRix.Config.ETriggerEvent.Event_TaskProgressPoint;
                trigger.relate_id = eventRelateId;
                trigger.amount = pack.unit_num;
                PlayerLogic.GetInstance().TaskLogic.DispatchTriggerEvent(trigger);
            }
            else if (pack.item_type == EItemType.Item_Booster)
            {
                // item_sheet_id is used as the booster product ID. Pack types not matched above
                // are ignored.
                this.AddBooster((uint)pack.item_sheet_id, (uint)pack.unit_num, true);
            }
        }
    }
}
