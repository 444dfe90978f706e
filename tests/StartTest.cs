using UnityEngine;
using Xunit;

public class StartTest : GameTest {
	[Fact]
	public void TitleLoadsTheSaveAndGoesToTheWorldSelect() {
		Load("title", 6);
		Assert.True(GameManager.loaded);
		Assert.Equal(new[] { "title", "worlds" }, Host.loaded.ToArray());
		Assert.True(Shows("World 1"));
	}
}
