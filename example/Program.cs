// The start: does the engine's part (scenes, frames, input, a text screen) and reads commands, one a line,
// from standard input: wait S, key NAME, tilt ORIENTATION, touch [left|right] [FINGERS] [SECONDS],
// press NAME, release NAME, tap NAME, call NAME.Method [int|OBJECT|word], show, quit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class Program
{
	const float FRAME = 1 / 30f;

	public static void Main(string[] args)
	{
		Application.persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "FallInLove");
		Directory.CreateDirectory(Application.persistentDataPath);
		Start();
		string line;
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
		{
			try
			{
				Execute(line);
			}
			catch (Exception e)
			{
				Host.Print("Error: " + e.GetBaseException().Message);
			}
		}
	}

	public static void Start()
	{
		Scenes.Register();
		Host.LoadScene("SplashScreen");
	}

	public static void Execute(string line)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return;
		string arg = words.Length > 1 ? words[1] : null;
		Host.Print("> " + line.Trim());
		switch (words[0])
		{
			case "wait":
				Host.Run(float.Parse(arg, CultureInfo.InvariantCulture));
				return;
			case "key":
				Host.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg));
				break;
			case "tilt":
				Host.Tilt(Tilt((DeviceOrientation)Enum.Parse(typeof(DeviceOrientation), arg)));
				break;
			case "touch":
				float seconds = words.Length > 3 ? float.Parse(words[3], CultureInfo.InvariantCulture) : 0;
				float x = arg == "left" ? Screen.width * 0.25f : arg == "right" ? Screen.width * 0.75f : Screen.width * 0.5f;
				Host.Touch(new Vector2(x, Screen.height * 0.5f), words.Length > 2 ? int.Parse(words[2]) : 1, seconds);
				Host.Run(seconds);
				break;
			case "press":
			case "release":
				Find(arg).SendMessage("OnPress", words[0] == "press");
				break;
			case "tap":
				Find(arg).GetComponent<UIToggle>().value = true;
				break;
			case "call":
				Call(arg.Substring(0, arg.LastIndexOf('.')), arg.Substring(arg.LastIndexOf('.') + 1), words.Length > 2 ? Argument(words[2]) : null);
				break;
			case "show":
				Host.Print(Show());
				return;
			case "quit":
				Application.Quit();
				return;
			default:
				Host.Print("Unknown command: " + words[0]);
				return;
		}
		Host.Step(FRAME);
	}

	// The device's acceleration when it is held in that orientation
	static Vector3 Tilt(DeviceOrientation orientation)
	{
		switch (orientation)
		{
			case DeviceOrientation.LandscapeLeft: return new Vector3(-1, 0, 0);
			case DeviceOrientation.LandscapeRight: return new Vector3(1, 0, 0);
			case DeviceOrientation.Portrait: return new Vector3(0, -1, 0);
			case DeviceOrientation.PortraitUpsideDown: return new Vector3(0, 1, 0);
		}
		return new Vector3(0, 0, -1);
	}

	static GameObject Find(string name)
	{
		GameObject go = GameObject.Find(name);
		if (go == null)
			throw new ArgumentException("No active object " + name);
		return go;
	}

	// A whole number, the active object of that name (what a collision hands on), or else the word
	static object Argument(string word)
	{
		int number;
		return int.TryParse(word, out number) ? number : (object)GameObject.Find(word) ?? word;
	}

	// What a button wired to that method does: NAME is a component type's name or an active object's
	static void Call(string name, string methodName, object value)
	{
		Type type = typeof(LevelManager).Assembly.GetType(name);
		Component target = type == null ? null : FindComponent(type, Host.Roots);
		if (target == null)
			target = Array.Find(Find(name).GetComponents<MonoBehaviour>(), c => c.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null);
		if (target == null)
			throw new ArgumentException("Nothing answers " + name + "." + methodName);
		MethodInfo method = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		ParameterInfo[] parameters = method.GetParameters();
		// a component parameter (a touch's collider, a costume) is the object's component of that type
		if (value is GameObject && typeof(Component).IsAssignableFrom(parameters[0].ParameterType))
			value = ((GameObject)value).GetComponent(parameters[0].ParameterType);
		method.Invoke(target, value == null ? new object[parameters.Length] : new[] { value });
	}

	// The component of that type, on an active object first, else on an inactive one
	static Component FindComponent(Type type, IEnumerable<GameObject> objects)
	{
		Component inactive = null;
		foreach (GameObject go in objects)
		{
			List<GameObject> children = new List<GameObject>();
			foreach (Transform child in go.transform)
				children.Add(child.gameObject);
			Component found = go.GetComponent(type) ?? FindComponent(type, children);
			if (found != null && found.gameObject.activeInHierarchy)
				return found;
			inactive = inactive ?? found;
		}
		return inactive;
	}

	// The screen as text: the active objects, with their labels, sprites, alpha and what they play
	public static string Show()
	{
		StringBuilder screen = new StringBuilder("[" + Application.loadedLevelName + "]\n");
		foreach (GameObject go in Host.Roots)
			Show(go, 0, screen);
		return screen.ToString().TrimEnd();
	}

	static void Show(GameObject go, int depth, StringBuilder screen)
	{
		if (!go.activeSelf)
			return;
		screen.Append(' ', depth * 2).Append(go.name);
		foreach (Component c in go.GetComponents<Component>())
		{
			if (c is UILabel)
				screen.Append(" \"").Append(((UILabel)c).text).Append('"');
			if (c is UI2DSprite && ((UI2DSprite)c).sprite2D != null)
				screen.Append(" sprite=").Append(((UI2DSprite)c).sprite2D.name);
			if (c is SpriteRenderer && ((SpriteRenderer)c).sprite != null)
				screen.Append(" sprite=").Append(((SpriteRenderer)c).sprite.name);
			if (c is UIWidget && (((UIWidget)c).color.r < 1 || ((UIWidget)c).color.g < 1 || ((UIWidget)c).color.b < 1))
				screen.Append(" color=").Append(((UIWidget)c).color);
			if (c is UIWidget && ((UIWidget)c).alpha < 1)
				screen.Append(" alpha=").Append(((UIWidget)c).alpha.ToString("0.00", CultureInfo.InvariantCulture));
			if (c is UIToggle)
				screen.Append(((UIToggle)c).value ? " [on]" : " [off]");
			if (c is UIButton && !((UIButton)c).isEnabled)
				screen.Append(" [disabled]");
			if (c is AudioSource && ((AudioSource)c).isPlaying)
				screen.Append(" playing=").Append(((AudioSource)c).clip.name).Append(((AudioSource)c).mute ? " (muted)" : "");
		}
		if (go.transform.localScale.x == 0)
			screen.Append(" (scale 0)");
		screen.Append('\n');
		for (int i = 0; i < go.transform.childCount; i++)
			Show(go.transform.GetChild(i).gameObject, depth + 1, screen);
	}
}
