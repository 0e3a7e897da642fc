/*
 * Tests the selection memory of UIScreenHistory, with each test working on a fresh history through
 * OnNewHistory. They check that a root screen keeps its choice while a nested screen starts empty,
 * and that a new choice on an earlier screen drops the entries stored after it. They also check
 * that tab mode keeps a separate item for each tab and stores nothing while input is ignored. The
 * tests read m_selection_storage directly to count the stored entries.
 */
using DORNEMEX.UI;
using Xunit;

namespace Tests.UI
{
	/// <summary>The menus' selection memory: per root screen, per nested visit and per tab.</summary>
	public class UIScreenHistoryTests
	{
		/// <summary>
		/// Empty classes whose types serve only as screen keys.
		/// </summary>
		class MainMenu { }
		class Series { }
		class Options { }

		/// <summary>The test on a new history; after it, the game's one history made again, as UIInit makes it.</summary>
		static void OnNewHistory(System.Action<UIScreenHistory> test)
		{
			UIScreenHistory h = new UIScreenHistory();
			// The finally block rebuilds the game's history even when an assertion throws, so
			// later tests still find one.
			try { test(h); }
			finally { h.Destroy(); new UIScreenHistory(); }
		}

		/// <summary>A visit of a screen, its item chosen, left.</summary>
		static void Visit(UIScreenHistory h, System.Type screen, string selected)
		{
			h.SelectionStorageSetCurrentScreen(screen, null);
			h.SelectionStorageSetSelected(selected);
			h.SelectionStorageLeaveCurrentScreen();
		}

		[Fact]
		public void RootScreenKeepsItsSelectionNestedScreenStartsFresh()
		{
			OnNewHistory(h =>
			{
				h.SelectionStorageSetCurrentScreen(typeof(MainMenu), null);
				h.SelectionStorageSetSelected("RACE");
				// Series is entered and left while MainMenu is current, so leaving returns to
				// MainMenu, and MainMenu still reports "RACE".
				Visit(h, typeof(Series), "TRUCK");
				Assert.Equal("RACE", h.SelectionStorageGetSelected());
				h.SelectionStorageLeaveCurrentScreen();

				h.SelectionStorageSetCurrentScreen(typeof(MainMenu), null);
				Assert.Equal("RACE", h.SelectionStorageGetSelected());
				h.SelectionStorageSetCurrentScreen(typeof(Series), null);
				// Series is nested inside MainMenu here, so its earlier "TRUCK" is not offered
				// again.
				Assert.Null(h.SelectionStorageGetSelected());
			});
		}

		[Fact]
		public void NewChoiceOnARootScreenForgetsTheScreensVisitedAfterIt()
		{
			OnNewHistory(h =>
			{
				Visit(h, typeof(MainMenu), "RACE");
				Visit(h, typeof(Options), "AUDIO");
				// One stored entry for each root visit, MainMenu and then Options.
				Assert.Equal(2, h.m_selection_storage.Count);

				Visit(h, typeof(MainMenu), "CAREER");
				// Choosing "CAREER" on MainMenu drops the Options entry stored after it, which
				// leaves one entry and makes Options start with null.
				Assert.Single(h.m_selection_storage);

				h.SelectionStorageSetCurrentScreen(typeof(Options), null);
				Assert.Null(h.SelectionStorageGetSelected());
			});
		}

		[Fact]
		public void EachTabRemembersItsOwnItem()
		{
			OnNewHistory(h =>
			{
				h.SelectionStorageSetCurrentScreen(typeof(Options), null);
				h.SetTabMode(true);
				h.SelectionStorageTabSetSelected("AUDIO");
				h.SelectionStorageSetSelected("MUSIC");
				h.SelectionStorageTabSetSelected("VIDEO");
				h.SelectionStorageSetSelected("VSYNC");

				h.SelectionStorageTabSetSelected("AUDIO");
				Assert.Equal("AUDIO", h.SelectionStorageTabGetSelected());
				// Going back to the AUDIO tab restores "MUSIC", the item chosen while that tab was
				// active.
				Assert.Equal("MUSIC", h.SelectionStorageGetSelected());

				h.SelectionStorageIgnoreInput(true);
				h.SelectionStorageSetSelected("SFX");
				// While input is ignored, the new selection is not stored, so "MUSIC" stays.
				Assert.Equal("MUSIC", h.SelectionStorageGetSelected());
			});
		}
	}
}
