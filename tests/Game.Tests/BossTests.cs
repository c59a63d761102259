/*
 * Drives the boss in a fresh arena through its health bar, hurt flash, death and win screen, and
 * its silence while horning. It also covers the fight that begins once the hero passes the gate,
 * the archer summons at each horn stage, and how a wall moves the end of its charge. Tests step
 * with Play until a clip, a life value or ai.target shows the expected state, and StepUntil bounds
 * each wait.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BossTests
{
	GameObject boss;
	readonly CharacterStats stats;
	EnemyAI ai;

	public BossTests()
	{
		Arena.Start(false);
		boss = Arena.Boss;
		stats = boss.GetComponent<CharacterStats>();
		ai = boss.GetComponent<EnemyAI>();
	}

	Vector3 Centre => Arena.Manager.arenaCenter.position;

	/// <summary>Puts the hero past the gate and StartBoss, with the archers out of the way.</summary>
	void StartFight()
	{
		foreach (archerMove archer in Arena.Manager.charactersToUnpause)
			archer.gameObject.SetActive(false);
		Arena.Hero.transform.position = new Vector3(15, 0, 0);
		Play.Steps(1);
	}

	[Fact]
	public void HurtFillsTheBarFlashesAndAtZeroTheBossDiesAndTheGameIsWon()
	{
		GameManager manager = Arena.Manager;
		SpriteRenderer sprite = Play.Part<SpriteRenderer>(boss, "Graphics");
		// The bar shows life out of 8: 8 - 2 = 6 gives 0.75, and 6 more gives 0.
		stats.RecieveDamage(2, 0, Vector3.zero);
		Assert.Equal(0.75f, stats.bossHealth.fillAmount);
		Assert.Equal(new[] { "BossHurt" }, Play.Clips(boss));
		Assert.False(sprite.enabled);
		Play.Seconds(0.6f);
		Assert.True(sprite.enabled);

		stats.RecieveDamage(6, 0, Vector3.zero);
		Assert.Equal(0f, stats.bossHealth.fillAmount);
		Assert.True(Play.Part<Animator>(boss, "Graphics").GetBool("dead"));
		Assert.Equal("BossDie", Play.Clips(boss).Last());
		// A hit after death adds no second BossDie.
		stats.RecieveDamage(2, 0, Vector3.zero);
		Assert.Single(Play.Clips(boss), "BossDie");
		// After the death the game runs at half speed. The win background comes on between 1.96
		// and 2.02 s, and the restart panel 1.2 s after that.
		Assert.Equal(0.5f, Time.timeScale);
		Play.Seconds(1.96f);
		Assert.False(manager.winGameBackground.gameObject.activeSelf);
		Play.Seconds(0.06f);
		Assert.True(manager.winGameBackground.gameObject.activeSelf);
		Assert.False(manager._restartPanel.activeSelf);
		Play.Seconds(1.2f);
		Assert.True(manager._restartPanel.activeSelf);
	}

	[Fact]
	public void HitsWhileHorningAreSilent()
	{
		// With isHorning set by hand, a hit plays no clip.
		ai.isHorning = true;
		stats.RecieveDamage(1, 0, Vector3.zero);
		Assert.Empty(Play.Clips(boss));
	}

	[Fact]
	public void FightClosesTheGateChargesTheHeroAndSwings()
	{
		foreach (archerMove archer in Arena.Manager.charactersToUnpause)
			archer.gameObject.SetActive(false);
		GameObject hero = Arena.Hero;
		CharacterStats heroStats = hero.GetComponent<CharacterStats>();
		Transform feet = hero.transform.Find("Base");
		Host.Hold(KeyCode.D);
		// The gate is still open with the feet at 11.8. It is shut one step after they pass 12.1,
		// which also marks the checkpoint as passed.
		Play.StepUntil(() => feet.position.x > 11.8f, 200);
		Assert.False(Arena.Manager.closeGate.activeSelf);
		Play.StepUntil(() => feet.position.x > 12.1f, 10);
		Play.Steps(1);
		Assert.True(Arena.Manager.closeGate.activeSelf);
		Assert.True(Arena.Manager._checkPoint.passedCheckpoint);
		Play.StepUntil(() => feet.position.x > 14.1f, 50);
		Host.Release(KeyCode.D);

		// The boss first goes to the centre and aims for 3 s, then runs at the hero.
		Assert.True(Play.StepUntil(() => boss.transform.position.x - Centre.x < 1.3f, 100));
		Play.Seconds(2.5f);
		Assert.Equal(8f, heroStats.life);
		// The charge takes 7 of the hero's 8 life, and the swing later takes 7 more, leaving -6.
		Assert.True(Play.StepUntil(() => heroStats.life < 8, 200));
		Assert.Equal(1f, heroStats.life);

		// Then it walks up and swings, and the swing lands 0.52 s in.
		Assert.True(Play.StepUntil(() => Play.Clips(boss).Contains("SwordSound"), 600));
		Assert.True(Play.StepUntil(() => heroStats.life < 1, 30));
		Assert.Equal(-6f, heroStats.life);
	}

	[Fact]
	public void EachHornStageSummonsItsCountOfArchersAtArcherSummon()
	{
		// A hero life of 1000 survives the long waits, and boss life 6 is expected to start the
		// first horn stage.
		Arena.Hero.GetComponent<CharacterStats>().life = 1000;
		stats.life = 6;
		StartFight();
		Assert.True(Play.StepUntil(() => Play.Clips(boss).Contains("BossHorn"), 300));
		// No archer appears for 2.5 s after the horn. Then one must appear within 10 steps,
		// standing within 0.1 of the ArcherSummon point.
		Play.Seconds(2.5f);
		Assert.Empty(Summoned());
		Assert.True(Play.StepUntil(() => Summoned().Length == 1, 10));
		Assert.True(Vector2.Distance(Summoned()[0].transform.position, Arena.Manager._archerSummon.transform.position) < 0.1f);

		// Dropping the boss to 4 life brings the second horn, for 3 summoned archers in all.
		stats.life = 4;
		Assert.True(Play.StepUntil(() => Summoned().Length == 3, 1500));
		Assert.Equal(2, Play.Clips(boss).Count(c => c == "BossHorn"));
	}

	/// <summary>
	/// Collects the active children of Arena.Characters that carry archerMove. The activeSelf test
	/// leaves out any archer that StartFight switched off.
	/// </summary>
	archerMove[] Summoned() => Arena.Characters.Cast<Transform>()
		.Select(t => t.GetComponent<archerMove>()).Where(a => a && a.gameObject.activeSelf).ToArray();

	[Fact]
	public void AWallInTheChargesWayMovesItsEndSixUnitsPast()
	{
		StartFight();
		Assert.True(Play.StepUntil(() => ai.target.x < Centre.x - 1, 400));
		// The closed gate's wall stands at x 9.75..10.25 on the line through the hero.
		Assert.InRange(ai.target.x, 4.0f, 4.4f);

		// A second arena is started inside the test, so boss and ai are fetched again. With the
		// gate switched off nothing blocks the charge, which ends at the hero's x of 15.
		Arena.Start(false);
		boss = Arena.Boss;
		ai = boss.GetComponent<EnemyAI>();
		StartFight();
		Arena.Manager.closeGate.SetActive(false);
		Assert.True(Play.StepUntil(() => ai.target.x < Centre.x - 1, 400));
		Assert.Equal(15f, ai.target.x, 1);
	}
}
