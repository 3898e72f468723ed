/*
 * Exercises the dialogs of Tutrial2N and the older TutrialN panel on fake scenes. Boot builds the
 * dialog objects Tutrial2N holds, inactive, named by the pattern name_UI_Root, name_Panel and so
 * on. Both error-dialog scenes share one builder that sets the title, text and ok fields. The
 * dialog state passed to StartErrorDialogText picks the scene, whether OK is enabled and what OK
 * does. Tutorial messages are shown once per id, and that is remembered in the save data.
 */
using UnityEngine;
using Xunit;

public class TutorialTest : GameTest
{
	readonly Scenes s = new Scenes();
	UILabel title, text, endLabel;
	UIButton ok;
	Tutrial2N tutorial;

	public TutorialTest()
	{
		// Both scene names build the same root, so the fields point at whichever of the two loaded
		// last.
		s.more["TutrialN"] = s.more["TutrialNMessN"] = () =>
		{
			var root = new GameObject("TutrialN_UI_Root");
			title = Child(root, "TutrialN_TitleLabel").AddComponent<UILabel>();
			text = Child(root, "TutrialN_Label").AddComponent<UILabel>();
			ok = Child(root, "TutrialN_OKButton").AddComponent<UIButton>();
		};
	}

	/// <summary>The start with the dialogs that the first scene keeps under Tutrial2N.</summary>
	void Boot()
	{
		BootToMain(s.Build);
		tutorial = Singleton<Tutrial2N>.Instance;
		GameObject Dialog(string name, bool image)
		{
			var root = Child(tutorial.gameObject, name + "_UI_Root");
			var panel = Child(root, name + "_Panel");
			Child(panel, name + "_Label").AddComponent<UILabel>();
			Child(panel, name + "_OKButton").AddComponent<UIButton>();
			if (image) Child(panel, name + "_2DSprite").AddComponent<UI2DSprite>();
			root.SetActive(false);
			return root;
		}
		tutorial.I_Tutrial2 = Dialog("Tutrial2textN", false);
		tutorial.I_Tutrial3 = Dialog("Tutrial3ImageN", true);
		tutorial.I_enddialog = Child(tutorial.gameObject, "EndDialog");
		endLabel = tutorial.I_EnddialogLabel = Child(tutorial.I_enddialog, "Label").AddComponent<UILabel>();
		// Both end buttons use one handler; the test shows it hides the dialog for the back button
		// and quits for the other.
		Button(tutorial.I_enddialog, "END_BACK_Button", tutorial, "OKEndButtonOn");
		Button(tutorial.I_enddialog, "END_Button", tutorial, "OKEndButtonOn");
		tutorial.I_enddialog.SetActive(false);
	}

	[Fact]
	public void ErrorDialogShowsItsTextsAndOkClosesIt()
	{
		Boot();
		tutorial.StartErrorDialogText((int)DialogN.DIALOG_STATE.MESSEGE_N, "お知らせ", "通信できませんでした");
		Engine.Step(5);
		Assert.Contains("TutrialNMessN (additive)", Engine.LoadedLevels);
		Assert.Equal(("お知らせ", "通信できませんでした"), (title.text, text.text));
		Assert.True(ok.isEnabled);
		ok.OnClick();
		Engine.Step(1);
		Assert.Null(GameObject.Find("TutrialN_UI_Root"));
		Assert.NotNull(Singleton<SaveDataN>.Instance);

		tutorial.StartErrorDialogText((int)DialogN.DIALOG_STATE.ERROR_2, "エラー", "再試行できません");
		Engine.Step(5);
		Assert.Contains("TutrialN (additive)", Engine.LoadedLevels);
		// ERROR_2 loads the plain TutrialN scene and leaves OK disabled.
		Assert.False(ok.isEnabled);
	}

	[Fact]
	public void MaintenanceOpensItsUrlAndReturnsToTheTitle()
	{
		Boot();
		tutorial.StartErrorDialogText((int)DialogN.DIALOG_STATE.UPDATE_INFO, "エラー", "メンテナンス中です");
		Engine.Step(5);
		// Deleting DATE_TIME first proves that the OK press writes it.
		PlayerPrefs.DeleteKey("DATE_TIME");
		ok.OnClick();
		Engine.Step(1);
		Assert.Empty(Engine.Errors);
		Assert.Contains("old_date", PlayerPrefs.GetString("DATE_TIME"));
		Assert.Equal(Singleton<GameDataManagerN>.Instance.Maintenance, Engine.OpenedUrls[Engine.OpenedUrls.Count - 1]);
		// OK also opens the maintenance address and reloads CiN, with SaveDataN and FadeMan gone.
		Assert.Equal("CiN", Application.loadedLevelName);
		Assert.Null(GameObject.Find("SaveDataN"));
		Assert.Null(GameObject.Find("FadeMan"));
	}

	[Fact]
	public void TutorialMessageShowsOnceAndItsOkCallsBack()
	{
		Boot();
		int called = 0;
		tutorial.StartTutrial2DialogCall(0, 0, 1, () => called++);
		Assert.True(tutorial.I_Tutrial2.activeSelf);
		Assert.True(tutorial.ChTutrialFlg(0));
		Engine.Step(30);
		// The panel grows to full scale within 30 steps, compared to two decimals.
		Assert.Equal(1f, GameObject.Find("Tutrial2textN_Panel").transform.localScale.x, 2);

		GameObject.Find("Tutrial2textN_OKButton").GetComponent<UIButton>().OnClick();
		Assert.Equal(1, called);
		Assert.False(tutorial.I_Tutrial2.activeSelf);
		// A second request for id 0 is ignored because its flag is set, while id 1 below still
		// shows.
		tutorial.StartTutrial2DialogCall(0, 0, 1, () => called++);
		Assert.False(tutorial.I_Tutrial2.activeSelf);

		tutorial.StartTutrial2DialogCall(1, 0, 1, () => called++);
		GameObject.Find("Tutrial2textN_OKButton").GetComponent<UIButton>().OnClick();
		Assert.Equal(2, called);
	}

	[Fact]
	public void EndDialogGoesBackOrQuits()
	{
		Boot();
		tutorial.SetEndButtonOn("ゲームを終了しますか？", 0);
		Assert.Equal("ゲームを終了しますか？", endLabel.text);
		GameObject.Find("END_BACK_Button").GetComponent<UIButton>().OnClick();
		Assert.False(tutorial.I_enddialog.activeSelf);
		Assert.False(Engine.Quit);

		tutorial.SetEndButtonOn("ゲームを終了しますか？", 0);
		GameObject.Find("END_Button").GetComponent<UIButton>().OnClick();
		Assert.True(Engine.Quit);
	}

	GameObject panel;
	UILabel oldTitle, oldText;

	/// <summary>The start, then the older tutorial panel that TutrialN finds by name.</summary>
	TutrialN OldPanel()
	{
		Boot();
		panel = Child(new GameObject("TutrialN_UI"), "TutrialN_UI_Panel");
		oldText = Child(panel, "TutrialN_Label").AddComponent<UILabel>();
		oldTitle = Child(panel, "TutrialN_TitleLabel").AddComponent<UILabel>();
		// TutrialN goes on the TutrialN_UI root, which is the parent of the panel it finds by
		// name.
		return panel.transform.parent.gameObject.AddComponent<TutrialN>();
	}

	[Fact]
	public void OlderTutorialPanelShowsItsTutorialOnceAndItsTextSurvivesEncryption()
	{
		var old = OldPanel();
		old.StartTutrialDialog(0);
		Assert.True(panel.activeSelf);
		Assert.Equal("【チュートリアル】", oldTitle.text);
		Assert.StartsWith("さっそくパズルに挑戦！", oldText.text);
		// Showing tutorial 0 records its flag in the saved TUTRIAL_DATA, so the second call after
		// OK leaves the panel hidden.
		Assert.True(Singleton<SaveDataN>.Instance.LoadData<TutrialN.TutrialSaveData>(SaveDataN.DATA_TAG.TUTRIAL_DATA).flg[0]);
		old.OKButtonOn();
		old.StartTutrialDialog(0);
		Assert.False(panel.activeSelf);

		// encrypt and decrypt must round-trip the tutorial text unchanged.
		Assert.Equal(oldText.text, old.decrypt(old.encrypt(oldText.text)));
	}

	[Fact]
	public void OlderTutorialPanelShowsAnErrorAndSendsToTheTitle()
	{
		var old = OldPanel();
		Assert.False(panel.activeSelf);
		old.StartErrorDialogText(1, "エラー", "接続が切れました");
		Assert.True(panel.activeSelf);
		Assert.Equal("接続が切れました", oldText.text);
		old.OKButtonOn();
		// After OK, 40 steps let the title scene load.
		Engine.Step(40);
		Assert.False(panel.activeSelf);
		Assert.Contains("TitleN", Engine.LoadedLevels);
	}
}
