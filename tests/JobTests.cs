/*
 * Drives the game end to end: tests restart it through Program.Start, feed Program.Play lines of a
 * duration and held keys or step Engine.Frame directly, then read state off Program's objects,
 * Logic, Rat and the engine's object and sound lists. Play returns a status text that tests search
 * for triggers, clock readings and spawned objects. Static state such as Logic.allTime and
 * Engine.sounds carries across frames, so some tests clear the sound list first. Holding LeftAlt
 * closes the eyes, uses a zone and speeds the clock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// One test a job of the game, on the levels as the start builds them and keys fed to the stand-in's
// input; each begins with the rat awake at noon, its eyes open.
public class JobTests
{
	/// <summary>
	/// xUnit builds a new instance for each test, so every test starts from a fresh Start followed
	/// by six seconds with no keys.
	/// </summary>
	public JobTests()
	{
		Program.Start();
		Program.Play("6");
	}

	static string Play(params string[] lines)
	{
		// Stays null when no lines are given; only the status after the last line is kept.
		string status = null;
		foreach(string line in lines)
		{
			status = Program.Play(line);
		}
		return status;
	}

	static void Until(Func<bool> condition, float seconds, params KeyCode[] keys)
	{
		// Checks before every frame and gives up after seconds × 60 frames, 1200 for 20 seconds;
		// the assert then fails if the condition never held.
		for(int i = 0; i < seconds * 60 && !condition(); i++)
		{
			Engine.Frame(keys);
		}
		Assert.True(condition());
	}

	// The range a value takes over the given seconds of frames with the keys held.
	static float Range(Func<float> value, float seconds, params KeyCode[] keys)
	{
		// Samples after every frame; with zero or fewer seconds no frame runs and Max throws on
		// the empty list.
		List<float> values = new List<float>();
		for(int i = 0; i < seconds * 60; i++)
		{
			Engine.Frame(keys);
			values.Add(value());
		}
		return values.Max() - values.Min();
	}

	static float Alpha(Renderer renderer) => renderer.material.color.a;
	static Transform Camera => Program.rat.cam.transform;
	/// <summary>
	/// The asin of the forward vector's height is the camera's angle above the horizon, positive
	/// when looking up.
	/// </summary>
	static float Pitch() => (float)Math.Asin(Camera.forward.y) * Mathf.Rad2Deg;
	static int Droppings() => Engine.objects.Count(go => go.name == "dropping(Clone)");
	static Transform Find(string name) => Engine.objects.First(go => go.name == name).transform;
	/// <summary>
	/// True for any source that has called Play since Engine.sounds was last cleared, as
	/// AudioSource.Play adds itself there.
	/// </summary>
	static bool Heard(string name) => Engine.sounds.Any(s => s.gameObject.name == name);

	// Degrees the wheel turns in one frame about the world's right axis.
	static float Spin()
	{
		// The cross product of the two forward vectors, taken along the right axis, is the sine of
		// the turn; for one frame's few degrees it is close to the angle, and its sign gives the
		// direction.
		Vector3 before = Program.wheel.wheel.forward;
		Engine.Frame();
		return Vector3.Dot(Vector3.Cross(before, Program.wheel.wheel.forward), Vector3.right) * Mathf.Rad2Deg;
	}

	[Fact]
	public void WakingUpOpensTheEyesAndStartsTheClockAtTheFirstKey()
	{
		// Restarts so the eyes open again from full darkness: alpha 1 after one second, 0.55 after
		// three, 0 after 5.3.
		Program.Start();
		Play("1");
		Assert.Equal(1, Alpha(Program.logic.darkness), 0.001);
		Play("2");
		Assert.Equal(0.55, Alpha(Program.logic.darkness), 0.01);
		Assert.Contains("clock 12:00", Play("2.3"));
		Assert.Equal(0, Alpha(Program.logic.darkness));
		// F1 is the first key since the restart; one second later allTime reads noon plus 600
		// seconds.
		Play("1 F1");
		Assert.Equal(12 * 3600 + 600, Logic.allTime, 1.0);
	}

	[Fact]
	public void DuskBlendsIntoNightAndLeavingTheLevelRestoresTheDayColours()
	{
		Color dayWall = Program.wall.color;
		Vector3 noonSun = Program.sun.transform.forward;
		// Light situation 2 begins at 18:00 and 3 at 20:00; LeftAlt keeps the eyes closed
		// throughout.
		Until(() => Logic.currentLightSituation == 2, 20, KeyCode.LeftAlt);
		Assert.Equal(18, Logic.time / 3600, 0.02);
		Until(() => Logic.time > 19 * 3600, 5, KeyCode.LeftAlt);
		// At 19:00, within the blend, the sun has dimmed to 0.5 and turned more than 30 degrees
		// from its noon direction.
		Assert.Equal(0.55, Program.lamp.color.r, 0.02);
		Assert.Equal(0.5, Program.sun.intensity, 0.02);
		Assert.True(Vector3.Angle(noonSun, Program.sun.transform.forward) > 30);
		Until(() => Logic.currentLightSituation == 3, 5, KeyCode.LeftAlt);
		Assert.Equal(20, Logic.time / 3600, 0.02);
		Assert.Equal(Program.logic.nightColorLights[0], Program.lamp.color);
		Assert.Equal(Program.logic.nightColorMaterials[0], Program.wall.color);
		Assert.Equal(Program.logic.nightColorAmbientLight, RenderSettings.ambientLight);
		// F12 with both Shift keys takes the game to the dead level within the following 5.5
		// seconds, and the wall gets its day colour back.
		Play("0.1 F12 LeftShift RightShift", "5.5");
		Assert.Equal("dead", Engine.level);
		Assert.Equal(dayWall, Program.wall.color);
	}

	[Fact]
	public void TheClockShowsSteppedHoursAndMinutesAndTicksWithTheTimeSpeed()
	{
		// At 15:30 the big hand's up axis points along negative x and the text reads 3:30, a
		// twelve-hour reading.
		Until(() => Logic.time >= 15.5f * 3600, 20, KeyCode.LeftAlt);
		Assert.Equal(-1, (Program.clock.big.localRotation * Vector3.up).x, 0.001);
		Assert.Contains("clock 3:30", Play("0"));
		// The tick's pitch is 1.5 right after the eyes-closed run and back to 1 two seconds after
		// release.
		Assert.Equal(1.5, Program.clock.audio.pitch, 0.001);
		Play("2");
		Assert.Equal(1, Program.clock.audio.pitch, 0.001);
	}

	[Fact]
	public void RoomSoundsPlayOneToFiveTimesADayFadingInAndNeverOverEachOther()
	{
		AudioSource room = Find("room sounds").gameObject.audio;
		List<float> days = new List<float>(), times = new List<float>();
		float loudest = 0;
		// Runs until 21:00 of the second day; clearing the sound list before each frame makes
		// Heard report only plays started in that frame.
		while(Logic.allTime < 86400 + 21 * 3600)
		{
			Engine.sounds.Clear();
			Engine.Frame(KeyCode.LeftAlt);
			if(Heard("room sounds"))
			{
				days.Add(Logic.allTime / 86400);
				times.Add(Time.time);
			}
			loudest = Math.Max(loudest, room.volume);
		}
		// Only starts after the first 86400 seconds count; consecutive starts must be at least one
		// clip length apart so plays never overlap.
		Assert.InRange(days.Count(day => day > 1), 1, 5);
		Assert.InRange(loudest, 0.8f, 1.02f);
		for(int i = 1; i < times.Count; i++)
		{
			Assert.True(times[i] - times[i - 1] >= room.clip.length);
		}
	}

	[Fact]
	public void TheRatWalksTurnsJumpsAndLooksUpAtAStep()
	{
		Transform rat = Program.rat.transform;
		float standing = Range(() => Program.head.transform.localPosition.y, 1);
		float towardStep = Pitch();
		// Turning right for half a second faces the rat along +x and lowers the view by more than
		// 3 degrees from its angle facing the step.
		Play("0.5 RightArrow");
		Assert.Equal(1, rat.forward.x, 0.001);
		Assert.True(towardStep > Pitch() + 3);
		float walking = Range(() => Program.head.transform.localPosition.y, 1, KeyCode.UpArrow);
		// Walking bobs the head more than three times as much as standing; a second forward ends
		// near x = 3.5 and a second back near x = 2.
		Assert.True(walking > 3 * standing);
		Assert.Equal(3.5, rat.position.x, 0.1);
		Assert.True(Heard("step(Clone)"));
		Play("1 DownArrow");
		Assert.Equal(2, rat.position.x, 0.1);
		Play("1");
		Assert.DoesNotContain(Engine.objects, go => go.name == "step(Clone)");
		// A 0.3-second jump lifts the rat above 0.4, and it lands within a second at height 0.29
		// with a landing sound.
		Play("0.3 LeftControl");
		Assert.False(Rat.onFloor);
		Assert.True(rat.position.y > 0.4f);
		Assert.Contains("landing(Clone)", Play("1"));
		Assert.True(Rat.onFloor);
		Assert.Equal(0.29, rat.position.y, 0.01);
		SoundPlay slow = Program.rat.walkSoundClip.GetComponent<SoundPlay>();
		// Halving the step sound's pitch doubles its play time; the assert checks the step object
		// is removed only after its audio has stopped.
		slow.pitchMin = slow.pitchMax = 0.5f;
		Play("1 LeftArrow", "0.3 UpArrow");
		GameObject step = Engine.objects.Last(go => go.name == "step(Clone)");
		Until(() => !Engine.objects.Contains(step), 1);
		Assert.False(step.audio.isPlaying);
		// A jump started while walking keeps the ground speed within 10 percent of speedWalk.
		Play("0.1 UpArrow LeftControl", "0.2 UpArrow");
		Assert.False(Rat.onFloor);
		Assert.True(new Vector3(Rat.rb.velocity.x, 0, Rat.rb.velocity.z).magnitude < Program.rat.speedWalk * 1.1f);
	}

	[Fact]
	public void ClosingTheEyesDarkensDoublesTheClockAndFreezesWalking()
	{
		// With LeftAlt held the view is black, time runs at double speed and UpArrow moves the rat
		// less than a thousandth.
		Play("2 LeftAlt");
		Assert.Equal(1, Alpha(Program.logic.darkness), 0.001);
		Assert.Equal(2, Logic.timeSpeed, 0.001);
		Vector3 before = Program.rat.transform.position;
		Play("1 LeftAlt UpArrow");
		Assert.Equal(0, Vector3.Distance(before, Program.rat.transform.position), 0.001);
		Play("2");
		Assert.Equal(0, Alpha(Program.logic.darkness), 0.001);
	}

	[Fact]
	public void TheUsePromptShowsInsideAZoneUntilUsed()
	{
		Assert.Equal(0, Alpha(Program.logic.use));
		// Walking into the zone right of the start shows the use prompt at 0.9; using it with
		// LeftAlt hides it.
		Play("0.5 RightArrow", "1 UpArrow", "1");
		Assert.Equal(0.9, Alpha(Program.logic.use), 0.001);
		Play("0.5 LeftAlt");
		Assert.Equal(0, Alpha(Program.logic.use));
	}

	[Fact]
	public void SleepingTakesTheCameraIntoTheBedAndBackBeforeFreeingTheRat()
	{
		// This route ends in the bed zone; holding LeftAlt moves the camera to the third bed path
		// point and holds the rat with globalFactor 0.
		Play("0.5 RightArrow", "1 UpArrow", "0.5 LeftArrow", "1 UpArrow", "1");
		Assert.Contains("trigger bed", Play("2 LeftAlt"));
		Assert.Equal(0, Vector3.Distance(Camera.position, Find("bed path 3").position), 0.06);
		Assert.Equal(0, Rat.globalFactor);
		Assert.True(Range(() => Camera.position.y, 2.1f, KeyCode.LeftAlt) > 0.02f);
		// After release the camera keeps its target and the rat stays held for a while; by 1.8
		// seconds it is free, the camera back at its dummy.
		Play("0.3");
		Assert.NotNull(Program.ratCamera.target);
		Assert.Equal(0, Rat.globalFactor);
		Play("1.5");
		Assert.Null(Program.ratCamera.target);
		Assert.Equal(1, Rat.globalFactor);
		Assert.Equal(0, Vector3.Distance(Camera.position, Program.rat.transCamDummy.position), 0.001);
	}

	[Fact]
	public void EatingFocusesOnTheBowlDipsTheHeadAndBites()
	{
		Play("0.5 RightArrow", "1 UpArrow", "1");
		// The near target is read before eating so its position can be checked unchanged
		// afterwards.
		Vector3 near = Program.food.targets[0].position;
		Play("0.6 LeftAlt");
		Assert.Equal(Program.food.transform, Camera.GetComponent<DepthOfFieldScatter>().focalTransform);
		Assert.Equal(0, Vector3.Distance(Camera.position, near), 0.05);
		// While eating, the view's angle sweeps more than 20 degrees in three seconds.
		Assert.True(Range(Pitch, 3, KeyCode.LeftAlt) > 20);
		Assert.True(Heard("bowl"));
		Play("2");
		Assert.Null(Program.ratCamera.target);
		Assert.Null(Camera.GetComponent<DepthOfFieldScatter>().focalTransform);
		Assert.Equal(near, Program.food.targets[0].position);
	}

	[Fact]
	public void DrinkingRocksTheViewAndSipsUntilLetGo()
	{
		Play("0.5 LeftArrow", "1 UpArrow", "1");
		// Drinking sways the camera's x by more than 0.02 and plays the bottle sound at least
		// twice in three seconds.
		Assert.True(Range(() => Camera.position.x, 3, KeyCode.LeftAlt) > 0.02f);
		Assert.Equal(Find("bottle spout"), Program.ratCamera.target);
		Assert.True(Engine.sounds.Count(s => s.gameObject.name == "bottle") >= 2);
		Play("0.1");
		// The status text's last part, after the final " | ", no longer names the bottle three
		// seconds after release.
		Assert.DoesNotContain("bottle", Play("3").Split(" | ").Last());
	}

	[Fact]
	public void RunningSpinsTheWheelWithItsSoundAndLetsItCoast()
	{
		Play("1 RightArrow", "1 UpArrow", "1");
		Assert.Contains("trigger wheel", Play("2 LeftAlt"));
		// Full wheel volume and over 3 degrees per frame while running; half a second after
		// release, half volume and still over 1 degree; a second later silent and stopped.
		Assert.Equal(1, Program.wheel.audio.volume, 0.02);
		Assert.True(Spin() > 3);
		Assert.True(Range(() => Camera.position.x, 1, KeyCode.LeftAlt) > 0.01f);
		Play("0.5");
		Assert.Equal(0.5, Program.wheel.audio.volume, 0.03);
		Assert.True(Spin() > 1);
		Play("1");
		Assert.True(Program.wheel.audio.volume < 0.02f);
		Assert.Equal(0, Spin());
	}

	[Fact]
	public void TheToiletDropsAtMostOneDroppingIn20SecondsAndMutesFootsteps()
	{
		Play("0.5 LeftArrow", "1 UpArrow", "0.5 RightArrow", "1 UpArrow", "1");
		// One dropping at once on use; after 19 seconds still one, a second only after 21, then
		// walking off plays no step sound.
		Assert.Contains("trigger toilet", Play("1 LeftAlt"));
		Assert.Equal(1, Droppings());
		Assert.Equal(1, Find("toilet").gameObject.audio.volume, 0.001);
		Play("18 LeftAlt");
		Assert.Equal(1, Droppings());
		Play("2 LeftAlt", "1.5");
		Assert.Equal(2, Droppings());
		Assert.DoesNotContain("step(Clone)", Play("0.3 DownArrow"));
	}

	[Fact]
	public void TheCleaningZoneRemovesDroppingsExceptAtNight()
	{
		// By day, walking from a fresh dropping to the cleaning zone clears it; at night a new
		// dropping survives the same walk, still at night.
		Play("0.5 LeftArrow", "1 UpArrow", "0.5 RightArrow", "1 UpArrow", "0.5 LeftAlt");
		Assert.Equal(1, Droppings());
		Assert.Contains("droppings 0", Play("1.5", "1 RightArrow", "2 UpArrow"));
		Until(() => Logic.currentLightSituation == 3, 30, KeyCode.LeftAlt);
		Play("1.5", "1 RightArrow", "2 UpArrow", "0.5 LeftAlt");
		Assert.Equal(1, Droppings());
		Assert.Contains("droppings 1", Play("1.5", "1 RightArrow", "2 UpArrow"));
		Assert.Equal(3, Logic.currentLightSituation);
	}

	[Fact]
	public void TheHelpFadesInHidesOnAnyKeyAndShowsOnF1()
	{
		Program.Start();
		// After the restart the help stays hidden for 2.9 seconds and is fully shown by six;
		// RightArrow then hides it within 15 seconds, and F1 brings it back to half in a second.
		Play("2.9");
		Assert.Equal(0, Alpha(Program.help.renderer));
		Play("3.1");
		Assert.Equal(1, Alpha(Program.help.renderer));
		Play("0.1 RightArrow", "15");
		Assert.Equal(0, Alpha(Program.help.renderer));
		Play("1 F1");
		Assert.Equal(0.5, Alpha(Program.help.renderer), 0.02);
	}

	[Fact]
	public void TheRatDiesOfAgeLettingGoOfItsZoneAndTheViewDarkens()
	{
		Play("0.5 RightArrow", "1 UpArrow", "1", "1 LeftAlt");
		// allTime at 4.99 days past noon starts no dying; at 8.01 days, 2.5 seconds later the rat
		// has let go of its zone, the view is half dark and the main level still runs.
		Logic.allTime = 12 * 3600 + 86400 * 4.99f;
		Play("0.1 LeftAlt");
		Assert.Equal(0, Rat.dying);
		Logic.allTime = 12 * 3600 + 86400 * 8.01f;
		Play("2.5 F1");
		Assert.Null(Rat.currentTrigger);
		Assert.Null(Program.ratCamera.target);
		Assert.Equal(0.5, Rat.dying, 0.02);
		Assert.Equal(0.5, Alpha(Program.logic.darkness), 0.02);
		Assert.Equal(0, Alpha(Program.help.renderer));
		Assert.Equal("_main", Engine.level);
		Play("2.6");
		Assert.Equal("dead", Engine.level);
	}

	[Fact]
	public void TheEndScreenFadesInAndTheGameStartsAgain()
	{
		// On the end screen the texts are hidden at 0.9 seconds, the first at 0.2 alpha at 2, all
		// three full by 20, and the main level returns between 32.4 and 32.6 seconds with the
		// clock at noon.
		Until(() => Engine.level == "dead", 6, KeyCode.F12, KeyCode.LeftShift, KeyCode.RightShift);
		Play("0.9");
		Assert.Equal(0, Program.end.texts.Max(text => Alpha(text.renderer)));
		Play("1.1");
		Assert.Equal(0.2, Alpha(Program.end.texts[0].renderer), 0.01);
		Assert.Equal(0, Alpha(Program.end.texts[1].renderer));
		Play("18");
		Assert.Equal(3, Program.end.texts.Count(text => Alpha(text.renderer) > 0.999f));
		Play("12.4");
		Assert.Equal("dead", Engine.level);
		Play("0.2");
		Assert.Equal("_main", Engine.level);
		Assert.Equal(12 * 3600, Logic.allTime);
		Assert.Equal(0, Rat.dying);
		Until(() => Engine.level == "dead", 6, KeyCode.F12, KeyCode.LeftShift, KeyCode.RightShift);
		// A key pressed at 3 seconds on the end screen brings the main level back between 5.4 and
		// 5.6 seconds instead.
		Play("3", "0.1 UpArrow", "2.3");
		Assert.Equal("dead", Engine.level);
		Play("0.2");
		Assert.Equal("_main", Engine.level);
	}

	[Fact]
	public void LeavingTheBowlWithoutEatingKeepsItsTargetsInPlace()
	{
		// Backing out of the bowl zone without using it leaves both targets in place, and a later
		// use still puts the camera at the near one.
		Vector3 near = Program.food.targets[0].position, far = Program.food.targets[1].position;
		Play("0.5 RightArrow", "1 UpArrow", "1", "2 DownArrow");
		Assert.Contains("trigger -", Play("0"));
		Assert.Equal(near, Program.food.targets[0].position);
		Assert.Equal(far, Program.food.targets[1].position);
		Play("0.9 UpArrow", "1", "0.6 LeftAlt");
		Assert.Equal(0, Vector3.Distance(Camera.position, near), 0.05);
	}

	[Fact]
	public void DawnBlendsBackToDayAfterTheNightWrapsPastMidnight()
	{
		// Night holds past midnight with the sun at 0.6; by 7:00 situation 0 has begun and
		// situation 1 starts at 8:00.
		Until(() => Logic.allTime > 86400 + 2 * 3600, 45, KeyCode.LeftAlt);
		Assert.Equal(3, Logic.currentLightSituation);
		Assert.Equal(0.6, Program.sun.intensity, 0.02);
		Until(() => Logic.time > 7 * 3600, 20, KeyCode.LeftAlt);
		Assert.Equal(0, Logic.currentLightSituation);
		Assert.Equal(0.55, Program.lamp.color.r, 0.02);
		Until(() => Logic.currentLightSituation == 1, 5, KeyCode.LeftAlt);
		Assert.Equal(8, Logic.time / 3600, 0.02);
	}

	[Fact]
	public void TheWheelSpinsTheOtherWayFromItsBackSide()
	{
		// The extra right turn takes the rat to the wheel's back, where the camera ends level with
		// the back marker and the wheel turns the negative way.
		Play("1 RightArrow", "1 UpArrow", "1 RightArrow");
		Play("2 LeftAlt");
		Assert.Equal(Find("wheel back").position.z, Camera.position.z, 0.2);
		Assert.True(Spin() < -3);
	}

	[Fact]
	public void NoRoomSoundPlaysForTheFirstDaysSlotsBeforeNoon()
	{
		Program.Start();
		// The slots are set after Start, whose sounds are then cleared; 1, 2, 9 and 10 hours all
		// fall before the noon start, so none plays before the first day ends.
		Program.logic.startTimesInHours = new float[] { 1, 2, 9, 10 };
		Engine.sounds.Clear();
		Until(() => Logic.allTime > 86400, 40, KeyCode.LeftAlt);
		Assert.False(Heard("room sounds"));
	}
}
