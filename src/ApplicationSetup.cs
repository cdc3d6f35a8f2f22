using System;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;
using Facebook.Unity;
using Lean.Localization;

/// <summary>
/// The game's boot object, made as the first scene loads. It signs the player in, starts the ads and
/// the translations, makes the managers kept across scenes with the data the scenes held (GameData),
/// and loads "jump". Each scene's objects are built when its name loads (Scenes).
/// </summary>
public class ApplicationSetup : Singleton_DontDestroy<ApplicationSetup>
{
	public static ApplicationSetup Instance
	{
		get { return InstanceBase; }
	}

	SocialManager _social_manager = new SocialManager();

	public SocialManager MySocialManager
	{
		get { return _social_manager; }
	}

	protected override void Awake()
	{
		base.Awake();
		if (Instance != this)
		{
			return;
		}

		// First to hear of each load, so the scene's objects exist before the managers react to it.
		SceneManager.sceneLoaded += Scenes.Build;

		Advertisement.Initialize("jumping-game");
		LeanLocalization.LoadTable(Resources.Load<TextAsset>("Translations"));
		Social.localUser.Authenticate(success => Debug.Log("Signed in: " + success));

		Prefabs.Build();
		GameData.CreateManagers();
		LevelManager.Instance.LoadLevel("jump");
	}
}

/// <summary>
/// The leaderboards, one per world, the competitors shown along the course, and sharing.
/// </summary>
public class SocialManager
{
	string Leaderboard
	{
		get
		{
			switch (LevelManager.Instance.GetCrainThemeByTheme(LevelManager.Instance.GetCurrentThemeType()))
			{
				case eCrainTheme.Theme_Forest: return GPGSIds.leaderboard_top_score__forest;
				case eCrainTheme.Theme_Valley: return GPGSIds.leaderboard_top_score__valley;
				default: return GPGSIds.leaderboard_top_score__sky;
			}
		}
	}

	public void ReportScore(int score)
	{
		Social.ReportScore(score, Leaderboard, success => Debug.Log("Score reported: " + success));
	}

	/// <summary>
	/// Each entry of the world's leaderboard stands as a marker at its score.
	/// </summary>
	public void DisplayCompetitors()
	{
		Social.LoadScores(Leaderboard, scores =>
		{
			foreach (IScore score in scores)
			{
				CompetitorMarkerManager.Instance.CreateMarker(new Competitor_Info { _score = score.value, _ID = score.userID, _name = score.userID, _rank = score.rank });
			}
		});
	}

	public void ShareLink()
	{
		FB.ShareLink(new Uri("https://example.com/jumping-game"));
	}

	public void OpenLeaderboardsScore()
	{
		Social.ShowLeaderboardUI();
	}
}
