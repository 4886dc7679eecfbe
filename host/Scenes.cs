// The scenes in build order, and the splash scene that starts the game.
using UnityEngine;
using PathologicalGames;
using static Build;

static partial class Scenes
{
	/// <summary>
	/// The level scenes: world + " " + number, as LevelSelectorButton and Control name them. The
	/// 20th of each act is its last level.
	/// </summary>
	public static readonly string[] Levels = {
		"Act 1 1", "Act 1 2", "Act 1 20", "Act 2 1", "Act 2 2", "Act 2 20",
		"Act 3 1", "Act 3 2", "Act 3 20", "Act 4 1", "Act 4 2", "Act 4 20"
	};

	public static void Register () {
		Engine.ClearScenes();
		Engine.RegisterScene("Splash", Splash);
		Engine.RegisterScene("MainMenu", MainMenu);
		Engine.RegisterScene("LevSelect", LevSelect);
		Engine.RegisterScene("Tutorial", Tutorial);
		foreach (string level in Levels) {
			string name = level;
			Engine.RegisterScene(name, () => Level(name));
		}
		Engine.RegisterScene("EndScreen", EndScreen);
		Engine.RegisterScene("Credits", Credits);
#if THINKSCROLLER
		Engine.RegisterScene("Transition", Transition);
#endif
	}

	/// <summary>
	/// Headphones notice; the music and the pool holder, which persist; the daily reward check.
	/// </summary>
	static void Splash () {
		MainCamera();
		GameObject headphones = Obj("Headphones");
		Add<Headphones>(headphones, "_lurchEyes", Anim(Obj("LurchEyes", headphones)), "_loadBlocker", Blocker());

		GameObject bgm = Obj("BGM", null, 0f, 0f, 0f, "bgm");
		Audio(bgm);
		AudioSource ambience = Audio(Obj("Ambience", bgm), "ambience", 60f);
		ambience.volume = 0f;
		BGM music = Add<BGM>(bgm, "audPaused", Add<AudioPaused>(bgm), "ambience", ambience);
		SetNumbered(music, "bg", 1, 8, i => Clip("bg" + i, 30f));

		GameObject gs = Obj("GameStuff", null, 0f, 0f, 0f, "GS");
		Add<DontDestroy>(gs);
		Add<SpawnPool>(gs, "poolName", "GameStuff");
		Add<SpawnPool>(gs, "poolName", "LevelPool");

		Add<DateTimeCheck>(Obj("DateTimeCheck"));
#if THINKSCROLLER
		Add<ControllerDisconnect>(Obj("ControllerDisconnect"), "controllerGUI", Prefab("ControllerNotice", p => Sprite(p)));
#endif
	}
}
