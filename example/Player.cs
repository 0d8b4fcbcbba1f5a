// Does the Unity player's part for these scripts: the scenes, built in code as the project's scene
// files would hold them, and the player's taps, read from standard input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Room = NavMeshPointGo.Room;
using Interact = InteractiveObj.Interact;

public static class Player
{
	/// <summary>
	/// Seconds per frame. A wait is turned into a frame count with it, so "wait 1" runs 50 frames.
	/// </summary>
	const float Step = 0.02f;

	public static void Main(string[] args)
	{
		Load(args.Length > 0 ? args[0] : "Menu");
		string line;
		// Stops at the end of input, or once Application.Quit has set Engine.quit, so no line
		// after a quit is carried out.
		while (!Engine.quit && (line = Console.ReadLine()) != null)
			Tap(line);
	}

	// The named scene is build index 0 and loads first; the others follow it in the build order.
	public static void Load(string first)
	{
		var scenes = new List<(string, Action)> { ("Menu", BuildMenu), ("Game", BuildGame), ("TestAds", BuildTestAds) };
		// OrderBy is stable and false sorts before true, so the named scene moves to the front
		// while the others keep their order: "Game" gives Game, Menu, TestAds. An unknown name
		// moves nothing, and Menu stays first.
		Engine.scenes = scenes.OrderBy(s => s.Item1 != first).ToList();
		// Engine's state is static and outlives a scene, so a quit or a zero timeScale left by an
		// earlier run would otherwise carry into this one.
		Engine.quit = false;
		Time.timeScale = 1;
		SceneManager.LoadScene(0);
		// LoadScene only marks index 0 as pending. This frame reaches its end, removes the old
		// roots, builds the scene and runs its Awake; Start waits for the next frame.
		Engine.Frame(Step);
	}

	// Carries out one line, then runs one frame; "wait SECONDS" runs frames for that long.
	public static void Tap(string line)
	{
		// The line is split at most once, so everything after the first space stays one argument,
		// spaces included, as in "GameManager.Help Find the keys".
		string[] words = line.Trim().Split(new[] { ' ' }, 2);
		float seconds;
		if (words[0] == "wait" && words.Length == 2 && float.TryParse(words[1], out seconds))
		{
			// A time that rounds to zero frames or below, such as "wait 0.005", runs no frame at
			// all. A quit ends the wait early.
			for (int i = (int)Math.Round(seconds / Step); i > 0 && !Engine.quit; i--)
				Engine.Frame(Step);
			return;
		}
		// The command runs inside the frame, after Awake and Start and before Update, so a scene
		// load it asks for happens at the end of this same frame.
		Engine.Frame(Step, delegate
		{
			if (words[0] == "show")
				foreach (GameObject g in Engine.Roots()) Show(g, "");
			else if (words[0] != "" && !Do(words))
				Console.WriteLine("Cannot carry out \"" + line + "\": no such active object, method or argument");
		});
	}

	static bool Do(string[] words)
	{
		// The object name is everything before the last dot, so a name containing dots still
		// works. A word with no dot, or with only a leading dot, finds nothing.
		int dot = words[0].LastIndexOf('.');
		GameObject go = dot > 0 ? GameObject.Find(words[0].Substring(0, dot)) : null;
		if (go == null) return false;
		foreach (object target in new object[] { go }.Concat(go.components))
		{
			// Methods are matched by name and by number of parameters, so a bare command reaches
			// only parameterless methods and a command with an argument reaches only one-parameter
			// methods.
			MethodInfo m = target.GetType().GetMethods().FirstOrDefault(x => x.Name == words[0].Substring(dot + 1) && x.GetParameters().Length == words.Length - 1);
			if (m == null) continue;
			object[] args;
			// The single argument is converted to each parameter's type: "false" becomes a bool
			// and "1" becomes an int. A value of the wrong form returns false, which Tap reports.
			try { args = m.GetParameters().Select(p => Convert.ChangeType(words[1], p.ParameterType)).ToArray(); }
			catch (FormatException) { return false; }
			Engine.Call(target, m, args);
			return true;
		}
		return false;
	}

	static void Show(GameObject g, string indent)
	{
		Console.WriteLine(indent + g.name + " [" + g.tag + "] " + (g.activeSelf ? "active" : "inactive"));
		foreach (Component c in g.components.Where(c => !(c is Transform)))
			Console.WriteLine(indent + "  " + c.GetType().Name + string.Concat(c.GetType().GetFields().Select(f => " " + f.Name + "=" + Describe(f.GetValue(c)))));
		foreach (Transform t in g.transform.children) Show(t.gameObject, indent + "    ");
	}

	static string Describe(object value)
	{
		UnityEngine.Object o = value as UnityEngine.Object;
		// The cast to object tests for a real reference, so a destroyed object, which compares
		// equal to null, prints as null rather than by its name.
		if ((object)o != null) return o == null ? "null" : o.name;
		if (value is IList) return "[" + string.Join(", ", ((IList)value).Cast<object>().Select(Describe)) + "]";
		return value == null ? "null" : value.ToString();
	}

	static GameObject Obj(string name, GameObject parent = null, string tag = "Untagged", bool active = true)
	{
		GameObject g = new GameObject(name);
		g.tag = tag;
		g.SetActive(active);
		if (parent != null) g.transform.parent = parent.transform;
		return g;
	}

	// Adds a component and sets its fields, serialized ones too, as the scene file would.
	static T Add<T>(GameObject g, params object[] fields) where T : Component
	{
		T c = g.AddComponent<T>();
		for (int i = 0; i < fields.Length; i += 2)
			typeof(T).GetField((string)fields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(c, fields[i + 1]);
		return c;
	}

	static InteractiveObj Thing(string name, GameObject parent, Interact kind)
	{
		GameObject g = Obj(name, parent);
		g.AddComponent<Renderer>();
		return Add<InteractiveObj>(g, "obj", kind);
	}

	static void Point(GameObject room, string name, Room[] next, params InteractiveObj[] things)
	{
		GameObject p = Obj(room.name + " " + name, room);
		foreach (InteractiveObj t in things) t.transform.parent = p.transform;
		Add<NavMeshPointGo>(p, "CurRoom", Enum.Parse(typeof(Room), room.name), "NextRoom", next.ToList(), "Obj", things);
	}

	static void BuildMenu()
	{
		GameObject cam = Obj("Main Camera", null, "MainCamera");
		Add<MenuManager>(Obj("Menu"), "popupMainMenu", Obj("popupMainMenu"), "popupShopMenu", Obj("popupShopMenu", null, "Untagged", false),
			"cameraMain", cam.AddComponent<Camera>(), "cameraAudioListener", cam.AddComponent<AudioListener>());
		Obj("LANRIDORFlurry").AddComponent<LANRIDORFlurry>();
	}

	static void BuildGame()
	{
		GameObject cam = Obj("Main Camera", null, "MainCamera");
		GameObject canvas = Obj("Canvas");
		List<GameObject> keys = new List<GameObject>(), enemies = new List<GameObject>();
		GameManager gm = Add<GameManager>(Obj("GameManager"), "cameraMain", cam.AddComponent<Camera>(), "cameraAudioListener", cam.AddComponent<AudioListener>(),
			"cost", new[] { 100, 200 }, "Keys", keys, "Enemies", enemies);
		// Each Text, Button, Image and popup of the GameManager is an object of its own.
		foreach (FieldInfo f in typeof(GameManager).GetFields().Where(f => f.FieldType.Namespace == "UnityEngine.UI" || f.FieldType == typeof(GameObject)))
		{
			GameObject g = Obj(f.Name, canvas, "Untagged", f.Name == "popupMain" || f.FieldType == typeof(Text) || f.FieldType == typeof(Button));
			f.SetValue(gm, f.FieldType == typeof(GameObject) ? g : (object)g.AddComponent(f.FieldType));
		}
		Obj("helperText", gm.helper).AddComponent<Text>();

		GameObject[] rooms = Enum.GetNames(typeof(Room)).Select(r => Obj(r, null, r)).ToArray();
		// Runs from Library to Secretroom, stopping before the hiding places. Each room gets a
		// Hall point leading to it, a door point leading back, a corner with two fake keys, and an
		// inactive enemy.
		for (Room r = Room.Library; r < Room.HideInHall; r++)
		{
			Point(rooms[0], "to " + r, new[] { Room.Hall, r });
			Point(rooms[(int)r], "door", new[] { r, Room.Hall }, Thing(r + "Door", null, Interact.Door));
			Point(rooms[(int)r], "corner", new[] { r }, Thing("FakeKey", null, Interact.FakeKey), Thing("FakeKey", null, Interact.FakeKey));
			// The cast between the two Rooms enums is valid because both list the same names in
			// the same order.
			enemies.Add(Add<AnimatronicsController>(Obj("Enemy", rooms[(int)r], "Untagged", false), "CurrentRoom", (AnimatronicsController.Rooms)r).gameObject);
		}

		// The key prefabs wait under an inactive object, out of the play.
		GameObject prefabs = Obj("Prefabs", null, "Untagged", false);
		Color[] colors = { new Color(1, 0, 0), new Color(0, 1, 0), new Color(0, 0, 1) };
		for (int i = 0; i < 3; i++)
		{
			InteractiveObj key = Thing("Key" + i, prefabs, Interact.Key);
			key.GetComponent<Renderer>().material.color = colors[i];
			keys.Add(key.gameObject);
		}
		Thing("ToExit", Obj("Exit", null, "InteratObj"), Interact.Door);

		GameObject player = Obj("Player", null, "Visible");
		Add<PlayerController>(player, "agent", player.AddComponent<NavMeshAgent>());
		Obj("LANRIDORFlurry").AddComponent<LANRIDORFlurry>();
		Obj("Click").AddComponent<AudioSource>();
	}

	static void BuildTestAds()
	{
		GameObject canvas = Obj("Canvas");
		Add<TestAds>(Obj("TestAds"), "loadingPanel", Obj("loadingPanel", canvas), "charText", Obj("charText", canvas).AddComponent<Text>(), "bookId", "Balance");
	}
}
