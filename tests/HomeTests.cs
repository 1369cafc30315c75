/*
 * Drives the Home scene of a user that Game.AtHome prepares, and checks three things: the life and
 * megaphone display, the uniform images of the main order, and how often the interstitial ad
 * appears. Record sends StandIn.Output into a list so a test can inspect printed lines. MenuTests
 * uses it as well.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests {
	public class HomeTests {
		/// <summary>What the stand-ins print from now on.</summary>
		internal static List<string> Record() {
			List<string> lines = new List<string>();
			// This replaces whatever StandIn.Output held, and nothing here restores it, so later
			// prints in the same test also land in the list.
			StandIn.Output = lines.Add;
			return lines;
		}

		[Fact]
		public void HomeShowsTheServersLifeAndMegaphonesAndRecoversOneLifePer1800SecondsOfGameTime() {
			DateTime now = new DateTime(2025, 4, 1, 12, 0, 0);
			Game.AtHome(u => {
				Game.Server.Clock = () => now;
				u.stamina_curr = 3;
				// The last life came 1000 s ago, so the next one is 800 s off and full life (5) is
				// 2600 s, or 43:20, off. Frames run since login make the seconds vary.
				u.dt_stamina = now.AddSeconds(-1000).ToString("yyyy-MM-dd HH:mm:ss");
				u.megaphone = 250;
			});
			Assert.Equal("3", Game.Text("LifeUI/LifeText"));
			Assert.StartsWith("0:43:", Game.Text("LifeUI/TimerText"));
			Assert.Equal("250", Game.Text("MegaphoneUI/Text"));
			Game.Do("wait 810");
			Assert.Equal("4", Game.Text("LifeUI/LifeText"));
			// After 810 s the fourth life arrived 10 s ago, so 1790 s remain to full, shown as
			// 0:29:50.
			Assert.Equal("0:29:50", Game.Text("LifeUI/TimerText"));
			Game.Do("wait 1800");
			Assert.Equal("5", Game.Text("LifeUI/LifeText"));
			Assert.Equal("MAX", Game.Text("LifeUI/TimerText"));
		}

		[Fact]
		public void HomeLoadsTheMainOrdersUniforms() {
			Game.AtHome();
			GameObject uniforms = GameObject.Find("CanvasHome/TeamFrame/TeamUniforms");
			foreach (string back in new[] { "2", "6", "24", "9" })
				Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "img/uniform/" + back + ".png")));
			for (int i = 1; i <= 4; i++)
				Assert.NotNull(uniforms.transform.FindChild("Player" + i).GetComponent<RawImage>().texture);

			// A download that fails is not kept, so the next visit asks the server again.
			string uniform2 = Path.Combine(Application.persistentDataPath, "img/uniform/2.png");
			File.Delete(uniform2);
			Game.Server.Stop();
			Game.Do("scene Home");
			Game.Do("wait 1");
			Assert.False(File.Exists(uniform2));
		}

		[Fact]
		public void TheInterstitialAdComesOnNendAdCsChanceButNeverOnTheExcludedScenes() {
			Game.AtHome();
			List<string> lines = Record();
			for (int n = 0; n < 30; n++) Game.Do("scene Title");
			Assert.DoesNotContain("[ad] interstitial shown", lines);
			for (int n = 0; n < 30; n++) Game.Do("scene News");
			int shown = lines.Count(l => l == "[ad] interstitial shown");
			// The range allows for chance but requires at least one ad in 30 loads.
			Assert.InRange(shown, 1, 10);
		}
	}
}
