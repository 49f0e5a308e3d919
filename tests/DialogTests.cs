/*
 * Drives a Scene with the same commands Main reads, then checks what show and the transforms
 * report. The Scene constructor parks dialogs at x -3000, the menu button at x -90 and the menu
 * items at y -90, so 0 or 90 shows that a script moved them. wait 2 plays 60 frames of 1/30 s, and
 * wait 0.3 plays 9, which catches a slide midway.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

// Start screen, AR view, menu, help, marker dialog, error dialog, web page.
public class DialogTests {
	[Fact]
	public void StartScreenOpensWithTheDialogInAndTheMenuHidden () {
		Scene s = scene("wait 2");
		Assert.Contains("state start", s.show("GameController"));
		Assert.Equal(new Vector2(0, 0), position(s, "ui_dialog_start"));
		Assert.Equal(new Vector2(-90, 0), position(s, "ui_btn_menu"));
		Assert.Equal(new Vector2(0, -90), position(s, "ui_btn_back"));
	}
	
	[Fact]
	public void StartShowsTheModelResetAndTheMenuButton () {
		Scene s = scene("wait 2");
		Transform rotator = s.find("TorronixRotator").transform;
		// Scaled and turned away from identity first, so the asserts below show that start resets
		// the model rather than finding it already at rest.
		rotator.localScale = new Vector3(2, 2, 2);
		rotator.rotation = Quaternion.Euler(0, 90, 0);
		run(s, "GameController clickButton start", "wait 2");
		Assert.Contains("state ar", s.show("GameController"));
		Assert.Equal(-3000, position(s, "ui_dialog_start").x);
		Assert.Equal(90, position(s, "ui_btn_menu").x);
		Assert.Contains("inactive", s.show("ui_screen_start"));
		Assert.True(s.find("Torronix3DModel").activeSelf);
		Assert.Equal(new Vector3(1, 1, 1), rotator.localScale);
		Assert.Equal(new Vector3(0, 0, 0), rotator.localEulerAngles);
	}
	
	[Fact]
	public void MenuSlidesInTheActiveItemsOneAfterAnotherAndBackClosesIt () {
		Scene s = scene("GameController clickButton start", "wait 2", "GameController clickButton menu_main", "wait 0.3");
		// After 9 frames xc90 is already above help, which has not yet left -90, so the items move
		// one after another.
		Assert.True(position(s, "ui_btn_xc90").y > position(s, "ui_btn_help").y);
		Assert.Equal(-90, position(s, "ui_btn_help").y);
		run(s, "wait 2");
		foreach (string item in new[] { "xc90", "highlight", "www", "screenshot", "help", "back" }) {
			Assert.Equal(90, position(s, "ui_btn_" + item).y);
		}
		// share is not among the items that slide in and stays at y -90.
		Assert.Equal(-90, position(s, "ui_btn_share").y);
		Assert.Equal(-90, position(s, "ui_btn_menu").x);
		run(s, "GameController clickButton menu_back", "wait 2");
		Assert.Equal(-90, position(s, "ui_btn_xc90").y);
		Assert.Equal(90, position(s, "ui_btn_menu").x);
		Assert.Contains("state ar", s.show("GameController"));
	}
	
	[Fact]
	public void HelpOpensScrolledToTheTopAndBackReturnsToAr () {
		Scene s = scene("GameController clickButton start", "wait 2");
		// Moves the help text off the top first, so the check after opening shows that opening
		// scrolls it back to 0.
		s.find("ui_dialog_help/scrollRect/copy").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 500);
		run(s, "GameController clickButton btn_help", "wait 2");
		Assert.Contains("state help", s.show("GameController"));
		Assert.Equal(new Vector2(0, 0), position(s, "ui_dialog_help"));
		Assert.Equal(new Vector2(0, 0), position(s, "ui_dialog_help/scrollRect/copy"));
		run(s, "GameController clickButton menu_back", "wait 2");
		Assert.Contains("state ar", s.show("GameController"));
		Assert.Equal(-3000, position(s, "ui_dialog_help").x);
	}
	
	[Fact]
	public void MarkerDialogReturnsToWhereItWasOpened () {
		Scene s = scene("GameController clickButton marker", "wait 2");
		Assert.Contains("state marker", s.show("GameController"));
		Assert.Equal(0, position(s, "ui_dialog_marker").x);
		Assert.True(s.find("ui_screen_start").activeSelf);
		run(s, "GameController clickButton menu_back", "wait 2");
		Assert.Contains("state start", s.show("GameController"));
		Assert.Equal(-3000, position(s, "ui_dialog_marker").x);
		
		// Opened from help this time, so back has to lead to help rather than to start or ar.
		run(s, "GameController clickButton start", "wait 2", "GameController clickButton btn_help", "wait 2", "GameController clickButton btn_marker", "wait 2", "GameController clickButton menu_back", "wait 2");
		Assert.Contains("state help", s.show("GameController"));
		Assert.Equal(0, position(s, "ui_dialog_help").x);
		Assert.Equal(-3000, position(s, "ui_dialog_marker").x);
	}
	
	[Fact]
	public void ErrorDialogShowsTheMessageUntilClosed () {
		Scene s = scene("ui_dialog_error setMessage Etwas ging schief");
		Assert.True(s.find("ui_dialog_error").activeSelf);
		// Read through the path, because a bare copy names the help dialog's text, the first copy
		// the scene registered.
		Assert.Contains("text \"Etwas ging schief\"", s.show("ui_dialog_error/copy"));
		run(s, "ui_dialog_error onClose");
		Assert.False(s.find("ui_dialog_error").activeSelf);
		
		// A dialog that gets its message before its first frame keeps showing it.
		GameObject early = new GameObject("early", typeof(RectTransform), typeof(DialogError));
		// Built outside the scene's name map, but GameObject.all holds it, so Engine.Frame runs
		// its Start; the copy child mirrors ui_dialog_error/copy.
		new GameObject("copy", typeof(RectTransform), typeof(Text)).transform.parent = early.transform;
		early.GetComponent<DialogError>().setMessage("Fehler");
		Engine.Frame();
		Assert.True(early.activeSelf);
	}
	
	[Fact]
	public void WwwAndMehrOpenTheWebPage () {
		Scene s = scene("GameController clickButton start");
		string printed = output(() => run(s, "GameController clickButton btn_www", "GameController clickButton btn_mehr"));
		// Split leaves one more piece than there are matches, so two printed URLs give 2.
		Assert.Equal(2, printed.Split("Application.OpenURL http://discover.example/xc90").Length - 1);
	}
}
