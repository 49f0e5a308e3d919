/*
 * Follows the screenshot from capture through preview to the share screen, plus the load error and
 * the share buttons.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

// The screenshot and its sharing.
public class ScreenshotTests {
	[Fact]
	public void ScreenshotIsSavedAndPreviewedThenASecondTapHidesIt () {
		string file = Path.Combine(Path.GetTempPath(), "TorronixXC90AR", "TorronixXC90.png");
		// The file is deleted first, so its presence afterwards proves this capture wrote it.
		File.Delete(file);
		Scene s = scene("GameController clickButton start", "wait 2");
		// The canvas is hidden during capture and comes back one frame later.
		s.find("GameController").SendMessage("clickButton", "btn_screenshot");
		Assert.False(s.find("UICanvas").activeSelf);
		run(s, "wait 0");
		Assert.True(s.find("UICanvas").activeSelf);
		Assert.True(File.Exists(file));
		Assert.True(s.find("ui_dialog_screenshot").activeSelf);
		Assert.Contains("ui_screen_flash: active", s.show("ui_screen_flash"));
		// After a second, the preview dialog and flash are gone and the share screen shows a 1536
		// by 2048 sprite.
		run(s, "wait 1");
		Assert.False(s.find("ui_dialog_screenshot").activeSelf);
		Assert.False(s.find("ui_screen_flash").activeSelf);
		Assert.Contains("alpha 1", s.show("ui_screen_screenshot"));
		Assert.Equal(new Rect(0, 0, 1536, 2048), s.find("ui_screen_screenshot").GetComponent<Image>().sprite.rect);
		Assert.Contains("state share", s.show("GameController"));
		// Tapping the screenshot button again leaves the share screen and returns to the
		// screenshot state.
		run(s, "GameController clickButton btn_screenshot");
		Assert.Contains("state screenshot", s.show("GameController"));
		Assert.False(s.find("ui_screen_screenshot").activeSelf);
	}
	
	[Fact]
	public void ScreenshotThatWontLoadShowsTheError () {
		// Pointing the saved callback at a missing file shows the load error and leaves the state
		// at ar.
		Scene s = scene("GameController clickButton start", "GameController ScreenshotSaved /nonexistent/screenshot.png", "wait 1");
		Assert.Contains("text \"Fehler beim Laden des Screenshots\"", s.show("ui_dialog_error/copy"));
		Assert.Contains("state ar", s.show("GameController"));
	}
	
	[Fact]
	public void ShareButtonsShareTheScreenshotWithTheirText () {
		Scene s = scene(true, "GameController clickButton start", "wait 2", "GameController clickButton btn_screenshot", "wait 1");
		string shared = output(() => run(s, "GameController clickButton btn_share", "GameController clickButton btn_facebook", "GameController clickButton btn_options"));
		string text = "Torronix XC90! Hol dir auch deinen virtuellen Torronix XC90: http://share.example/xc90ar | 1080x1920";
		// Splitting on the text leaves one more piece than it has matches, so this asserts exactly
		// two shares of the first wording. The phone screen size ends the text.
		Assert.Equal(2, shared.Split("StartShareIntent Screenshot teilen | ein neuer " + text).Length - 1);
		Assert.Contains("StartShareIntent Screenshot teilen | Mein neuer " + text, shared);
	}
}
