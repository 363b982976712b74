// The host's part: the player's input devices, one command a line (click, press, stick, key, tap,
// wait, look). Each command runs at least one frame; then it tells what changed on the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Turns each text command into input on Host, steps frames, and watches the screen after every
/// frame, gathering what changed into output until Flush returns and empties it. The label texts,
/// HUD entries, level name and log position it has already reported carry over from one command to
/// the next.
/// </summary>
public class Commands
{
	/// <summary>
	/// Returned for an unknown command word and for stick or wait with the wrong number of words.
	/// That path skips Flush, so anything gathered so far is printed with the next command.
	/// </summary>
	public const string Usage = "commands: click NAME | press NAME | stick X Y SECONDS | key NAME | tap | wait SECONDS | look";

	/// <summary>
	/// Observe can rewrite an earlier line through an index kept in lines, so lines are only
	/// appended or edited in place until Flush clears them.
	/// </summary>
	readonly List<string> output = new List<string>();
	// labels in view with their text, and this command's output line of each label (by reference: a
	// destroyed UnityEngine.Object equals null)
	readonly Dictionary<UILabel, string> shownText = new Dictionary<UILabel, string>(ReferenceEqualityComparer.Instance);
	/// <summary>
	/// Each index is valid only until Flush clears output, which is why Flush clears this map too.
	/// </summary>
	readonly Dictionary<UILabel, int> lines = new Dictionary<UILabel, int>(ReferenceEqualityComparer.Instance);
	/// <summary>
	/// Cut back to the entries still live on the level's HUDText components whenever the level
	/// changes, so this set does not keep entries from an unloaded scene.
	/// </summary>
	readonly HashSet<HUDText.Entry> entries = new HashSet<HUDText.Entry>();	// HUD texts already told
	/// <summary>
	/// Starts null, so the first Observe prints the current level.
	/// </summary>
	string level;
	/// <summary>
	/// The number of Host.log entries already printed.
	/// </summary>
	int logCount;

	/// <summary>Runs one command and returns what it printed.</summary>
	public string Run(string line)
	{
		// A null separator splits on any whitespace, and RemoveEmptyEntries makes runs of spaces
		// count as one.
		string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return "";
		// The rest keeps its inner spaces, so "click Start Game" gives the name "Start Game".
		string rest = line.Trim().Substring(w[0].Length).Trim();
		// A parse error (from F or Enum.Parse) or a game exception becomes one error line, and the
		// screen changes up to that point are still flushed after it.
		try
		{
			switch (w[0])
			{
				case "click": Click(rest); break;
				case "press": Press(rest); break;
				case "stick" when w.Length == 4: StickCmd(F(w[1]), F(w[2]), F(w[3])); break;
				// Case is ignored, so "key escape" gives KeyCode.Escape. An unknown name throws
				// and is printed as an error.
				case "key": Host.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true)); Frame(); break;
				// One frame with a touch down and one with none, so the game sees the touch start
				// and end.
				case "tap": Host.touchCount = 1; Frame(); Host.touchCount = 0; Frame(); break;
				case "wait" when w.Length == 2: Frames(F(w[1])); break;
				case "look": Frame(); Look(); break;
				default: return Usage;
			}
		}
		catch (Exception e)
		{
			output.Add("error: " + e.GetType().Name + ": " + e.Message);
		}
		return Flush();
	}

	/// <summary>What changed on the screen since the last command (or since the start).</summary>
	public string Flush()
	{
		// Observes once more so changes since the last frame are included.
		Observe();
		string s = string.Join("\n", output);
		output.Clear();
		// Next command, a label that changes starts a new line, because the old indexes pointed
		// into the output just cleared.
		lines.Clear();
		return s;
	}

	/// <summary>
	/// The invariant culture makes "0.5" parse the same under any system locale.
	/// </summary>
	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	/// <summary>
	/// Every frame is followed by Observe, so a label that changes twice within one command keeps
	/// one line that shows its latest text.
	/// </summary>
	void Frame() { Host.Step(); Observe(); }

	void Frames(float seconds)
	{
		// Thirty frames a second: "wait 0.5" gives 15 frames, and "wait 0" or a negative time
		// still gives 1.
		int n = Math.Max(1, (int)Math.Round(seconds * 30));
		for (int i = 0; i < n; i++) Frame();
	}

	// ---- the input devices ----

	void Click(string name)
	{
		GameObject go = FindClickable(name);
		if (go == null) output.Add("nothing to click called " + name);
		else UIEventListener.Click(go);
		// The frame runs even when nothing matched, so every command steps at least one frame.
		Frame();
	}

	void Press(string name)
	{
		VCButtonBase b = VCButtonBase.GetInstance(name);
		if (b == null) { output.Add("no button " + name); Frame(); return; }
		b.Press();
		Frame();	// the press begins
		// `b &&` uses Unity's bool conversion, which is false if the button was destroyed during
		// the first frame.
		if (b && b.GetComponent<UIEventListener>()) UIEventListener.Click(b.gameObject);	// the touch is a click too
		Frame();	// and ends
	}

	void StickCmd(float x, float y, float seconds)
	{
		// Every MoveStick joystick gets the same axes for the whole duration and is set back to
		// zero afterwards.
		var sticks = Host.sceneObjects.Select(g => g.GetComponent<VCAnalogJoystickBase>()).Where(j => j != null && j.vcName == "MoveStick").ToList();
		if (sticks.Count == 0) output.Add("no MoveStick");
		foreach (var j in sticks) { j.AxisX = x; j.AxisY = y; }
		Frames(seconds);
		// `if (j)` skips sticks destroyed during those frames.
		foreach (var j in sticks) if (j) { j.AxisX = 0; j.AxisY = 0; }
	}

	// The active object NAME (or whose label reads NAME) that takes clicks, one whose collider is on first.
	GameObject FindClickable(string name)
	{
		GameObject best = null;
		int bestRank = 0;
		foreach (GameObject g in Host.sceneObjects)
		{
			if (!g.activeInHierarchy) continue;
			// An exact name ranks 3. A clickable object whose caption starts with NAME, ignoring
			// case, ranks 1: "click try" matches "Try again".
			int rank = g.name == name ? 3 : (Clicks(g) && Caption(g).StartsWith(name, StringComparison.OrdinalIgnoreCase) ? 1 : 0);
			if (rank == 0) continue;
			Collider col = g.GetComponent<Collider>();
			// Adding 3 for a missing or enabled collider orders the ranks: exact name and live
			// collider 6, caption match and live collider 4, exact name and disabled collider 3.
			// Because the comparison is strict, a tie keeps the first object in sceneObjects.
			if (col == null || col.enabled) rank += 3;
			if (rank > bestRank) { best = g; bestRank = rank; }
		}
		return best;
	}

	static bool Clicks(GameObject g)
	{
		// A toggle counts whatever its collider's state. Any other object needs a click listener
		// and a collider that is missing or enabled.
		if (g.GetComponent<UIToggle>() != null) return true;
		if (g.GetComponent<UIEventListener>() == null) return false;
		Collider col = g.GetComponent<Collider>();
		return col == null || col.enabled;
	}

	static string Caption(GameObject g)
	{
		// The first active label with visible text, searching g itself and then its children.
		foreach (UILabel l in g.GetComponentsInChildren<UILabel>(false))
			if (Clean(l.text) != "") return Clean(l.text);
		return "";
	}

	// ---- the screen ----

	static string Clean(string s) { return Regex.Replace(s ?? "", @"\[([0-9A-Fa-f]{6}|-)\]", "").Replace("\n", " / "); }

	/// <summary>
	/// Removes the "(Clone)" suffix that Unity adds to instantiated copies.
	/// </summary>
	static string Plain(string name) { return name.Replace("(Clone)", ""); }

	// The character or chest a HUD element follows, if any.
	static string Owner(Transform t)
	{
		// Walks up from t to the first UIFollowTarget with a target. It then climbs from that
		// target to the nearest ancestor holding an AI or chest, or to the root.
		for (; t != null; t = t.parent)
		{
			UIFollowTarget f = t.GetComponent<UIFollowTarget>();
			if (f != null && f.target != null)
			{
				Transform o = f.target;
				while (o.parent != null && o.GetComponent<AI>() == null && o.GetComponent<chest>() == null) o = o.parent;
				return Plain(o.name);
			}
		}
		return null;
	}

	void Observe()
	{
		if (Application.loadedLevelName != level)
		{
			level = Application.loadedLevelName;
			output.Add("== level " + level);
			var live = Host.sceneObjects.Select(g => g.GetComponent<HUDText>()).Where(h => h != null).SelectMany(h => h.entries);
			entries.IntersectWith(live.ToList());
		}
		// A log shorter than the count already read must have been started over, so reading
		// restarts at its first entry.
		if (logCount > Host.log.Count) logCount = 0;
		for (; logCount < Host.log.Count; logCount++)
		{
			string entry = Host.log[logCount];
			// an exception's first line (with where it was thrown); other messages on one line
			string msg = "log: " + (entry.StartsWith("Exception:") ? Regex.Replace(entry, @"\s*\n.*", "", RegexOptions.Singleline) : entry.Replace("\n", " / "));
			// Only consecutive repeats fold together. StartsWith matches both the plain line and
			// one already marked "(again)", so a run of repeats stays one line.
			if (output.Count > 0 && output[output.Count - 1].StartsWith(msg)) output[output.Count - 1] = msg + " (again)";
			else output.Add(msg);
		}
		var inView = new HashSet<UILabel>(ReferenceEqualityComparer.Instance);
		foreach (GameObject g in Host.sceneObjects)
		{
			if (!g.activeInHierarchy) continue;
			UILabel l = g.GetComponent<UILabel>();
			if (l != null && l.enabled)
			{
				string text = Clean(l.text);
				inView.Add(l);
				string was;
				// Empty text is recorded but not printed, so a label that fills in later is
				// reported as new.
				if (text != "" && (!shownText.TryGetValue(l, out was) || was != text))
				{
					string owner = Owner(g.transform);
					// For example "Goblin [Name] Grak Mudfoot" for a name label that follows a
					// Goblin.
					string desc = (owner != null ? owner + " " : "") + "[" + g.name + "] " + text;
					int at;
					if (lines.TryGetValue(l, out at)) output[at] = desc;
					else { lines[l] = output.Count; output.Add(desc); }
				}
				shownText[l] = text;
			}
			HUDText h = g.GetComponent<HUDText>();
			if (h != null)
				foreach (HUDText.Entry e in h.entries)
					if (entries.Add(e)) output.Add((Owner(g.transform) ?? g.name) + " shows " + e.text);
		}
		// Iterates over a copy of the keys because the loop removes from shownText.
		foreach (UILabel l in shownText.Keys.ToList())
		{
			if (inView.Contains(l)) continue;
			shownText.Remove(l);
			int at;
			// Only a line written during this command is marked gone. The EndsWith check stops the
			// suffix from being added twice.
			if (lines.TryGetValue(l, out at) && !output[at].EndsWith(" (gone)")) output[at] += " (gone)";
		}
	}

	/// <summary>
	/// One decimal and the invariant culture, so positions read as "(6.0, 2.0, 6.0)" on any locale.
	/// </summary>
	static string P(Vector3 v) { return string.Format(CultureInfo.InvariantCulture, "({0:0.0}, {1:0.0}, {2:0.0})", v.x, v.y, v.z); }

	// The text stand-in for the view: the hero, the enemies, chests and exits around, and what takes input.
	void Look()
	{
		var sb = new StringBuilder("level " + Application.loadedLevelName + ", quality " + QualitySettings.GetQualityLevel());
		AI hero = AI.playerAI;
		if (hero)
		{
			// The heading is the yaw of the hero's movementTransform. The camera yaw reads 0 when
			// there is no main camera.
			sb.AppendFormat(CultureInfo.InvariantCulture, "\nhero {0} at {1} heading {2:0} (camera {3:0}), health {4:0}/{5:0}, level {6}, money {7}",
				Plain(hero.name), P(hero.movementTransform.position), hero.movementTransform.eulerAngles.y, Camera.main ? Camera.main.transform.eulerAngles.y : 0,
				hero.settings.Health, hero.settings.curMaxHealth, hero.settings.Level, hero.money);
			Renderer r = hero.GetComponentInChildren<Renderer>();
			if (r != null) sb.Append(", " + (r.castShadows ? "casts" : "casts no") + " shadows and " + (r.receiveShadows ? "receives" : "receives no") + " shadows");
		}
		var clicks = new List<string>();
		var presses = new List<string>();
		foreach (GameObject g in Host.sceneObjects)
		{
			if (!g.activeInHierarchy) continue;
			AI ai = g.GetComponent<AI>();
			EventTrigger et = g.GetComponent<EventTrigger>();
			qualitySetup light = g.GetComponent<qualitySetup>();
			// The first match decides the kind: a non-player AI, then a chest, then an enabled
			// EventTrigger, then a qualitySetup. The player's own AI is never listed here.
			string kind = ai != null && !ai.isPlayer ? "enemy" : g.GetComponent<chest>() != null ? "chest" : et != null && et.enabled ? "exit" : light != null ? "light" : null;
			if (kind != null)
			{
				sb.Append("\n" + kind + " " + Plain(g.name) + " at " + P(g.transform.position));
				// Distances are measured from the hero's movementTransform and appear only while a
				// hero exists.
				if (hero) sb.AppendFormat(CultureInfo.InvariantCulture, ", {0:0.0} away", Vector3.Distance(hero.movementTransform.position, g.transform.position));
				if (kind == "enemy") sb.AppendFormat(CultureInfo.InvariantCulture, ", health {0:0}{1}", ai.settings.Health, ai.isInCombat ? (ai.combatTurn ? ", in combat, its turn" : ", in combat") : "");
				if (kind == "light") sb.Append((g.light.enabled ? ", lit" : ", unlit") + (g.particleSystem.isPlaying ? ", particles playing" : ", particles paused"));
			}
			UIToggle toggle = g.GetComponent<UIToggle>();
			// A toggle with a caption shows it in quotes, plus "(on)" when set:
			// `InventoryEntry(Clone) "Health Potion" (on)`.
			if (Clicks(g)) clicks.Add(g.name + (toggle != null && Caption(g) != "" ? " \"" + Caption(g) + "\"" + (toggle.value ? " (on)" : "") : ""));
			VCButtonBase b = g.GetComponent<VCButtonBase>();
			// Virtual Controls buttons are listed by vcName, the name the press command takes.
			if (b != null && b.isActiveAndEnabled) presses.Add(b.vcName);
		}
		if (clicks.Count > 0) sb.Append("\nclick: " + string.Join(", ", clicks));
		if (presses.Count > 0) sb.Append("\npress: " + string.Join(", ", presses));
		output.Add(sb.ToString());
	}
}
