/*
 * Static helpers that expose player balances, character lists, new-character events and permits
 * through the PlayerLogic singleton, fetched afresh on every call. Every currency change goes
 * through BalanceLogic.AddMoney with eBITokenActionSource.Other, and the Judge methods spend by
 * passing the negated amount to the matching Add method.
 */
using System.Collections.Generic;
using SelbeRix;
using SelbeRix.Config;
using SelbeRix.BI;

namespace LuaFramework
{
	public static class PlayerDataProxy
	{
		/// <summary>
		/// Each Add method maps one currency: gold to Currency_Coin, dye to Currency_Public, star
		/// to Currency_Task and power to Currency_Heart; a negative amount takes currency away.
		/// </summary>
		public static void AddGold(int gold)
		{
			LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic.AddMoney(ECurrencyXType.Currency_Coin, gold, eBITokenActionSource.Other);
		}

		public static void AddDye(int dye)
		{
			LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic.AddMoney(ECurrencyXType.Currency_Public, dye, eBITokenActionSource.Other);
		}

		public static void AddStar(int star)
		{
			LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic.AddMoney(ECurrencyXType.Currency_Task, star, eBITokenActionSource.Other);
		}

		/// <summary>
		/// Sets or removes PF_InfiniteLives, then calls AddPower(0), which leaves the heart balance
		/// unchanged but still goes through AddMoney.
		/// </summary>
		public static void PowerInfinite(bool state)
		{
			if (state)
			{
				LogicSingleton<PlayerLogic>.GetInstance().CharacterLogic.SetFlag(EPlayerFlag.PF_InfiniteLives);
			}
			else
			{
				LogicSingleton<PlayerLogic>.GetInstance().CharacterLogic.RemoveFlag(EPlayerFlag.PF_InfiniteLives);
			}
			AddPower(0);
		}

		public static void AddPower(int power)
		{
			LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic.AddMoney(ECurrencyXType.Currency_Heart, power, eBITokenActionSource.Other);
		}

		/// <summary>
		/// The result is the check made before spending; with reduce set the amount is taken only
		/// when the balance covers it.
		/// </summary>
		public static bool JudgeGold(int gold, bool reduce = false)
		{
			int value = LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic.GetMoney(ECurrencyXType.Currency_Coin);
			bool result = value >= gold;
			if (reduce && result)
			{
				AddGold(-gold);
			}

			return result;
		}

		/// <summary>
		/// Same check-then-spend as JudgeGold, on Currency_Public.
		/// </summary>
		public static bool JudgeDye(int dye, bool reduce = false)
		{
			int value = LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic.GetMoney(ECurrencyXType.Currency_Public);
			bool result = value >= dye;
			if (reduce && result)
			{
				AddDye(-dye);
			}

			return result;
		}

		/// <summary>
		/// Same check-then-spend as JudgeGold, on Currency_Task.
		/// </summary>
		public static bool JudgeStar(int star, bool reduce = false)
		{
			int value = LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic.GetMoney(ECurrencyXType.Currency_Task);
			bool result = value >= star;
			if (reduce && result)
			{
				AddStar(-star);
			}

			return result;
		}

		/// <summary>
		/// Same check as JudgeGold, applied to hearts; nothing is spent when the check fails.
		/// </summary>
		public static bool JudgePower(int power, bool reduce = false)
		{
			int value = LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic.GetMoney(ECurrencyXType.Currency_Heart);
			bool result = value >= power;
			if (reduce && result)
			{
				AddPower(-power);
			}

			return result;
		}

		/// <summary>
		/// Character ids come back in the order CharacterLogic.GetCharacterDatas lists them.
		/// </summary>
		public static int[] GetCharacterDatas()
		{
			List<PBCharacterData> datas = LogicSingleton<PlayerLogic>.GetInstance().CharacterLogic.GetCharacterDatas();
			int[] ids = new int[datas.Count];
			for (int i = 0; i < datas.Count; i++)
			{
				ids[i] = datas[i].character_id;
			}

			return ids;
		}

		public static int[] GetCharacterPivotalDatas(int id)
		{
			PBCharacterData data = LogicSingleton<PlayerLogic>.GetInstance().CharacterLogic.GetCharacterData(id);
			int[] result = new int[data.pivotal_datas.Count];
			for (int i = 0; i < data.pivotal_datas.Count; i++)
			{
				result[i] = data.pivotal_datas[i].pivotal_id;
			}
			return result;
		}

		/// <summary>
		/// Tries, in order, the first PE_NewCharacter event's int_param1, then the first
		/// PE_NewCharacterPivotal event's int_param1, then the first owned character's id. With
		/// none of these it returns 0.
		/// </summary>
		public static int GetNewCharacter()
		{
			PBPlayerEventData data = LogicSingleton<PlayerLogic>.GetInstance().EventLogic.GetPlayerFirstEventByType(EPlayerEventType.PE_NewCharacter, false);
			if (data != null)
			{
				return data.int_param1;
			}

			data = LogicSingleton<PlayerLogic>.GetInstance().EventLogic.GetPlayerFirstEventByType(EPlayerEventType.PE_NewCharacterPivotal, false);
			if (data != null)
			{
				return data.int_param1;
			}

			List<PBCharacterData> characterDatas = LogicSingleton<PlayerLogic>.GetInstance().PlayerData.character_datas;
			if (characterDatas != null && characterDatas.Count > 0)
			{
				return characterDatas[0].character_id;
			}

			return 0;
		}

		public static bool HasNewCharacter()
		{
			// True when either new-character event type is present, checked in the same order as
			// GetNewCharacter.
			if (LogicSingleton<PlayerLogic>.GetInstance().EventLogic.HasPlayerEventType(EPlayerEventType.PE_NewCharacter))
			{
				return true;
			}

			return LogicSingleton<PlayerLogic>.GetInstance().EventLogic.HasPlayerEventType(EPlayerEventType.PE_NewCharacterPivotal);
		}

		public static bool IsNewTownHall()
		{
			return LogicSingleton<PlayerLogic>.GetInstance().EventLogic.HasPlayerEventType(EPlayerEventType.PE_NewTownhall);
		}

		public static bool JudgeCharacterState(int id)
		{
			return LogicSingleton<PlayerLogic>.GetInstance().EventLogic.HasPlayerEventType(EPlayerEventType.PE_NewCharacter, id);
		}

		/// <summary>
		/// Returns int_param2 of the first PE_NewCharacterPivotal event for id, or 0 when there is
		/// none.
		/// </summary>
		public static int JudgeCharacterPivotalState(int id)
		{
			PBPlayerEventData data = LogicSingleton<PlayerLogic>.GetInstance().EventLogic.GetPlayerFirstEventByType(EPlayerEventType.PE_NewCharacterPivotal, id, false);
			if (data != null)
			{
				return data.int_param2;
			}

			return 0;
		}

		public static void ChangeCharacterState(int id)
		{
			// Removes the PE_NewCharacter event for id, the event JudgeCharacterState(id) checks
			// for.
			LogicSingleton<PlayerLogic>.GetInstance().EventLogic.RemovePlayerEventByType(EPlayerEventType.PE_NewCharacter, id);
		}

		public static void ChangePivotalState(int characterId, int pivotalId)
		{
			LogicSingleton<PlayerLogic>.GetInstance().EventLogic.RemovePlayerEventByType(EPlayerEventType.PE_NewCharacterPivotal, characterId, pivotalId);
		}

		public static List<PBPermitData> GetPermitDatas()
		{
			return LogicSingleton<PlayerLogic>.GetInstance().PlayerData.permit_datas;
		}

		public static PBPermitData GetPermitData(int id)
		{
			// List.Find returns the first permit with a matching id, or null when none matches.
			return LogicSingleton<PlayerLogic>.GetInstance().PlayerData.permit_datas.Find(a => a.id == id);
		}

		public static void AddPermitData(PBPermitData permit)
		{
			// A null permit is ignored. No duplicate-id check is made, so GetPermitData returns
			// the earlier of two permits sharing an id.
			if (permit != null)
			{
				LogicSingleton<PlayerLogic>.GetInstance().PlayerData.permit_datas.Add(permit);
			}
		}
	}
}
