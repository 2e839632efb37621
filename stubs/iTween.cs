// Stand-in for iTween: a tween is a component on the tweened object that applies its end value once delay + time has
// passed, then sends "oncomplete" (SendMessage). Nothing moves in between (there is no easing). Not the real library;
// only the calls and Hash keys this game uses.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { easeInBack, easeInQuart, easeOutBack, easeOutCubic, easeOutExpo, elastic }
	public enum LoopType { pingPong }

	// The camera fade: an object and its level (0 clear .. 1 covered); nothing is drawn.
	public static float cameraFadeLevel;
	static GameObject cameraFade;

	string kind;
	Hashtable args;
	float delay, time, elapsed;
	bool begun, done, pingPong, local;
	int cycles;
	Vector3 from, to;

	static iTween()
	{
		Engine.OnReset += () => { cameraFade = null; cameraFadeLevel = 0f; };
	}

	public static Hashtable Hash(params object[] args)
	{
		if (args.Length % 2 != 0) throw new ArgumentException("iTween.Hash needs key, value pairs");
		Hashtable table = new Hashtable(StringComparer.OrdinalIgnoreCase);
		for (int i = 0; i < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "MoveTo", args); }
	public static void MoveFrom(GameObject target, Hashtable args) { Launch(target, "MoveFrom", args); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, "ScaleTo", args); }
	public static void ScaleFrom(GameObject target, Hashtable args) { Launch(target, "ScaleFrom", args); }
	public static void PunchScale(GameObject target, Hashtable args) { Launch(target, "PunchScale", args); }

	// Drops every pending tween on target (its end value is not applied, no oncomplete).
	public static void Stop(GameObject target)
	{
		if (target == null) return;
		foreach (iTween tween in target.GetComponents<iTween>()) tween.Drop();
	}

	// Makes the fade object (or gives the one there is).
	public static GameObject CameraFadeAdd()
	{
		if (cameraFade == null)
		{
			cameraFade = new GameObject("iTween Camera Fade");
			cameraFadeLevel = 0f;
		}
		return cameraFade;
	}

	// Sets the fade level to amount once time has passed; nothing happens without a fade object.
	public static void CameraFadeTo(float amount, float time)
	{
		if (cameraFade == null) return;
		Launch(cameraFade, "CameraFadeTo", Hash("amount", amount, "time", time));
	}

	static void Launch(GameObject target, string kind, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = args;
		tween.time = args.Contains("time") ? Convert.ToSingle(args["time"]) : 1f;
		tween.delay = args.Contains("delay") ? Convert.ToSingle(args["delay"]) : 0f;
		tween.local = args.Contains("islocal") && (bool)args["islocal"];
		tween.pingPong = args.Contains("looptype") && args["looptype"] is LoopType loop && loop == LoopType.pingPong;
		if (kind == "MoveFrom" || kind == "ScaleFrom")
		{
			// A "from" tween puts the object at the given value now and ends where it was.
			tween.to = tween.Current();
			tween.from = tween.Target(tween.to);
			tween.Apply(tween.from);
		}
	}

	void Update()
	{
		if (done) return;
		elapsed += Time.deltaTime;
		if (!begun)
		{
			if (elapsed < delay) return;
			Begin();
		}
		if (pingPong && time > 0f)
		{
			// A ping-pong loop swings between its two ends every `time` seconds until stopped.
			while (elapsed - delay >= time * (cycles + 1))
			{
				cycles++;
				Apply(cycles % 2 == 1 ? to : from);
			}
			return;
		}
		if (elapsed < delay + time) return;
		Apply(to);
		Drop();
		if (!args.Contains("oncomplete")) return;
		GameObject receiver = args.Contains("oncompletetarget") ? args["oncompletetarget"] as GameObject : gameObject;
		if (receiver != null) receiver.SendMessage((string)args["oncomplete"], args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
	}

	// At the end of the delay: a newer tween of the same kind takes over from a running one on the object.
	void Begin()
	{
		begun = true;
		foreach (iTween other in GetComponents<iTween>())
		{
			if (other != this && !other.done && other.begun && other.kind == kind) other.Drop();
		}
		if (kind == "MoveTo" || kind == "ScaleTo" || kind == "CameraFadeTo")
		{
			from = Current();
			to = Target(from);
		}
		else if (kind == "PunchScale")
		{
			// A punch ends as it began.
			from = to = Current();
		}
	}

	void Drop()
	{
		done = true;
		Destroy(this);
	}

	Vector3 Current()
	{
		if (kind == "MoveTo" || kind == "MoveFrom") return local ? transform.localPosition : transform.position;
		if (kind == "CameraFadeTo") return new Vector3(cameraFadeLevel, 0f, 0f);
		return transform.localScale;
	}

	// The value the Hash names: `current` with "position" (moves) or "scale" (scales), then "x"/"y", applied.
	Vector3 Target(Vector3 current)
	{
		Vector3 v = current;
		if (kind == "CameraFadeTo") return new Vector3(Convert.ToSingle(args["amount"]), 0f, 0f);
		string whole = kind.StartsWith("Move") ? "position" : "scale";
		if (args.Contains(whole)) v = (Vector3)args[whole];
		if (args.Contains("x")) v.x = Convert.ToSingle(args["x"]);
		if (args.Contains("y")) v.y = Convert.ToSingle(args["y"]);
		return v;
	}

	void Apply(Vector3 v)
	{
		if (kind == "MoveTo" || kind == "MoveFrom")
		{
			if (local) transform.localPosition = v;
			else transform.position = v;
		}
		else if (kind == "ScaleTo" || kind == "ScaleFrom")
		{
			transform.localScale = v;
		}
		else if (kind == "CameraFadeTo")
		{
			cameraFadeLevel = v.x;
		}
	}
}
