using DORNEMEX.UI;
using Xunit;

namespace Tests.UI
{
	/// <summary>The menus' selection memory: per root screen, per nested visit and per tab.</summary>
	public class UIScreenHistoryTests
	{
		class MainMenu { }
		class Series { }
		class Options { }

		[Fact]
		public void RootScreenKeepsItsSelectionNestedScreenStartsFresh()
		{
			UIScreenHistory h = new UIScreenHistory();
			try
			{
				h.SelectionStorageSetCurrentScreen(typeof(MainMenu), null);
				h.SelectionStorageSetSelected("RACE");
				h.SelectionStorageSetCurrentScreen(typeof(Series), null);
				h.SelectionStorageSetSelected("TRUCK");
				h.SelectionStorageLeaveCurrentScreen();
				Assert.Equal("RACE", h.SelectionStorageGetSelected());
				h.SelectionStorageLeaveCurrentScreen();

				h.SelectionStorageSetCurrentScreen(typeof(MainMenu), null);
				Assert.Equal("RACE", h.SelectionStorageGetSelected());
				h.SelectionStorageSetCurrentScreen(typeof(Series), null);
				Assert.Null(h.SelectionStorageGetSelected());
			}
			finally { h.Destroy(); new UIScreenHistory(); } // the game keeps one history, as UIInit makes it
		}

		[Fact]
		public void NewChoiceOnARootScreenForgetsTheScreensVisitedAfterIt()
		{
			UIScreenHistory h = new UIScreenHistory();
			try
			{
				h.SelectionStorageSetCurrentScreen(typeof(MainMenu), null);
				h.SelectionStorageSetSelected("RACE");
				h.SelectionStorageLeaveCurrentScreen();
				h.SelectionStorageSetCurrentScreen(typeof(Options), null);
				h.SelectionStorageSetSelected("AUDIO");
				h.SelectionStorageLeaveCurrentScreen();
				Assert.Equal(2, h.m_selection_storage.Count);

				h.SelectionStorageSetCurrentScreen(typeof(MainMenu), null);
				h.SelectionStorageSetSelected("CAREER");
				h.SelectionStorageLeaveCurrentScreen();
				Assert.Single(h.m_selection_storage);

				h.SelectionStorageSetCurrentScreen(typeof(Options), null);
				Assert.Null(h.SelectionStorageGetSelected());
			}
			finally { h.Destroy(); new UIScreenHistory(); } // the game keeps one history, as UIInit makes it
		}

		[Fact]
		public void EachTabRemembersItsOwnItem()
		{
			UIScreenHistory h = new UIScreenHistory();
			try
			{
				h.SelectionStorageSetCurrentScreen(typeof(Options), null);
				h.SetTabMode(true);
				h.SelectionStorageTabSetSelected("AUDIO");
				h.SelectionStorageSetSelected("MUSIC");
				h.SelectionStorageTabSetSelected("VIDEO");
				h.SelectionStorageSetSelected("VSYNC");

				h.SelectionStorageTabSetSelected("AUDIO");
				Assert.Equal("AUDIO", h.SelectionStorageTabGetSelected());
				Assert.Equal("MUSIC", h.SelectionStorageGetSelected());

				h.SelectionStorageIgnoreInput(true);
				h.SelectionStorageSetSelected("SFX");
				Assert.Equal("MUSIC", h.SelectionStorageGetSelected());
			}
			finally { h.Destroy(); new UIScreenHistory(); } // the game keeps one history, as UIInit makes it
		}
	}
}
