// The start: loads "menu", then takes each input (a control's action, or "escape"), runs 12 s of
// game time after it and prints the level, every readout and each object that moved.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

var seen = new Dictionary<GameObject, Vector3>();
Engine.build = level =>
{
	Host.Build(level);
	seen = Engine.Objects.ToDictionary(o => o, o => o.transform.position);
};
Engine.Load("menu");
Report();
foreach (var input in args)
{
	Console.WriteLine($"> {input}");
	if (!Host.Press(input))
	{
		Console.WriteLine($"no control for '{input}', skipped");
		continue;
	}
	if (Application.hasQuit)
	{
		Console.WriteLine("quit");
		return;
	}
	Engine.Run(12);
	Report();
}

void Report()
{
	Console.WriteLine($"level: {Application.loadedLevelName}");
	foreach (var text in Engine.Objects.Select(o => o.GetComponent<TextMesh>()).Where(t => t != null))
		Console.WriteLine($"  {text.text}");
	foreach (var o in Engine.Objects.Where(o => !o.transform.position.Equals(seen[o])))
		Console.WriteLine($"  {o.name} at {seen[o] = o.transform.position}");
}
