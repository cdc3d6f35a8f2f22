using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The rules of the game's own base classes that every scene load rests on.</summary>
public class StartTests : GameTest
{
	[Fact]
	public void AKeptManagerArrivingAgainWithASceneLeavesTheFirstInPlace()
	{
		Boot();
		GameManager first = GameManager.Instance;
		new GameObject("GameManager").AddComponent<GameManager>();
		LevelManager.Instance.LoadLevel("jump");
		Engine.Run(0.5f);

		Assert.Equal("jump", SceneManager.GetActiveScene().name);
		Assert.Same(first, GameManager.Instance);
		Assert.Single(Object.FindObjectsOfType<GameManager>());
		Assert.Equal(UI_State.Play, UI_Manager.Instance.GetState());
		NoErrors();
	}
}
