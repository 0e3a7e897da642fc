using DORNEMEX.GameState;
using DORNEMEX.Utility.MemCard;
using UnityEngine;
using Xunit;

/// <summary>Championship and challenges from their main menu tiles, with the keyboard.</summary>
[Collection("Game")]
public class ChampionshipFlowTests
{
	static void Step(KeyCode key, string next, int max_frames = 3000)
	{
		BootedGame.Press(key);
		Assert.True(BootedGame.RunUntilTop(next, max_frames), "expected " + next + ", on " + BootedGame.TopScreen);
	}

	/// <summary>From the main menu, the top-left tile (Challenges), then that many tiles to the right, and Enter.</summary>
	static void OpenTile(int rights, string next)
	{
		Assert.True(BootedGame.ToMainMenu());
		foreach (KeyCode k in new[] { KeyCode.UpArrow, KeyCode.UpArrow, KeyCode.LeftArrow, KeyCode.LeftArrow, KeyCode.LeftArrow }) BootedGame.Press(k);
		for (int i = 0; i < rights; i++) BootedGame.Press(KeyCode.RightArrow);
		Step(KeyCode.Return, next);
	}

	static bool SlotSaved()
	{
		GSProxy.SetCurrentGameMode(GSProxy.GameMode.CHAMPIONSHIP);
		bool saved = GSProxy.gameState.GetChampionship().SaveContainsDataForChampionship(0);
		GSProxy.SetCurrentGameMode(GSProxy.GameMode.MAIN_MENU);
		return saved;
	}

	[Fact]
	public void A_season_is_begun_in_an_empty_slot_saved_continued_and_deleted()
	{
		using (BootedGame.PaidLicence())
		{
			OpenTile(3, "Championship_MachChampionshipSelectionHandler");
			// The empty slot: its series, its season, the driver, then the season's home.
			Step(KeyCode.Return, "Championship_SeriesSelectionPopupHandler");
			Step(KeyCode.Return, "Championship_TypePopupHandler");
			Step(KeyCode.Return, "Common_MachDriverSelectionHandler");
			Step(KeyCode.Return, "Championship_MachSeasonHomeHandler");
			Step(KeyCode.Y, "Common_SeasonStandingsHandler");
			Step(KeyCode.Escape, "Championship_MachSeasonHomeHandler");
			Step(KeyCode.Escape, "Championship_MachChampionshipSelectionHandler");
			Assert.True(BootedGame.ToMainMenu());

			// Read back from the user folder, as a restart would: the slot holds the season and continues.
			Assert.True(BootedGame.Run(MemCardSystem.Load(), 6000));
			Assert.True(SlotSaved());
			OpenTile(3, "Championship_MachChampionshipSelectionHandler");
			Step(KeyCode.Return, "Championship_MachSeasonHomeHandler");
			Step(KeyCode.Escape, "Championship_MachChampionshipSelectionHandler");

			// Y deletes the saved season, after its prompt.
			Step(KeyCode.Y, "MachPopupHandler");
			Step(KeyCode.Return, "Championship_MachChampionshipSelectionHandler");
			Assert.True(BootedGame.ToMainMenu());
			Assert.False(SlotSaved());
			Assert.Empty(BootedGame.Errors);
		}
	}

	[Fact]
	public void The_shipped_challenge_pack_opens_past_the_store_cards_the_list_does_not_select()
	{
		using (BootedGame.PaidLicence())
		{
			OpenTile(0, "Challenge_MachSourceSelectionHandler");
			// The cards past the one pack are store cards, which the list does not select: Right stays on the pack.
			BootedGame.Press(KeyCode.RightArrow);
			Step(KeyCode.Return, "Challenge_MachSelectionHandler");
			Assert.Equal(2, GSProxy.gameState.GetScenarioManager().GetCurrentPack().GetNumberOfScenarios());
			Step(KeyCode.Escape, "Challenge_MachSourceSelectionHandler");
			Assert.True(BootedGame.ToMainMenu());
			Assert.Empty(BootedGame.Errors);
		}
	}
}
