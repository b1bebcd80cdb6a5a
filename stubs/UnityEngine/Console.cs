// Stand-in for the Unity engine: the console is the touch screen, the back key and the app switcher.
// One command a line; see the README for the list.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.UI;

namespace UnityEngine
{
	public static partial class Player
	{
		static readonly List<Action> events = new List<Action>();

		/// <summary>Reads commands until the end of the input or quit; the prefs are written at the end.</summary>
		public static void RunConsole(TextReader input)
		{
			string line;
			while (!quitRequested && (line = input.ReadLine()) != null) Execute(line);
			if (!quitRequested) RequestQuit();
		}

		/// <summary>Runs one console command.</summary>
		public static void Execute(string line)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) return;
			string[] words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
			string rest = words.Length > 1 ? words[1].Trim() : "";
			switch (words[0])
			{
				case "wait":
					Wait(float.Parse(rest, CultureInfo.InvariantCulture));
					break;
				case "tap":
					GameObject target = GameObject.Find(rest);
					if (target == null) Print("tap: no active object " + rest);
					else
					{
						Input.Tap(target);
						Frame();
					}
					break;
				case "key":
					if (rest != "escape") Print("key: only escape");
					else
					{
						Input.PressKey(KeyCode.Escape);
						Frame();
					}
					break;
				case "call":
					Call(rest);
					break;
				case "click":
					Button button = Pressable(rest, "click");
					// The button's listeners run directly in a frame, with none of the pointer
					// events or transition effects that uGUI sends on a real press.
					if (button != null) OnFrame(() => button.onClick.Invoke());
					break;
				case "type":
					string[] pathText = rest.Split(' ', 2);
					GameObject field = GameObject.Find(pathText[0]);
					InputField input = field != null ? field.GetComponent<InputField>() : null;
					if (input == null) Print("type: no active input field " + pathText[0]);
					else OnFrame(() => input.text = pathText.Length > 1 ? pathText[1] : "");
					break;
				case "network":
					Application.internetReachability = rest == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
					break;
				case "pause":
					Pause();
					break;
				case "resume":
					Resume(rest.Length == 0 ? 0f : float.Parse(rest, CultureInfo.InvariantCulture));
					break;
				case "show":
					Show(rest);
					break;
				case "quit":
					RequestQuit();
					break;
				default:
					Print("unknown command: " + words[0]);
					break;
			}
		}

		/// <summary>Runs the action as an input event at the start of one frame.</summary>
		static void OnFrame(Action a)
		{
			events.Add(a);
			Frame();
		}

		internal static void RunEvents()
		{
			Action[] pending = events.ToArray();
			events.Clear();
			foreach (Action a in pending)
			{
				try
				{
					a();
				}
				catch (TargetInvocationException e)
				{
					ReportException(e.InnerException ?? e);
				}
				catch (Exception e)
				{
					ReportException(e);
				}
			}
		}

		/// <summary>The object at path, if a real screen would let it be pressed.</summary>
		static Button Pressable(string path, string verb)
		{
			GameObject go = GameObject.Find(path);
			if (go == null)
			{
				Print(verb + " refused: " + path + " is not an active object");
				return null;
			}
			Button b = go.GetComponent<Button>();
			if (b != null && !b.interactable)
			{
				Print(verb + " refused: " + path + " is not interactable");
				return null;
			}
			if (verb == "click" && b == null) Print(verb + " refused: " + path + " has no Button");
			return b;
		}

		static void Call(string rest)
		{
			string[] parts = rest.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length < 2 || !parts[1].Contains('.'))
			{
				Print("call: PATH Component.Method [arg]");
				return;
			}
			string path = parts[0];
			GameObject go = GameObject.Find(path);
			if (go == null)
			{
				Print("call refused: " + path + " is not an active object");
				return;
			}
			Button b = go.GetComponent<Button>();
			if (b != null && !b.interactable)
			{
				Print("call refused: " + path + " is not interactable");
				return;
			}
			string[] cm = parts[1].Split('.');
			Component comp = go.components.FirstOrDefault(c => c.GetType().Name == cm[0] && !c.destroyed);
			// A button's listener may call the script of the row it sits in: the nearest parent that has it
			for (Transform p = go.transform.parent; comp == null && p != null; p = p.parent)
				comp = p.gameObject.components.FirstOrDefault(c => c.GetType().Name == cm[0] && !c.destroyed);
			if (comp == null)
			{
				Print("call: " + path + " has no " + cm[0]);
				return;
			}
			string arg = parts.Length > 2 ? parts[2] : null;
			MethodInfo m = comp.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
				.FirstOrDefault(x => x.Name == cm[1] && x.GetParameters().Length == (arg == null ? 0 : 1));
			if (m == null)
			{
				Print("call: " + cm[0] + " has no public " + cm[1] + (arg == null ? "()" : "(arg)"));
				return;
			}
			object[] args = arg == null ? null : new[] { Convert(arg, m.GetParameters()[0].ParameterType) };
			OnFrame(() => m.Invoke(comp, args));
		}

		static object Convert(string arg, Type type)
		{
			if (type == typeof(int)) return int.Parse(arg, CultureInfo.InvariantCulture);
			if (type == typeof(float)) return float.Parse(arg, CultureInfo.InvariantCulture);
			if (type == typeof(bool)) return bool.Parse(arg);
			return arg;
		}

		static void Show(string path)
		{
			GameObject go = GameObject.Find(path);
			if (go == null)
			{
				Print("show: no active object " + path);
				return;
			}
			Show(go, 0);
		}

		static void Show(GameObject go, int depth)
		{
			StringBuilder line = new StringBuilder(new string(' ', depth * 2)).Append(go.name);
			Text text = go.GetComponent<Text>();
			if (text != null && text.enabled) line.Append(" text=\"").Append(text.text).Append('"');
			Slider slider = go.GetComponent<Slider>();
			if (slider != null) line.Append(" value=").Append(slider.value.ToString(CultureInfo.InvariantCulture));
			Button button = go.GetComponent<Button>();
			if (button != null) line.Append(" interactable=").Append(button.interactable ? "true" : "false");
			Print(line.ToString());
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf) Show(child.gameObject, depth + 1);
		}
	}
}
