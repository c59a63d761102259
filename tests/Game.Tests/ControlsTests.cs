/*
 * Holds two test classes. OlderControlsTests builds the arena with Arena.Start(true) instead of
 * false and checks that control scheme: key walking, Space handing the walk to the mouse, idling,
 * standing still for a swing, and the three mouse buttons for swing, roll and spear. AimTests
 * gives a bare object an aimscript and steps it, reading the angle under oscillation and under
 * seeking.
 */
using UnityEngine;
using Xunit;

public class OlderControlsTests
{
	readonly GameObject hero;

	public OlderControlsTests()
	{
		Arena.Start(true);
		hero = Arena.Hero;
	}

	float X => hero.transform.position.x;

	[Fact]
	public void KeysWalkAndSpaceHandsTheWalkToTheMouseWhereTheHeroStops()
	{
		Host.Hold(KeyCode.A);
		Play.Steps(20);
		float start = X;
		Assert.True(start < -1);
		Host.Hold(KeyCode.Space);
		// The mouse goes 216 pixels right of the screen centre, counted below as three units, and
		// returns to the centre before the second wait.
		Host.SetMouse(Screen.width / 2 + 3 * 72, Screen.height / 2);
		Play.Steps(2);
		Host.Release(KeyCode.Space);
		Host.Release(KeyCode.A);
		Host.SetMouse(Screen.width / 2, Screen.height / 2);
		Play.Seconds(1);
		// Three units right of where it was when it turned, less the unit that it stops short.
		Assert.InRange(X - start, 1.7f, 2.1f);
		float stop = X;
		Play.Steps(10);
		// Once the hero has stopped, ten more steps leave x unchanged.
		Assert.Equal(stop, X);
	}

	[Fact]
	public void TheKeyboardHeroIdlesWithoutKeysAndStandsForTheSwing()
	{
		Animator anim = Play.Part<Animator>(hero, "Graphics");
		Play.Steps(1);
		// The animator's speed reads 0 standing and 1 after five steps holding D.
		Assert.Equal(0f, anim.GetFloat("speed"));
		Host.Hold(KeyCode.D);
		Play.Steps(5);
		Assert.Equal(1f, anim.GetFloat("speed"));

		// Movement stops 0.2 s after the click and comes back 0.8 s after it.
		Play.Press(KeyCode.Mouse0);
		Play.Seconds(0.5f);
		float stood = X;
		Play.Seconds(0.2f);
		Assert.Equal(stood, X, 2);
		Play.Seconds(0.3f);
		Assert.True(X > stood + 0.5f);
	}

	[Fact]
	public void ClicksSwingRollAndThrowASpear()
	{
		GameObject boss = Arena.Boss;
		// At x 1.5 the boss is within the swing's reach, and one click takes it from 8 to 6 life
		// under these controls.
		boss.transform.position = new Vector3(1.5f, 0, 0);
		Play.Press(KeyCode.Mouse0);
		Play.Seconds(0.5f);
		Assert.Equal(6f, boss.GetComponent<CharacterStats>().life);
		Assert.Contains("SwordSound", Play.Clips(hero));

		ParticleSystem dust = Play.Part<ParticleSystem>(hero, "Graphics/DustTrail");
		Play.Seconds(0.3f);
		// A right click starts the dust and sets the hero's shake to 0.2. The dust stops within
		// 0.3 s, and an immediate second click does not start it again.
		Play.Press(KeyCode.Mouse1);
		Assert.True(dust.enableEmission);
		Assert.Equal(0.2f, hero.GetComponent<CameraShake>().shake);
		Play.Seconds(0.3f);
		Assert.False(dust.enableEmission);
		Play.Press(KeyCode.Mouse1);
		Assert.False(dust.enableEmission);

		// With the mouse 144 pixels right of centre, the thrown spear moves 0.24 a step, 1.2 over
		// five steps.
		Host.SetMouse(Screen.width / 2 + 144, Screen.height / 2);
		Play.Press(KeyCode.Mouse2);
		GameObject spear = GameObject.Find("Spear(Clone)");
		float thrown = spear.transform.position.x;
		Play.Steps(5);
		Assert.Equal(thrown + 5 * 0.24f, spear.transform.position.x, 3);
	}
}

public class AimTests
{
	readonly aimscript aim;

	public AimTests()
	{
		Arena.Start(false);
		aim = Arena.Make("Aim", null, 0, 0).AddComponent<aimscript>();
		// The aim oscillates by 10 a step between the limits 60 and 90.
		aim.oscillate = new aimscript.oscillation { speed = 10, minAngle = 60, maxAngle = 90 };
		aim.targeting = new aimscript.seeking();
	}

	float[] Angles(int steps)
	{
		float[] angles = new float[steps];
		for (int i = 0; i < steps; i++)
		{
			Play.Steps(1);
			angles[i] = aim.angle;
		}
		return angles;
	}

	[Fact]
	public void AimOscillatesBetweenItsLimits()
	{
		aim.angle = 75;
		// From 75 the angle goes to 85, then 95 pinned to 90, then down by 10 to 60, where it
		// holds for one step before climbing again. With distance 2, angle 90 points along +x.
		Assert.Equal(new float[] { 85, 90, 80, 70, 60, 60, 70 }, Angles(7));
		Vector3 direction = aim.angleToVector(90) * aim.distance;
		Assert.Equal(2f, direction.x, 4);
		Assert.Equal(0f, direction.y, 4);
	}

	[Fact]
	public void AimSeeksByAtMostItsSpeedHoldsWhenIdleAndRunsOnWithoutLimits()
	{
		aim.oscillate.active = false;
		// A mark straight below at (0, -5) lies at angle 180. Starting from 90, the angle climbs
		// 30 a step and then holds at 180.
		aim.targeting = new aimscript.seeking { active = true, target = Arena.Make("Mark", null, 0, -5).transform, speed = 30 };
		aim.angle = 90;
		Assert.Equal(new float[] { 120, 150, 180, 180 }, Angles(4));

		// With seeking and oscillation both off, the angle stays at 180.
		aim.targeting.active = false;
		Assert.Equal(new float[] { 180, 180 }, Angles(2));

		// Without limits, speed 100 and direction -1 carry the angle from 180 through 80 and -20
		// to -120, with no wrap.
		aim.oscillate = new aimscript.oscillation { minMaxBool = false, speed = 100, direction = -1 };
		Assert.Equal(new float[] { 80, -20, -120 }, Angles(3));
	}
}
