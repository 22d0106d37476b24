using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// What each level's scene holds, built the way the editor would have saved it: the objects with
/// their tags and the game's components with their inspector fields. Level index = (int)States of
/// what is played there.
/// </summary>
public static class Levels
{
	static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

	public static RuntimePlatform Platform = RuntimePlatform.Android;

	public static void Build(int level)
	{
		if (level == 0) Persistent();
		Camera(level);
		if (level <= 1) TitleScreens(level);
		else Play((States)level);
	}

	/// <summary>A UIToolkit prefab of that tag: an asset, not in the scene, that the screens instantiate.</summary>
	static GameObject Toolkit(string tag)
	{
		if (!prefabs.TryGetValue(tag, out GameObject prefab))
		{
			prefab = new GameObject(tag) { tag = tag };
			prefab.AddComponent<Renderer>();
			prefab.AddComponent<UIToolkit>();
			prefabs[tag] = Engine.Prefab(prefab);
		}
		return prefab;
	}

	static GameObject Object(string name, string tag = "Untagged", Transform parent = null, Vector3 position = default)
	{
		GameObject go = new GameObject(name) { tag = tag };
		go.transform.parent = parent;
		go.transform.position = position;
		return go;
	}

	/// <summary>
	/// A screen's object: its toolkit fields point at the prefabs it instantiates (the tutorial's
	/// own toolkit for the tutorial steps, the instructions' for Instructions).
	/// </summary>
	static T Screen<T>(string foreground = "UICommon") where T : MonoBehaviour
	{
		T screen = Object(typeof(T).Name).AddComponent<T>();
		Set(screen, "background", Toolkit("UIBackgrounds"));
		Set(screen, "foreground", Toolkit(foreground));
		Set(screen, "text", Toolkit("UIText"));
		return screen;
	}

	static void Set(object target, string field, object value)
	{
		FieldInfo f = target.GetType().GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
		if (f != null) f.SetValue(target, value);
	}

	static void Persistent()
	{
		GameObject uiParent = Object("UIParent", "UIParent");
		uiParent.AddComponent<Persist>();

		Game game = Object("Game").AddComponent<Game>();
		game.fadeToolkit = PersistentToolkit("Fade", game.transform);
		game.loadingToolkit = PersistentToolkit("Loading", game.transform);
		game.textUI = PersistentToolkit("LoadingText", game.transform);

		GameObject sound = Object("Sound");
		sound.AddComponent<Persist>();
		sound.AddComponent<AudioSource>();
		sound.AddComponent<Sound>().clips = new[] { new AudioClip("ButtonSelect"), new AudioClip("Tron") };

		GameObject plugins = Object("Plugins");
		plugins.AddComponent<Persist>();
		PluginsController controller = plugins.AddComponent<PluginsController>();
		controller.activeSetting = Platform == RuntimePlatform.IPhonePlayer ? ActiveSetting.IPHONE : ActiveSetting.ANDROID;
		foreach (PlatformSettings settings in new[] { controller.androidSettings, controller.iphoneSettings, controller.amazonSettings, controller.samsungSettings })
		{
			settings.bundleId = "com.example.maze";
			settings.appKey = "local-app-key";
			settings.appVersion = "1.0";
			settings.ratingURL = "http://store.example/rate?id=com.example.maze";
			settings.infoURL = "http://www.studio.example/?page_id=584";
		}
	}

	static UIToolkit PersistentToolkit(string name, Transform parent)
	{
		GameObject go = Object(name, "Untagged", parent);
		go.AddComponent<Renderer>();
		return go.AddComponent<UIToolkit>();
	}

	/// <summary>The title levels' camera, or the play levels' follow camera (set up in Play).</summary>
	static void Camera(int level)
	{
		if (level > 1) return;
		GameObject camera = Object("Main Camera", "MainCamera");
		camera.AddComponent<Camera>();
		camera.AddComponent<AudioListener>();
	}

	static void TitleScreens(int level)
	{
		if (level == 0) Screen<Intro>();
		if (level == 0) Screen<PostIntro>();
		Screen<Title>();
		Screen<Challenge>();
		Screen<World1Stages>();
		Screen<World2Stages>();
		Screen<World3Stages>();
		Screen<Options>();
		Screen<Extras>();
		Screen<Help>();
		Screen<Instructions>("UIInstructions");
		Screen<Upgrade>();
		Screen<Customize>().styles = new List<string>
		{
			"Silver", "USA", "UK", "Canada", "Australia", "Brazil", "China", "France", "Germany", "HK", "Japan", "Spain",
			"Tennis", "Happy", "Angry", "Crazy", "Cheese", "Steel", "Samsung White", "Samsung Blue", "Samsung Black"
		};
	}

	/// <summary>
	/// Checkpoint indexes at which a stage ends (LevelEnd) in each world; the last one ends the
	/// world (End). The stage menus start stage 2 and 3 at these indexes.
	/// </summary>
	static readonly Dictionary<States, int[]> stageEnds = new Dictionary<States, int[]>
	{
		{ States.World1, new[] { 12, 24 } },
		{ States.World2, new[] { 7, 18, 28 } },
		{ States.World3, new[] { 7, 18, 28 } },
		{ States.TimeTrial, new[] { 20 } },
		{ States.Tutorial, new[] { 3 } },
	};

	/// <summary>
	/// The tutorial's checkpoints lead through its steps, each pausing the ball: Checkpoint1 (whose
	/// OK goes on to Vertical, then Balance, which releases the ball), Checkpoint2 (whose OK releases
	/// it) and End.
	/// </summary>
	static readonly TutorialStates[] tutorialSteps = { TutorialStates.Start, TutorialStates.Checkpoint1, TutorialStates.Checkpoint2, TutorialStates.End };

	static void Play(States mode)
	{
		GameObject maze = Object("Maze", "Maze");

		GameObject ball = Object("Ball", "Player", null, new Vector3(0, 0.5f, 0));
		ball.AddComponent<Renderer>();
		ball.AddComponent<Collider>().size = new Vector3(0.5f, 0.5f, 0.5f);
		ball.AddComponent<Rigidbody>();
		BallController controller = ball.AddComponent<BallController>();
		controller.addForce = true;
		controller.speed = 600;

		int[] ends = stageEnds[mode];
		int last = ends[ends.Length - 1];

		GameObject checkpoints = Object("Checkpoints");
		checkpoints.AddComponent<Animation>();
		for (int i = 1; i <= last; i++)
		{
			GameObject cp = Object("CP" + i, "Checkpoint", checkpoints.transform, new Vector3(i * 4, 0.5f, 0));
			cp.AddComponent<Renderer>();
			cp.AddComponent<Collider>().isTrigger = true;
			CheckpointController checkpoint = cp.AddComponent<CheckpointController>();
			checkpoint.index = i;
			if (mode == States.Tutorial)
			{
				checkpoint.TutorialStateOnExit = tutorialSteps[i];
				checkpoint.pauseOnHit = true;
			}
			else if (i == last)
			{
				checkpoint.PlayStateOnExit = PlayStates.End;
				checkpoint.pauseOnHit = true;
			}
			else if (Array.IndexOf(ends, i) >= 0)
			{
				checkpoint.PlayStateOnExit = PlayStates.LevelEnd;
				checkpoint.pauseOnHit = true;
			}
		}

		// The stage start markers: index 0 where the ball starts, and each stage start the stage
		// menus use at its checkpoint's position.
		for (int s = -1; s < ends.Length - 1; s++)
		{
			int start = s < 0 ? 0 : ends[s];
			GameObject marker = Object("Start" + start, "StartingPoint", null, start == 0 ? ball.transform.position : new Vector3(start * 4, 0.5f, 0));
			marker.AddComponent<Collider>().isTrigger = true;
			marker.AddComponent<StartingPoint>().index = start;
		}

		GameObject bounds = Object("Bounds", "Bounds");
		bounds.AddComponent<Collider>().size = new Vector3(400, 40, 400);

		// A wall over the start, between the ball there and the follow camera above it.
		GameObject wall = Object("Wall", "Untagged", maze.transform, new Vector3(0, 2.7f, 0));
		wall.AddComponent<Renderer>();
		wall.AddComponent<Collider>().size = new Vector3(2, 1, 2);
		wall.AddComponent<ColorController>();

		Object("LeftJoystick", "LeftJoystick");
		Object("RightJoystick", "RightJoystick");
		Object("TiltNav", "TiltNav");

		GameObject camera = Object("FollowCamera", "MainCamera", null, new Vector3(0, 20, -20));
		camera.AddComponent<Camera>();
		camera.AddComponent<AudioListener>();
		SmartFollow follow = camera.AddComponent<SmartFollow>();
		follow.target = ball.transform;
		follow.scenicTarget = maze.transform;
		follow.scenicPath = new[] { Object("Path1", "Untagged", null, new Vector3(-20, 20, -20)).transform, Object("Path2", "Untagged", null, new Vector3(20, 20, 20)).transform };
		follow.scenicDuration = 3;

		// Where play starts in Intro (the worlds and the time trial), the picture-in-picture camera
		// flies its own path looking at a moving target, and its end hands over to Start.
		if (mode != States.Tutorial)
		{
			follow.exitState = PlayStates.Intro;
			ScenicTarget target = Object("ScenicTarget", "Untagged", null, new Vector3(0, 0.5f, 20)).AddComponent<ScenicTarget>();
			target.path = new[] { Object("TargetPath1", "Untagged", null, new Vector3(0, 0.5f, 20)).transform, Object("TargetPath2", "Untagged", null, ball.transform.position).transform };
			target.duration = 4;
			GameObject pip = Object("ScenicCamera", "Untagged", null, new Vector3(0, 30, 0));
			pip.AddComponent<Camera>();
			ScenicCamera scenic = pip.AddComponent<ScenicCamera>();
			scenic.scenicPath = new[] { Object("ScenicPath1", "Untagged", null, new Vector3(0, 30, 0)).transform, Object("ScenicPath2", "Untagged", null, new Vector3(0, 10, -10)).transform };
			scenic.scenicTarget = target.transform;
			scenic.endTarget = ball.transform;
			scenic.scenicDuration = 4;
		}

		if (mode == States.Tutorial)
		{
			Screen<Controls>("UITutorial");
			Screen<Balance>("UITutorial");
			Screen<Checkpoint1>("UITutorial");
			Screen<Vertical>("UITutorial");
			Screen<Checkpoint2>("UITutorial");
			Screen<TutorialEnd>("UITutorial");
		}
		Screen<Fallout>();
		Screen<TimeOut>();
		if (mode == States.Tutorial) return;
		Screen<WrongWay>();
		Screen<TouchStart>();
		if (mode == States.TimeTrial)
		{
			Screen<GlobalEnd>();
			Screen<GlobalGameOver>();
			return;
		}
		Screen<GameOver>();
		Screen<LevelEnd>();
		Screen<MazeEnd>();
		Screen<Rewards>();
	}
}
