using System;
using System.IO;
using System.Linq;
using SelbeRix;
using SelbeRix.Common;
using SelbeRix.Config;
using SelbeRix.Match3;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class PlayerTests
    {
        const string Hud = "Canvas/Canvas0/GameView/Anchor_TopLeft/";
        static PlayerBalanceLogic Balance => LogicSingleton<PlayerLogic>.GetInstance().BalanceLogic;
        static string Text(string path) => GameObject.Find(path).GetComponent<Text>().text;

        // Clicks the button at path once it is shown and waits for done.
        static void Click(string path, Func<bool> done)
        {
            Assert.True(Host.Program.Run(() => GameObject.Find(path)?.GetComponent<Button>()?.IsInteractable() == true, 600), path);
            GameObject.Find(path).GetComponent<Button>().onClick.Invoke();
            Assert.True(Host.Program.Run(done, 600), path);
        }

        static void InTown(Action<PBPlayerProfile> player, Action play)
        {
            try
            {
                TownTests.EnterTown(p => { p.account.user_id = "player-tests"; player(p); });
                Assert.True(Host.Program.Run(() => Host.Scenes.AtTown() && Text(Hud + "image_power/Timer") != "", 600));
                play();
            }
            finally
            {
                TownTests.LeaveTown();
            }
        }

        // Out of hearts, the HUD's add button opens BuyLives; buying spends the coins and fills the hearts.
        [Fact]
        public void BuyLivesTradesCoinsForHearts()
        {
            InTown(p => { p.balance.heart = 0; p.balance.gold_coin = 1000; }, () =>
            {
                var config = GameConfigManager.instance.GetXmlByName<PBGameConfig>("game_config");
                Click(Hud + "image_power/add", () => UIManager.instance.IsShow("BuyLives"));
                Assert.Equal(config.buy_lives_cost.ToString(), Text("Canvas/Canvas2/BuyLives/bg/btn/text/gold"));
                Click("Canvas/Canvas2/BuyLives/bg/btn", () => !UIManager.instance.IsShow("BuyLives"));
                Assert.Equal(1000 - (int)config.buy_lives_cost, Balance.GetMoney(ECurrencyXType.Currency_Coin));
                Assert.Equal((int)config.buy_lives_once, Balance.GetMoney(ECurrencyXType.Currency_Heart));
                Assert.Equal(config.buy_lives_once.ToString(), Text(Hud + "image_power/Num"));
            });
        }

        // The preview's booster button, with none owned, opens BuyBoosters; buying spends its price and grants the booster.
        [Fact]
        public void BuyBoostersTradesCoinsForABooster()
        {
            InTown(p => p.balance.gold_coin = 1000, () =>
            {
                var product = BoostersConfigManager.Instance.GetFrontProducts()[0];
                Click("Canvas/Canvas0/GameView/Anchor_BottomRight/btn_match3", () => GameObject.Find("Canvas/Canvas2/LevelPreview/bg/BtnProps1") != null);
                Click("Canvas/Canvas2/LevelPreview/bg/BtnProps1", () => UIManager.instance.IsShow("BuyBoosters") && Text("Canvas/Canvas2/BuyBoosters/bg/btn/text/gold") != "");
                Assert.Equal(product.name, Text("Canvas/Canvas2/BuyBoosters/bg/title"));
                Click("Canvas/Canvas2/BuyBoosters/bg/btn", () => !UIManager.instance.IsShow("BuyBoosters"));
                Assert.Equal(1000 - product.price, Balance.GetMoney(ECurrencyXType.Currency_Coin));
                Assert.Equal(product.bind_count, LogicSingleton<PlayerLogic>.GetInstance().ItemLogic.GetBoosterQuantity(product.id));
                Assert.True(product.bind_count > 0);
            });
        }

        // Lives refill one per lives_cd_seconds since lives_cd_timepoint, up to max_lives; a refill restarts the countdown.
        [Theory]
        [InlineData(1, 600, 1, 1200)]
        [InlineData(2, 2 * 1800 + 600, 4, 1800)]
        [InlineData(4, 3 * 1800, 5, 0)]
        public void LivesRefillOnTheirTimerUpToMaxLives(int hearts, int secondsAgo, int expected, int secondsLeft)
        {
            InTown(p => { p.balance.heart = hearts; p.balance.lives_cd_timepoint = DateTime.Now.ToFileTime() / 10000000L - secondsAgo; }, () =>
            {
                Assert.Equal(expected, Balance.GetMoney(ECurrencyXType.Currency_Heart));
                Assert.Equal(expected.ToString(), Text(Hud + "image_power/Num"));
                if (secondsLeft == 0)
                    Assert.Equal("FULL", Text(Hud + "image_power/Timer"));
                else
                    Assert.InRange(Balance.LeftSecondsToUpdateLives, secondsLeft - 5, secondsLeft);
            });
        }
    }
}
