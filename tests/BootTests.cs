/*
 * Boots from Logo and checks that Title loads between 2.4 and 2.6 seconds of game time, while
 * GameInfo, the request object and AudioManager stay present.
 */
using UnityEngine;
using Xunit;

namespace Tests {
	public class BootTests {
		[Fact]
		public void LogoLeadsToTitleAfterTwoAndAHalfSecondsKeepingTheSingletons() {
			Game.Start();
			StandIn.Run(2.4f);
			Assert.Equal("Logo", Application.loadedLevelName);
			StandIn.Run(0.2f);
			Assert.Equal("Title", Application.loadedLevelName);
			Assert.NotNull(GameObject.Find("GameInfo").GetComponent<GameInfo>());
			Assert.True(RequestClass.getRequestClass());
			Assert.True(GameObject.Find("AudioManager"));
		}
	}
}
