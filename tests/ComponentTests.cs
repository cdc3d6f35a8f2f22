/*
 * Puts sample pool, spawner and effect components on new objects and runs frames, then checks
 * their effects through the recorded log lines, scene objects, the pool registry and GUI labels.
 * Put creates the object inactive, adds the component, lets the caller set its fields, then
 * activates the object. This way the fields are set before the component's start-up code runs.
 * Spark builds a particle prefab carrying OnSpawnedExample, and Logged counts the spawn and
 * despawn messages that component writes.
 */
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The components no game scene holds, each put on an object and run.</summary>
public class ComponentTests : GameTest
{
	static T Put<T>(string name, System.Action<T> setup = null) where T : Component
	{
		GameObject go = new GameObject(name);
		// Unity calls Awake and OnEnable only once an object becomes active, so the values set by
		// setup are already in place when they run.
		go.SetActive(false);
		T c = go.AddComponent<T>();
		setup?.Invoke(c);
		go.SetActive(true);
		return c;
	}

	static ParticleSystem Spark()
	{
		return SceneFile.Prefab("Spark", typeof(ParticleSystem), typeof(OnSpawnedExample)).GetComponent<ParticleSystem>();
	}

	static int Logged(string text)
	{
		return Engine.Log.FindAll(l => l.Contains(text)).Count;
	}

	[Fact]
	public void ParticleSpawnerSpawnsFromTheNamedPoolWhichDespawnsWhenDone()
	{
		Put<OnCreatedDelegateExample>("Example");
		SpawnPool pool = PoolManager.Pools.Create("Shapes");
		// Creating the pool after the example component is in place makes its delegate log exactly
		// once for that pool.
		Assert.Equal(1, Logged("RunMe ran for pool Shapes"));

		Put<ReallySimpleParticleSpawner>("Spawner", s => { s.poolName = "Shapes"; s.prefab = Spark(); });
		// Over 2.5 s the spawner makes three sparks and two have despawned; the pool's transform
		// then holds one child.
		Engine.Run(2.5f);
		Assert.Equal(3, Logged("OnSpawned running for 'Spark"));
		Assert.Equal(2, Logged("OnDespawned unning for 'Spark"));
		Assert.Equal(1, pool.transform.childCount);
		NoErrors();
	}

	[Fact]
	public void AudioSpawnerPlaysPitchedSoundsAndSpawnsDespawnsAndStopsTheMusic()
	{
		AudioSource beep = SceneFile.Prefab("Beep", typeof(AudioSource)).GetComponent<AudioSource>();
		// 44100 samples at 44100 Hz make a one-second beep; the music clip is ten seconds long and
		// loops.
		beep.clip = AudioClip.Create("beep", 44100, 1, 44100, false);
		AudioSource music = SceneFile.Prefab("Music", typeof(AudioSource)).GetComponent<AudioSource>();
		music.clip = AudioClip.Create("music", 441000, 1, 44100, false);
		music.loop = true;
		GameObject go = new GameObject("AudioPool");
		// The pool and the spawner are added while the object is inactive, so the prefabs are
		// assigned before either starts.
		go.SetActive(false);
		go.AddComponent<SpawnPool>();
		ReallySimpleAudioSpawner spawner = go.AddComponent<ReallySimpleAudioSpawner>();
		spawner.prefab = beep;
		spawner.musicPrefab = music;
		go.SetActive(true);

		System.Func<string, int> playing = clip => System.Array.FindAll(Object.FindObjectsOfType<AudioSource>(), a => a.clip.name == clip && a.isPlaying).Length;
		// At 0.5 s the music plays and the beep's pitch lies between 0.7 and 1.4. At 2.5 s the
		// music is stopped while one beep plays. At 3.5 s the music plays again, and by 5.5 s it
		// has stopped.
		Engine.Run(0.5f);
		Assert.Equal(1, playing("music"));
		Assert.InRange(System.Array.Find(Object.FindObjectsOfType<AudioSource>(), a => a.clip == beep.clip).pitch, 0.7f, 1.4f);
		Engine.Run(2f);
		Assert.Equal(0, playing("music"));
		Assert.Equal(1, playing("beep"));
		Engine.Run(1f);
		Assert.Equal(1, playing("music"));
		Engine.Run(2f);
		Assert.Equal(0, playing("music"));
		NoErrors();
	}

	[Fact]
	public void ParticleWaitTestSpawnsAgainOnlyAfterItsEmitterDies()
	{
		PoolManager.Pools.Create("Particles");
		ParticleSystem spark = Spark();
		// The emitter lasts two seconds. One spawn has happened by 3 s, a second by 3.5 s and a
		// third by 5.4 s, each coming only after the previous emitter has died.
		spark.duration = 2f;
		Put<ParticleWaitTest>("WaitTest", w => { w.particlesPoolName = "Particles"; w.particleSystemPrefab = spark; });

		Engine.Run(3f);
		Assert.Equal(1, Logged("OnSpawned running"));
		Engine.Run(0.5f);
		Assert.Equal(2, Logged("OnSpawned running"));
		Engine.Run(1.9f);
		Assert.Equal(3, Logged("OnSpawned running"));
		NoErrors();
	}

	[Fact]
	public void DeleteAndCreateInSameFrameReplacesItsPool()
	{
		SpawnPool prefab = SceneFile.Prefab("TempPool", typeof(SpawnPool)).GetComponent<SpawnPool>();
		PoolManager.Pools.Create("Other");
		Put<DeleteAndCreateInSameFrame>("Stress", d => d.poolPrefab = prefab);

		// After 2.1 s exactly one pool named Temp exists and is registered; by 4.1 s Other has
		// left the registry while Temp remains.
		Engine.Run(2.1f);
		Assert.Single(Object.FindObjectsOfType<SpawnPool>(), p => p.poolName == "Temp");
		Assert.True(PoolManager.Pools.ContainsKey("Temp"));
		Engine.Run(2f);
		Assert.False(PoolManager.Pools.ContainsKey("Other"));
		Assert.True(PoolManager.Pools.ContainsKey("Temp"));
		NoErrors();
	}

	[Fact]
	public void AutoDestroyRemovesItsObjectAfterItsLifeTime()
	{
		// SceneFile.Set writes the private lifetime field, one second here; the object still
		// exists at 0.9 s and is gone by 1.1 s.
		AutoDestroy a = Put<AutoDestroy>("Effect", d => SceneFile.Set(d, "_life_time_in_second", 1f));
		Engine.Run(0.9f);
		Assert.True(a.gameObject != null);
		Engine.Run(0.2f);
		Assert.True(a.gameObject == null);
	}

	[Fact]
	public void BlinkingObjectBlinksTheAlphaOfItsTextAboveItsLimit()
	{
		Text text = Put<Text>("Timer");
		BlinkingObject blink = text.gameObject.AddComponent<BlinkingObject>();
		blink.speed = 2f;
		Engine.Run(0.5f);
		// The alpha follows 1 − cos(time × speed), checked to three decimal places, so it moves
		// between 0 and 2.
		Assert.Equal(1f - Mathf.Cos(Time.time * 2f), text.color.a, 3);
		Engine.Run(1f);
		Assert.Equal(1f - Mathf.Cos(Time.time * 2f), text.color.a, 3);

		// Once limit_alpha is 3, the alpha stops changing and keeps its last value.
		blink.limit_alpha = 3f;
		float held = text.color.a;
		Engine.Run(0.5f);
		Assert.Equal(held, text.color.a);
	}

	[Fact]
	public void FloatingTextIsMadeOnTheCanvasAndRemovedAfterItsClip()
	{
		Boot();
		// Initialize comes before CreateFloatingText; the text is parented under the Canvas and is
		// gone after 1.1 s.
		FloatingTextController.Initialize();
		FloatingTextController.CreateFloatingText("+5", new Vector3(0f, 1f, 3f));
		FloatingText made = Object.FindObjectOfType<FloatingText>();
		Assert.Equal("Canvas", made.transform.parent.name);
		Assert.Equal("+5", made.GetComponentInChildren<Text>().text);

		Engine.Run(1.1f);
		Assert.Null(Object.FindObjectOfType<FloatingText>());
		NoErrors();
	}

	[Fact]
	public void FPSCounterShowsTheFrameTimeOfItsLastPeriod()
	{
		Put<FPSCounter>("FPS");
		Engine.Run(0.5f);
		// At 60 frames a second the frame time is 1000/60 ≈ 16.7 ms, drawn as a single label.
		Assert.Equal(new[] { "16.7 ms (60 fps)" }, GUI.Labels);
	}
}
