// Tests of what the game does, through the scenes and clicks of example/, then the rules it rests on.
// The engine stand-in is static, so the tests share one class and run one at a time.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Play reloads the menu, which clears the engine's objects, coroutines and contacts, so each test
/// starts from fresh scenes. Time.time keeps running across tests, so the checks look at positions
/// and flags, never at clock values.
/// </summary>
public class GameTests
{
	/// <summary>
	/// The lookup runs on each use because a level load replaces every object. While the menu is
	/// loaded Find gives null, and calling GetComponent on it throws.
	/// </summary>
	static State state => GameObject.Find("level").GetComponent<State>();
	static Vector3 At(string name) => GameObject.Find(name).transform.position;

	/// <summary>Starts at the menu and runs 12 s after each input, as the example does.</summary>
	static void Play(params string[] inputs)
	{
		// This sets the build hook itself instead of Program's hook, which also records positions
		// for its report.
		Engine.build = Host.Build;
		Engine.Load("menu");
		foreach (var input in inputs)
		{
			// Press returns false when no control in the current scene has that action, and the
			// failure then names the input.
			Assert.True(Host.Press(input), input);
			Engine.Run(12);
		}
	}

	/// <summary>What a ButtonPoke does when the arm touches it.</summary>
	static void Poke(string action, float seconds = 12)
	{
		// Host gives the "level" object one behaviour, State, so only State gets the message, and
		// the rover stays where it is.
		state.SendMessage(action);
		Engine.Run(seconds);
	}

	[Fact]
	public void MenuStartsTheGameAndQuits()
	{
		Play("startgame");
		Assert.Equal("main", Application.loadedLevelName);
		// With no inputs, Play only reloads the menu, so no "level" object exists.
		Play();
		Assert.False(GameObject.Find("level"));
		Host.Press("quit");
		Assert.True(Application.hasQuit);
	}

	[Fact]
	public void EscapeGoesBackToTheMenu()
	{
		Play("startgame", "escape");
		Assert.Equal("menu", Application.loadedLevelName);
	}

	[Fact]
	public void ArrivalSinksTheRoverThenReleasesTheLock()
	{
		Play("startgame");
		// Host starts the rover at y = 5, so arrival lowers it by 6.
		Assert.Equal(-1, At("roverbase").y, 4);
		// Host places "act" at (100, 100).
		Assert.Equal((100, 100), (At("act").x, At("act").y));
		Assert.False(state.@lock);
	}

	[Fact]
	public void DriveMovesAlongTheFacingAndTurnsWhileOtherClicksWait()
	{
		Play("startgame", "MoveFwd");
		Assert.Equal(4, At("roverbase").x, 4);
		Host.Press("RotRight");
		Engine.Run(1);
		// After 1 s "act" sits on the RotRight control, and the MoveBwd click below leaves x at 4.
		Assert.Equal((At("RotRight").x, At("RotRight").y), (At("act").x, At("act").y));
		Host.Press("MoveBwd");
		Engine.Run(11);
		// The rover starts at yaw 90 from Host, and RotRight adds 90 to give 180.
		Assert.Equal(180, GameObject.Find("roverbase").transform.eulerAngles.y, 3);
		Assert.Equal(4, At("roverbase").x, 4);
		Assert.Equal(100, At("act").x);
	}

	[Fact]
	public void MoveFwdWithTheRumbleAndMoveBwdStepBackAndReleaseTheLock()
	{
		Play("startgame", "MoveFwd");
		Host.Press("MoveBwd");
		Engine.Run(1);
		// The camera base is off its rest point 1 s into the move and back at rest when the move
		// ends.
		Assert.NotEqual(new Vector3(), GameObject.Find("rcambase").transform.localPosition);
		Engine.Run(11);
		Assert.Equal(new Vector3(), GameObject.Find("rcambase").transform.localPosition);
		Host.Press("RotLeft");
		Engine.Run(12);
		Assert.Equal(0, At("roverbase").x, 4);
		// MoveBwd brings x from 4 back to 0, and RotLeft takes the yaw from 90 back to 0.
		Assert.Equal(0, GameObject.Find("roverbase").transform.eulerAngles.y, 3);
	}

	[Fact]
	public void MoveFwdIsRefusedWithLessThanThreeUnitsClear()
	{
		Play("startgame", "MoveFwd", "MoveFwd");
		// At x = 4, the near face of the door1 wall (7 - 0.2 / 2 = 6.9) is 2.9 units ahead.
		Assert.Equal(4, At("roverbase").x, 4);
		Assert.False(state.@lock);
	}

	[Fact]
	public void PokeSendsTheButtonUnderTheArm()
	{
		Play("startgame", "Poke");
		Assert.True(state.door1open);
		// After the poke the arm is back where it started: 2 ahead of the rover at x = 0, at the
		// rover's height of -1.
		Assert.Equal(2, At("pokey").x, 4);
		Assert.Equal(-1, At("pokey").y, 4);
	}

	[Fact]
	public void DoorsOpenOnceAndTheFinalDoorOnlyAfterBridgePosition3()
	{
		Play("startgame");
		Poke("door1", 0.2f);
		// Host places vhs at y = 20. It is at 0 for the first 0.2 s after the poke and back at 20
		// by 12 s.
		Assert.Equal(0, GameObject.Find("vhs").transform.localPosition.y);
		Engine.Run(12);
		Assert.Equal(20, GameObject.Find("vhs").transform.localPosition.y);
		Poke("door1");
		Poke("hdoorbutton");
		Poke("hdoorbutton");
		Poke("finaldoor");
		// chdoor still at 0 shows that finaldoor did nothing before bridgepos3.
		Assert.Equal((-4, -4, 0), (At("door1").z, At("rdoor").y, At("chdoor").y));
		Poke("bridgepos3");
		Poke("finaldoor");
		Assert.Equal(-4, At("chdoor").y);
	}

	[Fact]
	public void BridgeMovesAndPosition3BringsTheFinalButton()
	{
		Play("startgame");
		Poke("bridgepos1");
		// These are exact float comparisons, so each tween must land on its target.
		Assert.Equal(42.28f, At("bridge").z);
		Poke("bridgepos2");
		Assert.Equal(66.28f, At("bridge").z);
		Poke("bridgepos3");
		Assert.Equal(50.28f, At("bridge").z);
		Assert.True(state.finaltrigger);
		Assert.Equal(0, GameObject.Find("fdoorbutton").transform.localPosition.y);
	}

	[Fact]
	public void DialsTurnOneAtATimeAndTheCodeBringsTheButton()
	{
		Play("startgame");
		Poke("key1rot", 0);
		Poke("key2rot");
		// The key2rot poke came while key1 was still turning, and it changed nothing.
		Assert.Equal((45, 0), (state.key1, state.key2));
		for (int i = 0; i < 7; i++)
			Poke("key1rot");
		Assert.Equal(0, state.key1);
		for (int i = 0; i < 4; i++)
			Poke("key1rot");
		Poke("key2rot");
		Assert.Equal(200, GameObject.Find("zzbutton").transform.localPosition.z);
		Poke("key2rot", 2.1f);
		Assert.Equal((0, 0), (At("key1active").y, At("key2active").y));
		Assert.Equal(-0.275f, GameObject.Find("txtradwarn").transform.localPosition.y);
		Assert.Equal(-0.0131f, GameObject.Find("zzbutton").transform.localPosition.z);
		Poke("key1rot");
		Assert.Equal(100, At("key1active").y);
	}

	[Fact]
	public void ReadoutsShowTheRoverAndTheRadiationNearTheCode()
	{
		Play("startgame", "MoveFwd");
		string[] Texts() => Engine.Objects.Select(o => o.GetComponent<TextMesh>()?.text).Where(t => t != null).ToArray();
		Assert.Equal(new[] { "vct: 90", "plx: 36.112", "ply: 223.335", "tmp: -8c", "rad: 0.0" }, Texts());
		state.key1 = 180;
		state.key2 = 90;
		Engine.Run(1);
		// Substring(5) skips "rad: ".
		float rad = float.Parse(Texts()[4].Substring(5)), near = 48.22f - Vector3.Distance(At("roverbase"), At("chbutton"));
		Assert.InRange(rad, near - 1, near + 1);
	}

	[Fact]
	public void EndingRefusesClicksAndGoesBackToTheMenu()
	{
		Play("startgame");
		Poke("finalscene", 1);
		Host.Press("MoveFwd");
		// The menu loads between 10.8 and 11.2 s after the finalscene poke, and the MoveFwd click
		// leaves the rover in place.
		Engine.Run(9.8f);
		Assert.True(state.ending);
		Assert.Equal((0, -1, 0, 0), (At("roverbase").x, At("roverbase").y, At("cfoo").y, At("nosig").x));
		Engine.Run(0.4f);
		Assert.Equal("menu", Application.loadedLevelName);
	}

	[Fact]
	public void WayAheadIsBlockedByAWallCloserThan2Point2()
	{
		Play("startgame");
		var clicks = GameObject.Find("MoveFwd").GetComponent<ClickActions>();
		Assert.False(clicks.IsUnBlocked());
		// The reading of 6.9 is the near face of door1, at 7 - 0.1.
		Assert.Equal(6.9f, At("debug").x, 4);
		Poke("door1");
		Assert.True(clicks.IsUnBlocked());
	}
}
