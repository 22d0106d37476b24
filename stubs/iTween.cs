// Stand-in for the iTween tweening library (not this project's code): ValueTo, MoveTo, Hash,
// StopByName and DrawPath as the game calls them. A tween is an iTween component on its target
// that advances by Time.deltaTime (so Time.timeScale scales it) once its "delay" is over, sends
// "onstart", "onupdate" (with the current value) and "oncomplete" (with "oncompleteparams") by
// SendMessage, then destroys itself. Every "easetype" runs as linear: nothing is drawn here, so
// the curve's shape would not show.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	Hashtable args;
	bool moving;
	string tweenName;
	float delay, duration, elapsed;
	bool begun, done;
	Vector3[] points;

	/// <summary>A table from alternating keys and values.</summary>
	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	/// <summary>Interpolates "from" to "to" (float, Vector3 or Rect) and sends each value to "onupdate".</summary>
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, false); }

	/// <summary>Moves the object along "path" (through its points) or to "position", turning to "looktarget".</summary>
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, true); }

	static void Launch(GameObject target, Hashtable args, bool moving)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.args = args;
		tween.moving = moving;
		tween.tweenName = args["name"] as string;
		tween.delay = Number(args["delay"]);
		tween.duration = Number(args["time"]);
	}

	/// <summary>Stops, without callbacks, every running tween given that "name".</summary>
	public static void StopByName(string name)
	{
		foreach (GameObject go in Engine.scene.ToArray())
			foreach (Component c in go.components.ToArray())
				if (c is iTween tween && !tween.done && tween.tweenName == name)
				{
					tween.done = true;
					Destroy(tween);
				}
	}

	/// <summary>An editor gizmo: nothing is drawn here.</summary>
	public static void DrawPath(Transform[] path)
	{
	}

	static float Number(object value) { return value == null ? 0 : Convert.ToSingle(value); }

	static bool IsNumber(object v) { return v is int || v is float || v is double || v is long; }

	/// <summary>A tween without a delay begins in Start, before any Update of its frame.</summary>
	void Start()
	{
		if (delay <= 0) Begin();
	}

	void Begin()
	{
		begun = true;
		if (moving) points = Path();
		if (args["onstart"] != null) Send("onstart", args["onstartparams"]);
	}

	void Update()
	{
		if (done) return;
		elapsed += Time.deltaTime;
		if (elapsed < delay) return;
		if (!begun) Begin();
		float t = duration > 0 ? Mathf.Clamp01((elapsed - delay) / duration) : 1;
		if (moving) Move(t);
		else Send("onupdate", Value(t));
		if (t < 1) return;
		done = true;
		if (args["oncomplete"] != null) Send("oncomplete", args["oncompleteparams"]);
		Destroy(this);
	}

	void Send(string key, object value)
	{
		string method = args[key] as string;
		if (method == null) return;
		GameObject target = args[key + "target"] as GameObject ?? gameObject;
		target.SendMessage(method, value);
	}

	object Value(float t)
	{
		object from = args["from"], to = args["to"];
		if (IsNumber(from) && IsNumber(to)) return Mathf.Lerp(Number(from), Number(to), t);
		if (from is Vector3 a && to is Vector3 b) return Vector3.Lerp(a, b, t);
		if (from is Rect r && to is Rect s)
			return new Rect(Mathf.Lerp(r.x, s.x, t), Mathf.Lerp(r.y, s.y, t), Mathf.Lerp(r.width, s.width, t), Mathf.Lerp(r.height, s.height, t));
		return to;
	}

	/// <summary>The points to pass through: the path's, or from here to "position".</summary>
	Vector3[] Path()
	{
		if (args["path"] is Transform[] path)
		{
			Vector3[] p = new Vector3[path.Length];
			for (int i = 0; i < path.Length; i++) p[i] = path[i].position;
			return p;
		}
		return new Vector3[] { transform.position, args["position"] is Vector3 end ? end : transform.position };
	}

	/// <summary>Piecewise-linear along the points at an even speed.</summary>
	void Move(float t)
	{
		if (points.Length == 0) return;
		float total = 0;
		for (int i = 1; i < points.Length; i++) total += Vector3.Distance(points[i - 1], points[i]);
		float left = t * total;
		Vector3 at = points[points.Length - 1];
		for (int i = 1; i < points.Length; i++)
		{
			float d = Vector3.Distance(points[i - 1], points[i]);
			if (left <= d && d > 0)
			{
				at = Vector3.Lerp(points[i - 1], points[i], left / d);
				break;
			}
			left -= d;
		}
		transform.position = at;
		if (args["looktarget"] is Transform look && look != null) transform.LookAt(look);
	}
}
