// The start program: does the engine's part (scenes, frames, input, the screen as text) for the game on the engine stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public static class GameHost
{
	// A fresh start: the engine, the game's static state and the scenes with their prefabs.
	public static void Setup()
	{
		Engine.Reset();
		foreach (Type type in typeof(CGame).Assembly.GetTypes()) {
			if (type.Namespace == "UnityEngine" || type.IsGenericTypeDefinition) {
				continue;
			}
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)) {
				if (!field.IsLiteral && !field.IsInitOnly) {
					field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
				}
			}
			if (type.TypeInitializer != null) {
				// The runtime runs a type initializer once; calling it again gives the statics their first values.
				DynamicMethod rerun = new DynamicMethod("rerun", null, Type.EmptyTypes, type.Module, true);
				ILGenerator il = rerun.GetILGenerator();
				il.Emit(OpCodes.Call, type.TypeInitializer);
				il.Emit(OpCodes.Ret);
				rerun.Invoke(null, null);
			}
		}
		Scenes.Register();
	}

	// A start with WWW_ROOT unset is offline.
	public static void Boot()
	{
		Setup();
		Engine.Reachability = string.IsNullOrEmpty(Environment.GetEnvironmentVariable("WWW_ROOT")) ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
		Engine.LoadLevelNow(0);
	}

	// A command that cannot be done: the host says why and goes on.
	class CommandError : Exception
	{
		public CommandError(string message) : base(message) { }
	}

	// One command line; false when the host should stop. An exception from the game during a
	// command is logged as a frame's is, and the host goes on.
	public static bool Execute(string line, TextWriter output)
	{
		try {
			return Command(line, output);
		} catch (CommandError e) {
			output.WriteLine(e.Message);
		} catch (Exception e) {
			Debug.LogError(e.ToString());
		}
		return true;
	}

	static bool Command(string line, TextWriter output)
	{
		string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) {
			return true;
		}
		string arg = words.Length > 1 ? words[1] : string.Empty;
		switch (words[0]) {
			case "wait":
				float seconds;
				if (!float.TryParse(arg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds)) {
					throw new CommandError("not a number of seconds: " + arg);
				}
				Engine.Run(seconds);
				break;
			case "key":
				Engine.Press(ParseKey(arg));
				Engine.Step();
				break;
			case "hold":
				Engine.Hold(ParseKey(arg));
				Engine.Step();
				break;
			case "release":
				Engine.Release(ParseKey(arg));
				Engine.Step();
				break;
			case "tap":
				GameObject target = GameObject.Find(arg);
				UIButton button = target != null ? target.GetComponent<UIButton>() : null;
				if (button != null) {
					button.Tap();
					Engine.Step();
				} else if (Array.IndexOf(Engine.GuiButtons, arg) >= 0) {
					Engine.PressGuiButton(arg);
					Engine.Step();
				} else {
					output.WriteLine("no button " + arg);
				}
				break;
			case "pause":
				Engine.Pause(true);
				Engine.Step();
				break;
			case "resume":
				Engine.Pause(false);
				Engine.Step();
				break;
			case "offline":
				Engine.Reachability = NetworkReachability.NotReachable;
				Engine.Step();
				break;
			case "online":
				Engine.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
				Engine.Step();
				break;
			case "show":
				output.Write(ScreenText());
				break;
			case "quit":
				Engine.Quit();
				return false;
			default:
				output.WriteLine("unknown command: " + words[0]);
				break;
		}
		return true;
	}

	static KeyCode ParseKey(string name)
	{
		KeyCode key;
		if (!Enum.TryParse(name, true, out key) || !Enum.IsDefined(typeof(KeyCode), key)) {
			throw new CommandError("no key " + name);
		}
		return key;
	}

	// The screen: every active label's text and button, in scene order.
	public static string ScreenText()
	{
		StringBuilder text = new StringBuilder("--- screen ---\n");
		foreach (GameObject go in Engine.SceneObjects) {
			if (go.transform.parent == null && go.activeSelf) {
				AppendScreen(go.transform, text);
			}
		}
		foreach (string caption in Engine.GuiButtons) {
			text.Append("[" + caption + "] (OnGUI)\n");
		}
		text.Append("--------------\n");
		// The kit draws a [#RRGGBB] prefix as the text's colour.
		return Regex.Replace(text.ToString(), @"\[#[0-9A-Fa-f]{6}\]", string.Empty);
	}

	static void AppendScreen(Transform tr, StringBuilder text)
	{
		UIButton button = tr.GetComponent<UIButton>();
		SpriteText label = tr.GetComponent<SpriteText>();
		if (button != null) {
			string caption = button.spriteText != null ? button.spriteText.Text : null;
			text.Append("[" + tr.name + "] " + caption + "\n");
		} else if (label != null && !string.IsNullOrEmpty(label.Text) && !IsButtonLabel(tr)) {
			text.Append(label.Text + "\n");
		}
		for (int i = 0; i < tr.childCount; i++) {
			Transform child = tr.GetChild(i);
			if (child.gameObject.activeSelf) {
				AppendScreen(child, text);
			}
		}
	}

	static bool IsButtonLabel(Transform tr)
	{
		return tr.parent != null && tr.parent.GetComponent<UIButton>() != null;
	}

	public static int Main(string[] args)
	{
		Boot();
		string line;
		while ((line = Console.ReadLine()) != null) {
			if (!Execute(line, Console.Out)) {
				return 0;
			}
		}
		Engine.Quit();
		return 0;
	}
}
