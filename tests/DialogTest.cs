/*
 * Opens the popup, flash popup and help dialogs through DialogN, and checks their buttons, their
 * closing and the cover behind them. Popup data is stored under the POPUPDATA tag before
 * SetDialogWindow, and two frames let the window open. TypeFlg 0 shows buttons 0 and 2; TypeFlg 1
 * shows only button 1 and closes by count.
 */
using UnityEngine;
using Xunit;

public class DialogTest : GameTest
{
	readonly Scenes s = new Scenes();
	Help help;
	GameObject[] pages;
	UIButton[] helpButtons;

	public DialogTest() { s.more["Help"] = HelpScene; }

	// The objects that the help scene holds and that the script looks up.
	void HelpScene()
	{
		var panel = Child(new GameObject("Help_UI_Root"), "Help_Panel");
		help = panel.AddComponent<Help>();
		pages = new[] { Child(panel, "Page1"), Child(panel, "Page2"), Child(panel, "Page3") };
		var prev = Child(panel, "Prev");
		var next = Child(panel, "Next");
		help.HelpPanel = pages;
		help.HelpButtonPanel = new[] { prev, next };
		// Prev holds Help_OkButton and Next holds Help_BackButton, so index 0 goes back a page and
		// index 1 goes forward.
		helpButtons = new[] { Button(prev, "Help_OkButton", help, "OnButton"), Button(next, "Help_BackButton", help, "OnButton"),
			Button(panel, "Help_CloseButton", help, "OnButton") };
	}

	/// <summary>
	/// Data first: the window reads it when it opens.
	/// </summary>
	static void Open(PopUP.PopUPData data)
	{
		Singleton<GameDataManagerN>.Instance.SetData<PopUP.PopUPData>(data, GameDataManagerN.GAME_DATA_TAG.POPUPDATA);
		Singleton<DialogN>.Instance.SetDialogWindow("PopUP", "PopUP_UI_Root", "PopUP_Panel");
		Engine.Step(2);
	}

	[Fact]
	public void ConfirmDialogRunsTheCallersCallbackAndCloses()
	{
		BootToMain(s.Build);
		int ok = 0, ng = 0;
		Open(new PopUP.PopUPData { TypeFlg = 0, title = "確認", text = "買いますか？", Ok = () => ok++, Ng = () => ng++ });

		Assert.Equal("買いますか？", s.popupText.text);
		Assert.NotNull(GameObject.Find("DialogBackgroundN_UI Root"));
		Assert.False(s.popupButtons[1].gameObject.activeSelf);
		Assert.True(s.popupButtons[2].gameObject.activeSelf);

		// Button 0 runs Ok only, and closing also removes the background and leaves the time scale
		// at 1.
		s.popupButtons[0].OnClick();
		Engine.Step(1);

		Assert.Equal((1, 0), (ok, ng));
		Assert.Null(GameObject.Find("PopUP_UI_Root"));
		Assert.Null(GameObject.Find("DialogBackgroundN_UI Root"));
		Assert.Equal(1f, Time.timeScale);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void MessagePopupHidesButtonsDropsTheCoverAndClosesAfterItsCount()
	{
		BootToMain(s.Build);
		// With DeleteCount 3 the popup is still open one frame after Open and gone two frames
		// later; notBackCover leaves out the background.
		Open(new PopUP.PopUPData { TypeFlg = 1, text = "完了", DeleteCount = 3, notBackCover = true });

		Assert.False(s.popupButtons[0].gameObject.activeSelf);
		Assert.True(s.popupButtons[1].gameObject.activeSelf);
		Assert.False(s.popupButtons[2].gameObject.activeSelf);
		Assert.Null(GameObject.Find("DialogBackgroundN_UI Root"));
		Engine.Step(1);
		Assert.NotNull(GameObject.Find("PopUP_UI_Root"));
		Engine.Step(2);
		Assert.Null(GameObject.Find("PopUP_UI_Root"));
	}

	[Fact]
	public void HelpPagesStopAtTheEndsAndClosingEndsTheTutorial()
	{
		BootToMain(s.Build);
		Assert.True(Singleton<GameDataManagerN>.Instance.TUTORIAL_FLG);
		Singleton<DialogN>.Instance.SetDialogWindow("Help", "Help_UI_Root", "Help_Panel");
		Engine.Step(2);
		Assert.True(pages[0].activeSelf);
		Assert.False(help.HelpButtonPanel[0].activeSelf);

		// Two forward taps reach the third page and hide Next; a third tap stays there, and one
		// back tap returns to page two.
		helpButtons[1].OnClick();
		helpButtons[1].OnClick();
		Assert.True(pages[2].activeSelf);
		Assert.False(pages[1].activeSelf);
		Assert.False(help.HelpButtonPanel[1].activeSelf);
		helpButtons[1].OnClick();
		Assert.True(pages[2].activeSelf);
		helpButtons[0].OnClick();
		Assert.True(pages[1].activeSelf);

		// Closing help turns the tutorial flag off.
		helpButtons[2].OnClick();
		Engine.Step(1);
		Assert.False(Singleton<GameDataManagerN>.Instance.TUTORIAL_FLG);
		Assert.Null(GameObject.Find("Help_UI_Root"));
	}

	[Fact]
	public void FlashPopupShowsTheGameOverNoticeAndClosesOnOk()
	{
		BootToMain(s.Build);
		// TypeFlg 2 with only a title; the flash popup opens with no background cover.
		Singleton<GameDataManagerN>.Instance.SetData<PopUP.PopUPData>(new PopUP.PopUPData { title = "レベルが1に下がりました", TypeFlg = 2 },
			GameDataManagerN.GAME_DATA_TAG.POPUPDATA);
		Singleton<DialogN>.Instance.SetDialogWindow("FlashPopUp", "FlashPopUp_UI_Root", "FlashPopUp_Panel");
		Engine.Step(2);

		Assert.Equal("レベルが1に下がりました", GameObject.Find("Title").GetComponent<UILabel>().text);
		Assert.Null(GameObject.Find("DialogBackgroundN_UI Root"));
		s.flashOk.OnClick();
		Engine.Step(1);
		Assert.Null(GameObject.Find("FlashPopUp_UI_Root"));
		Assert.Empty(Engine.Errors);
	}
}
