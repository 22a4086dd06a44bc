// The host's part that Unity would do: the real scenes are not written, so this builds stand-in
// scenes "menu" and "main" of plain objects named as the scripts look them up, and clicks controls.
using System.Linq;
using UnityEngine;

public static class Host
{
	public static void Build(string level)
	{
		if (level == "menu")
		{
			Control("startgame", 0, 1);
			Control("quit", 0, -1);
			return;
		}
		Make("level", 0, 0, 0).AddComponent<State>();
		// The rover faces +x: each MoveFwd is 4 units on, and at x = 4k its arm pokes the button at 4k + 2.
		var rover = Make("roverbase", 0, 5, 0);
		rover.transform.localEulerAngles = new Vector3(0, 90, 0);
		Make("RoverCam", 0, 1, 0, Make("rcambase", 0, 0, 0, rover));
		Make("RoverCamProbe", 0, 1, 5, rover);
		Make("pokey", 0, 0, 2, Make("robitarm", 0, 0, 0, rover)).AddComponent<BoxCollider>().size = new Vector3(0.2f, 0.2f, 0.2f);
		string[] controls = { "MoveFwd", "MoveBwd", "RotLeft", "RotRight", "Poke" };
		for (int i = 0; i < controls.Length; i++)
			Control(controls[i], i - 2, -4);
		foreach (var show in new[] { "dir", "x", "z", "tmp", "rad" })
		{
			var readout = Make("txt" + show, 0, 4, 0);
			readout.AddComponent<TextMesh>();
			readout.AddComponent<TextDisplay>().show = show;
		}
		Make("act", 100, 100, 0);
		Make("debug", 0, -50, 0);
		Make("vhs", 0, 20, 0);
		Make("nosig", 100, 0, 0);
		Make("cfoo", 0, 10, 0);
		Make("bridge", 20, -2, 30);
		Make("key1", 10, -3, 0);
		Make("key2", 14, -3, 0);
		Make("key1active", 10, 100, 0);
		Make("key2active", 14, 100, 0);
		Make("txtradwarn", 0, 100, 0);
		Wall("door1", 7);
		Wall("rdoor", 11);
		Wall("chdoor", 35);
		string[] buttons = { "door1", "hdoorbutton", "key1rot", "key2rot", "bridgepos1", "bridgepos2" };
		for (int i = 0; i < buttons.Length; i++)
			Button(buttons[i], Make("button", 2 + 4 * i, -1.5f, 0));
		// zzbutton and fdoorbutton start out of reach; State brings them to their holders.
		Button("bridgepos3", Make("zzbutton", 0, 0, 200, Make("zzholder", 26, -1.5f, 0)));
		Button("finaldoor", Make("fdoorbutton", 0, 100, 0, Make("fdoorholder", 30, -1.5f, 0)));
		Button("finalscene", Make("chbutton", 38, -1.5f, 0));
	}

	/// <summary>Clicks the control whose action is the input, or holds "escape" for a frame;
	/// false when no control has that action.</summary>
	public static bool Press(string input)
	{
		if (input == "escape")
		{
			Input.heldKey = input;
			return true;
		}
		var control = Engine.Objects.Select(o => o.GetComponent<ClickActions>()).FirstOrDefault(c => c != null && c.action == input);
		control?.SendMessage("OnMouseUpAsButton");
		return control != null;
	}

	static GameObject Make(string name, float x, float y, float z, GameObject parent = null)
	{
		var o = new GameObject(name);
		o.transform.parent = parent?.transform;
		o.transform.localPosition = new Vector3(x, y, z);
		return o;
	}

	static void Control(string action, float x, float y) => Make(action, x, y, 0).AddComponent<ClickActions>().action = action;

	static void Wall(string name, float x) => Make(name, x, 0, 0).AddComponent<BoxCollider>().size = new Vector3(0.2f, 4, 4);

	static void Button(string action, GameObject o)
	{
		o.AddComponent<BoxCollider>().size = new Vector3(1, 0.4f, 1);
		o.AddComponent<ButtonPoke>().action = action;
	}
}
