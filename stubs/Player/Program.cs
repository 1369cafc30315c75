// Stand-in for the Unity player: loads Logo, then reads typed commands from standard input
// (tap, type, touch, wait, scene, show) and runs frames of the engine stand-in.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace StandInPlayer {
	public static class Program {
		public static void Main(string[] args) {
			SceneTable.Register();
			StandIn.Load("Logo", false);
			string line;
			while ((line = Console.ReadLine()) != null) {
				line = line.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				Console.WriteLine("> " + line);
				try {
					Command(line);
				} catch (Exception e) {
					Console.WriteLine("! " + e.Message);
				}
			}
		}

		/// <summary>Runs one typed command, as the README lists them.</summary>
		public static void Command(string line) {
			string[] words = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			string rest = line.Substring(words[0].Length).Trim();
			switch (words[0]) {
			case "tap":
				Tap(words[1], words.Length > 2 ? words[2] : null);
				StandIn.Frame();
				break;
			case "type":
				GameObject.Find(words[1]).GetComponent<InputField>().text = words.Length > 2 ? words[2] : string.Empty;
				StandIn.Frame();
				break;
			case "touch":
				float[] n = rest.Split(' ').Select(float.Parse).ToArray();
				Input.Touch(Enumerable.Range(0, n.Length / 2).Select(i => new Vector2(n[2 * i], n[2 * i + 1])).ToArray());
				do StandIn.Frame(); while (Input.Pending);
				break;
			case "wait":
				StandIn.Run(float.Parse(rest));
				break;
			case "scene":
				Application.LoadLevel(rest);
				StandIn.Frame();
				break;
			case "show":
				Show();
				break;
			default:
				throw new ArgumentException("unknown command: " + words[0]);
			}
		}

		/// <summary>tap Component.Method or Component#n.Method: calls that handler on the first (or n-th) active instance.</summary>
		static void Tap(string target, string arg) {
			int dot = target.LastIndexOf('.');
			string type = target.Substring(0, dot), method = target.Substring(dot + 1);
			int index = 0, hash = type.IndexOf('#');
			if (hash >= 0) { index = int.Parse(type.Substring(hash + 1)); type = type.Substring(0, hash); }
			var scripts = StandIn.Scripts(type);
			if (index >= scripts.Count) throw new ArgumentException("no active " + type + (hash >= 0 ? "#" + index : ""));
			if (!StandIn.Tap(scripts[index], method, arg)) throw new ArgumentException("no method " + target);
		}

		/// <summary>The loaded scenes and every drawn Text and InputField (active and enabled) with its path and text.</summary>
		public static void Show() {
			Console.WriteLine("scenes: " + string.Join(", ", StandIn.ScenesShown().ToArray()));
			foreach (var group in StandIn.Live<MonoBehaviour>().GroupBy(p => p.Value.GetType()).Where(g => g.Count() > 1 && g.Key.Assembly == StandIn.ScriptAssembly))
				Console.WriteLine("scripts " + group.Key.Name + ": " + string.Join(", ", group.Select((p, i) => "#" + i + " " + p.Key).ToArray()));
			foreach (var p in StandIn.Live<Text>().Where(p => p.Value.enabled)) Console.WriteLine("text " + p.Key + ": " + p.Value.text);
			foreach (var p in StandIn.Live<InputField>().Where(p => p.Value.enabled)) Console.WriteLine("input " + p.Key + ": " + p.Value.text);
		}
	}
}
