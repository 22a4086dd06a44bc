// Stand-in for iTween, which no registry serves: a small working replacement written from its
// callers. Every tween is linear over "time" seconds (easeType is not read), ends exactly on its
// target, then sends "oncomplete" to "oncompletetarget" when given.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	Hashtable args;
	Vector3 from, to, peak;
	bool turn;
	float begin;

	public static Hashtable Hash(params object[] args)
	{
		var hash = new Hashtable();
		for (int i = 0; i < args.Length; i += 2)
			hash[args[i]] = args[i + 1];
		return hash;
	}

	/// <summary>Moves to the world values of the axes named.</summary>
	public static void MoveTo(GameObject target, Hashtable args)
	{
		Vector3 p = target.transform.position;
		Begin(target, args, p, Axes(args, p), new Vector3(), false);
	}

	/// <summary>Moves by the amount along the object's own axes.</summary>
	public static void MoveBy(GameObject target, Hashtable args)
	{
		Vector3 p = target.transform.position;
		Begin(target, args, p, p + target.transform.TransformDirection(Amount(args)), new Vector3(), false);
	}

	/// <summary>Turns by the amount in full turns: -0.25 is 90 degrees left.</summary>
	public static void RotateBy(GameObject target, Hashtable args)
	{
		Vector3 e = target.transform.localEulerAngles;
		Begin(target, args, e, e + Amount(args) * 360, new Vector3(), true);
	}

	/// <summary>Goes out by the amount along the object's own axes and back to the start.</summary>
	public static void PunchPosition(GameObject target, Hashtable args)
	{
		Vector3 p = target.transform.position;
		Begin(target, args, p, p, target.transform.TransformDirection(Amount(args)), false);
	}

	/// <summary>The values of the axes named in args; the others as in otherwise.</summary>
	static Vector3 Axes(Hashtable args, Vector3 otherwise) =>
		new Vector3(Axis(args, "x", otherwise.x), Axis(args, "y", otherwise.y), Axis(args, "z", otherwise.z));

	static float Axis(Hashtable args, string axis, float otherwise) => args.ContainsKey(axis) ? Convert.ToSingle(args[axis]) : otherwise;

	static Vector3 Amount(Hashtable args) => Axes(args, new Vector3());

	static void Begin(GameObject target, Hashtable args, Vector3 from, Vector3 to, Vector3 peak, bool turn)
	{
		var tween = target.AddComponent<iTween>();
		tween.args = args;
		tween.from = from;
		tween.to = to;
		tween.peak = peak;
		tween.turn = turn;
		tween.begin = Time.time;
	}

	public virtual void Update()
	{
		float t = Math.Min(1, (Time.time - begin) / Convert.ToSingle(args["time"]));
		Vector3 v = t >= 1 ? to : from + (to - from) * t + peak * Mathf.Sin(Mathf.PI * t);
		if (turn)
			transform.localEulerAngles = v;
		else
			transform.position = v;
		if (t < 1)
			return;
		gameObject.components.Remove(this);
		if (args.ContainsKey("oncomplete"))
			(args["oncompletetarget"] as GameObject ?? gameObject).SendMessage((string) args["oncomplete"]);
	}
}
