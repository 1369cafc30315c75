/*
 * Covers the shop: erasing ads for megaphones, buying megaphone products through
 * AndroidInAppPurchaseManager, and receiving presents. MegaphoneProducts brings a default user to
 * the megaphone product list. PayNextPurchase decides whether the next store purchase is paid.
 * Game.Restart sets it to -1, and the unpaid test relies on that. Texts reads the live texts under
 * PresentPanel clones.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests {
	public class ShopTests {
		static void MegaphoneProducts() {
			Game.AtHome();
			Game.Do("tap ButtonCs.ButtonGoShop");
			Game.RunUntil("Shop");
			Game.Do("tap ButtonCs.ButtonGoBuyMegaphone");
			Game.Do("wait 1");
		}

		[Fact]
		public void ShopOpensAndClosesTheAdPanelAndErasesAdsFor500MegaphonesOnce() {
			Game.AtHome(u => u.megaphone = 800);
			Game.Do("tap ButtonCs.ButtonGoShop");
			Game.RunUntil("Shop");
			// FindChild on the canvas also reaches an inactive AdPanel, which GameObject.Find
			// would miss, and the kept reference is read again after the panel is hidden.
			GameObject adPanel = GameObject.Find("canvas").transform.FindChild("AdPanel").gameObject;
			Game.Do("tap ShopAcquirer.OpenAdVisible");
			Assert.True(adPanel.activeSelf);
			Game.Do("tap ShopAcquirer.CloseAdVisible");
			Assert.False(adPanel.activeSelf);
			Game.Do("tap ShopAcquirer.OnClickAdErase");
			Assert.Equal("500メガホンで広告を消去しますか？", Game.Text("MessageBox/BoxArea/TextArea/TextMsg"));
			// The button is taken before the purchase so it can still be checked after it is
			// deactivated.
			GameObject button = GameObject.Find("canvas/ShopMenu/BtnAdVisible");
			Game.Do("tap MessageBox.clickOK");
			Game.Do("wait 1");
			// Erasing ads costs 500 megaphones (800 to 300). The button is then hidden and the
			// no-ad flag is written to the local data file.
			Assert.Equal(300, Game.User.megaphone);
			Assert.False(button.activeSelf);
			Assert.Equal(GameInfo.NEND_AD_OFF, StorageClass.readLocalData<LocalData>(GameInfo.LOCAL_DATA_FILE).noAd);

			StringWriter log = new StringWriter();
			Game.Server.Log = log;
			Game.Do("tap ShopAcquirer.OnClickAdErase");
			Game.Do("tap MessageBox.clickOK");
			Assert.Equal("メガホンが足りません", Game.Text("MessageBox/BoxArea/TextArea/TextMsg"));
			// With 300 left, the client refuses the second attempt itself: the server log shows no
			// changeMegaphone request.
			Assert.DoesNotContain("changeMegaphone", log.ToString());
		}

		[Fact]
		public void APaidPurchaseIsConsumedSentWithItsOrderAndAddsTheProductsMegaphones() {
			MegaphoneProducts();
			Assert.Equal("3000メガホン", Game.Text("canvas/pnlMegaphoneMenu/Megaphone4/MgText"));
			Assert.Equal("3400円", Game.Text("canvas/pnlMegaphoneMenu/Megaphone4/PayText"));
			Assert.Equal(new[] { "megaphone_100", "megaphone_300", "megaphone_600", "megaphone_1200", "megaphone_3000" },
				AndroidInAppPurchaseManager.instance.inventory.products.Select(p => p.SKU));
			StringWriter log = new StringWriter();
			Game.Server.Log = log;
			// Marks the next purchase as paid at 360 yen. The server log must show the SKU
			// megaphone_300, the order id and that amount, and 300 plus 300 bought gives 600.
			AndroidInAppPurchaseManager.instance.PayNextPurchase(360);
			Game.Do("tap MegaphoneAcquirer.OpenMegaphonePanel canvas/pnlMegaphoneMenu/Megaphone1");
			Game.Do("wait 1");
			Assert.Matches("buyMegaphone ok: megaphone_300 order standin-order-\\d+ 360 yen", log.ToString());
			Assert.Equal(600, Game.User.megaphone);
			Assert.Equal("メガホンを購入しました。", Game.Text("MessageBox/BoxArea/TextArea/TextMsg"));
		}

		[Fact]
		public void AnUnpaidPurchaseShowsTheStoresFailureAddsNothingAndBackLeavesTheShop() {
			MegaphoneProducts();
			List<string> output = new List<string>();
			// Output is captured by hand and set back to Console.WriteLine once the purchase
			// finishes.
			StandIn.Output = output.Add;
			// The next purchase is unpaid, as Game.Restart left it, so the store reports a failure
			// and no buyMegaphone is sent.
			Game.Do("tap MegaphoneAcquirer.OpenMegaphonePanel canvas/pnlMegaphoneMenu/Megaphone0");
			Game.Do("wait 1");
			StandIn.Output = System.Console.WriteLine;
			Assert.Contains(output, l => l.StartsWith("[dialog] Product Purchase Failed"));
			Assert.DoesNotContain(output, l => l.Contains("buyMegaphone"));
			Assert.Equal(300, Game.User.megaphone);
			Game.Do("tap MegaphoneAcquirer.BackButton");
			Game.Do("wait 1");
			Assert.Null(GameObject.Find("canvas/pnlMegaphoneMenu"));
			Assert.NotNull(GameObject.Find("canvas"));
		}

		[Fact]
		public void ReceivingEveryPresentMarksThePanelsAndHidesTheHomeBubble() {
			Game.AtHome();
			Assert.True(GameObject.Find("CanvasHome").transform.FindChild("TigerFrame/Serif").gameObject.activeSelf);
			Game.Do("tap ButtonCs.ButtonGoPresent");
			Game.RunUntil("Present");
			Game.Do("wait 1");
			Assert.Equal(new[] { "メガホン100個", "スタミナドリンク2個" }, Texts("/Text"));
			Game.Do("tap PresentPanel#0.OnPrstButton");
			Game.Do("tap MessageBox.clickOK");
			Game.Do("tap PresentPanel#1.OnPrstButton");
			Game.Do("tap MessageBox.clickOK");
			Assert.Equal(new[] { "受け取り済", "受け取り済" }, Texts("/Btn/Text"));
			// Status 2 marks a received present on the server. The counts are 300 plus 100
			// megaphones and 3 plus 2 of item 1.
			Assert.All(Game.User.presents, p => Assert.Equal(2, p.status));
			Assert.Equal(400, Game.User.megaphone);
			Assert.Equal(5, Game.User.ItemCount(1));
			Game.Do("tap ButtonCs.ButtonGoHome");
			Game.RunUntil("Home");
			Game.Do("wait 1");
			Assert.False(GameObject.Find("CanvasHome").transform.FindChild("TigerFrame/Serif").gameObject.activeSelf);
		}

		[Fact]
		public void APresentReceivedMeanwhileIsRefusedWithTheServersMessageAndStaysOpen() {
			Game.AtHome();
			Game.Do("tap ButtonCs.ButtonGoPresent");
			Game.RunUntil("Present");
			Game.Do("wait 1");
			// The server marks the first present received before the tap, so the client's request
			// is refused and the server's message is shown.
			Game.Server.Handle("receiveUserPresent", "{\"user_id\":\"" + Game.User.user_id + "\",\"user_present_id\":\"" + Game.User.presents[0].user_present_id + "\"}");
			Game.Do("tap PresentPanel#0.OnPrstButton");
			Assert.Equal("present already received", Game.Text("MessageBox/BoxArea/TextArea/TextMsg"));
			Assert.Empty(Texts("/Btn/Text"));
		}

		static string[] Texts(string suffix) {
			return StandIn.Live<Text>().Where(p => p.Key.EndsWith("PresentPanel(Clone)" + suffix)).Select(p => p.Value.text).ToArray();
		}
	}
}
