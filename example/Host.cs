// The console host: does the engine's part. It builds the start scene from its view, steps frames on a fixed clock,
// and turns the commands of a player (wait, click, tap, hold, drag, zoom, show, quit) into frames and pointer input.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Start is called before the first Execute and Stop after the last, as Program does.
/// </summary>
public class Host
{
	public readonly HostOptions options;
	public bool Quit { get; private set; }
	/// <summary>
	/// Index in Engine.Errors of the first error not yet printed, so each error is printed once,
	/// after the command in which it appeared.
	/// </summary>
	int errorsShown;

	public Host(HostOptions options)
	{
		this.options = options;
		// A relative saves folder is resolved against the working directory once, here.
		Application.persistentDataPath = Path.GetFullPath(options.saves);
		Application.platform = options.platform;
		Application.systemLanguage = options.language;
		Application.internetReachability = options.online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
		Screen.width = options.width;
		Screen.height = options.height;
		// A fixed seed, so random draws start the same way on every run.
		UnityEngine.Random.InitState(1);
		Debug.Silent = !options.verbose;
		ViewLoader.RegisterAssembly(Assembly.Load("Game"));
	}

	/// <summary>The first scene of the game, as the engine's build settings would start it.</summary>
	public string StartScene => options.game == "solrelio" ? "Solrelio" : "Agreement";

	public void Start()
	{
		SceneLoader.Load(StartScene);
		Engine.Step();
	}

	public void Stop()
	{
		Engine.Quit();
	}

	/// <summary>Runs one command line and returns what it prints.</summary>
	public string Execute(string line)
	{
		var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		var output = new StringBuilder();
		// Blank and '#' lines return here, before the error loop, so their errors are printed with
		// the next real command.
		if (words.Length == 0 || words[0].StartsWith("#")) return "";
		switch (words[0])
		{
			case "wait": Engine.Run(Number(words, 1)); break;
			case "click": Click(string.Join(" ", words.Skip(1)), output); break;
			case "tap": Tap(Point(words, 1)); break;
			// The seconds are optional: 'hold 100 200' holds one second, 'hold 100 200 2.5' holds
			// two and a half.
			case "hold": Hold(Point(words, 1), words.Length > 3 ? Number(words, 3) : 1f); break;
			case "drag": Drag(Point(words, 1), Point(words, 3)); break;
			// The axis is set for exactly one step and then put back to 0.
			case "zoom": Input.SetAxis("Vertical", Number(words, 1)); Engine.Step(); Input.SetAxis("Vertical", 0); break;
			case "show": Show(output); break;
			case "quit": Quit = true; break;
			default: output.AppendLine("unknown command: " + words[0] + " (wait S, click PATH, tap X Y, hold X Y [S], drag X1 Y1 X2 Y2, zoom D, show, quit)"); break;
		}
		for (; errorsShown < Engine.Errors.Count; errorsShown++)
			output.AppendLine("[error] " + Engine.Errors[errorsShown].Message);
		return output.ToString();
	}

	/// <summary>
	/// Invariant culture, so '0.5' parses the same in any locale; a missing or bad argument throws
	/// out of Execute.
	/// </summary>
	static float Number(string[] w, int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
	/// <summary>
	/// Two numbers from i and i+1: drag reads 1,2 as the start and 3,4 as the end.
	/// </summary>
	static Vector2 Point(string[] w, int i) => new Vector2(Number(w, i), Number(w, i + 1));

	void Click(string path, StringBuilder output)
	{
		var go = Find(path);
		var button = go == null ? null : go.GetComponent<Button>();
		// An object that is missing or has no Button is reported and no frame runs.
		if (button == null) { output.AppendLine("no active button at " + path); return; }
		try { button.Click(); }
		catch (Exception ex) { Debug.LogException(ex); }
		Engine.Step();
	}

	/// <summary>The active object at the path; "PATH#N" takes the N-th of the same-named siblings.</summary>
	static GameObject Find(string path)
	{
		int mark = path.LastIndexOf('#');
		if (mark < 0) return GameObject.Find(path);
		// N counts from 1 among active children: 'Canvas/Row#2' returns the second active child
		// named Row under Canvas; a path with no '/' or an N below 1 gives null.
		int n = int.Parse(path.Substring(mark + 1));
		path = path.Substring(0, mark);
		int slash = path.LastIndexOf('/');
		var parent = slash < 0 ? null : GameObject.Find(path.Substring(0, slash));
		if (parent == null) return null;
		foreach (Transform child in parent.transform)
			if (child.gameObject.activeSelf && child.name == path.Substring(slash + 1) && --n == 0) return child.gameObject;
		return null;
	}

	void Tap(Vector2 p)
	{
		Input.SetMouse(p, true);
		// Press and release are both set before any frame runs, then 0.2 seconds pass.
		Input.SetMouse(p, false);
		Engine.Run(0.2f);
	}

	void Hold(Vector2 p, float seconds)
	{
		Input.SetMouse(p, true);
		Engine.Run(seconds);
		Input.SetMouse(p, false);
		Engine.Run(0.2f);
	}

	void Drag(Vector2 from, Vector2 to)
	{
		Input.SetMouse(from, true);
		Engine.Run(0.4f);
		// Ten steps of a tenth each: from (0,0) to (100,50) the pointer is at (10,5) on the first
		// and (100,50) on the last.
		for (int i = 1; i <= 10; i++)
		{
			Input.SetMouse(Vector2.Lerp(from, to, i / 10f), true);
			Engine.Step();
		}
		Engine.Run(0.1f);
		Input.SetMouse(to, false);
		Engine.Run(0.2f);
	}

	/// <summary>The screen: the active objects, with their texts, sprites and, for what can be tapped, its screen point.</summary>
	public void Show(StringBuilder output)
	{
		output.AppendLine("--- " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + " t=" + Time.time.ToString("0.00", CultureInfo.InvariantCulture));
		foreach (var root in Engine.AllRoots)
			if (root.activeSelf) Show(root.transform, 0, output);
	}

	void Show(Transform t, int depth, StringBuilder output)
	{
		var line = new StringBuilder(new string(' ', depth * 2)).Append(t.name);
		var text = t.GetComponent<Text>();
		if (text != null && !string.IsNullOrEmpty(text.text)) line.Append(" \"").Append(text.text.Replace("\n", "\\n")).Append('"');
		var image = t.GetComponent<Image>();
		if (image != null && image.sprite != null) line.Append(" [").Append(image.sprite.name).Append(']');
		// The fill is printed only when it is below 1.
		if (image != null && image.fillAmount < 1f) line.Append(" fill=").Append(image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
		var sprite = t.GetComponent<SpriteRenderer>();
		if (sprite != null && sprite.sprite != null) line.Append(" [").Append(sprite.sprite.name).Append(']');
		// Only objects with a 2D collider get a screen point, rounded to whole pixels.
		if (t.GetComponent<Collider2D>() != null && Camera.main != null)
		{
			var s = Camera.main.WorldToScreenPoint(t.position);
			line.Append(" @").Append(s.x.ToString("0", CultureInfo.InvariantCulture)).Append(',').Append(s.y.ToString("0", CultureInfo.InvariantCulture));
		}
		output.AppendLine(line.ToString());
		foreach (Transform child in t)
			if (child.gameObject.activeSelf) Show(child, depth + 1, output);
	}
}
