using UnityEngine;
using UnityEngine.SceneManagement;
using Facebook.Unity;

/// <summary>
/// Starts the Facebook SDK once and logs an app activation on launch and on each return to the
/// foreground.
/// </summary>
public class FacebookManager : Singleton_DontDestroy<MonoBehaviour> {
	public static FacebookManager Instance {
		get { return (FacebookManager)Singleton_DontDestroy<MonoBehaviour>.InstanceBase; }
	}

	protected override void Awake() {
        base.Awake();
        if (!FB.IsInitialized) {
            // Initialize the Facebook SDK
            FB.Init(InitCallback, OnHideUnity);
        } else {
            // Already initialized, signal an app activation App Event
            FB.ActivateApp();
        }
    }

    private void InitCallback() {
        if (FB.IsInitialized) {
            // Signal an app activation App Event
            FB.ActivateApp();
        } else {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }

    private void OnHideUnity(bool isGameShown) {
        if (!isGameShown) {
            // Pause the game - we will need to hide
            Time.timeScale = 0;
        } else {
            // Resume the game - we're getting focus again
            Time.timeScale = 1;
        }
    }

	void Update () {
	}

	void OnApplicationPause (bool pauseStatus) {
        if (!pauseStatus) {
            // Check the pauseStatus to see if we are in the foreground
            // or background
            if (FB.IsInitialized) {
                // Signal an app activation App Event
                FB.ActivateApp();
            } else {
                //Handle FB.Init
                FB.Init( () => {
                    FB.ActivateApp();
                });
            }
        }
	}
}
