/*
 * Drives the feature screens through command lines and checks what they leave in the scene. The
 * commands cover the menu, carousel, info panels, video button and phone layout. Most tests start
 * from the xc90 helper, which presses start, waits, opens the xc90 screen and waits for its fade.
 * Positions are read back as anchored positions, so carousel checks compare the strip against the
 * offsets of its panels.
 */
using UnityEngine;
using Xunit;
using static Play;

// The feature screens, their carousel and info panels, the phone layout and
// the full-width image.
public class FeatureTests {
	/// <summary>
	/// Child path appended to a panel name to reach that panel's info panel.
	/// </summary>
	private const string infopanel = "/panelContainer/infopanel";
	
	/// <summary>
	/// Pass true to build the scene with the phone layout.
	/// </summary>
	private static Scene xc90 (bool phone) {
		return scene(phone, "GameController clickButton start", "wait 2", "GameController clickButton btn_xc90", "wait 1");
	}
	
	[Fact]
	public void TorronixScreenFadesInAndBackClosesTheOpenPanel () {
		Scene s = xc90(false);
		Assert.Contains("state xc90", s.show("GameController"));
		Assert.False(s.find("Torronix3DModel").activeSelf);
		Assert.Contains("ui_screen_xc90: active, position (0, 0)", s.show("ui_screen_xc90"));
		Assert.Contains("alpha 1", s.show("ui_screen_xc90"));
		// The back button runs with an info panel still open, so this checks that it closes the
		// panel and leaves the screen.
		run(s, "xc90_1 clickButton btn_plus", "GameController clickButton menu_back", "wait 1");
		Assert.Contains("animator infopanel_close", s.show("xc90_1" + infopanel));
		Assert.False(s.find("ui_screen_xc90").activeSelf);
		Assert.True(s.find("Torronix3DModel").activeSelf);
		Assert.Contains("state ar", s.show("GameController"));
	}
	
	[Fact]
	public void HighlightsScreenFadesInAndBackReturnsToAr () {
		Scene s = scene("GameController clickButton start", "wait 2", "GameController clickButton btn_highlights", "wait 1");
		Assert.Contains("state highlights", s.show("GameController"));
		Assert.False(s.find("Torronix3DModel").activeSelf);
		Assert.Contains("alpha 1", s.show("ui_screen_highlights"));
		run(s, "highlights_1 clickButton btn_plus", "GameController clickButton menu_back", "wait 1");
		Assert.Contains("animator infopanel_close", s.show("highlights_1" + infopanel));
		Assert.False(s.find("ui_screen_highlights").activeSelf);
		Assert.Contains("state ar", s.show("GameController"));
	}
	
	[Fact]
	public void CarouselMovesOnePanelForButtonsAndLongDragsOnly () {
		Scene s = xc90(false);
		// Both clicks arrive before the wait, so the second falls inside the first tween and is
		// dropped. The strip then moves one panel width of 1536, and xc90_2 at 1536 lands on
		// screen at 0.
		run(s, "ui_screen_xc90 clickButton btn_right", "ui_screen_xc90 clickButton btn_right", "wait 1");
		Assert.Equal(-1536, position(s, "xc90_features").x);
		Assert.Equal(1536, position(s, "xc90_2").x);
		// Dragging from 1000 to 600 shifts the strip by -400, from -1536 to -1936. Releasing snaps
		// it back because the drag was short.
		run(s, "mouse 1000 500", "ui_screen_xc90 onStartDrag", "mouse 600 500", "ui_screen_xc90 onDrag");
		Assert.Equal(-1936, position(s, "xc90_features").x);
		run(s, "ui_screen_xc90 onStopDrag", "wait 1");
		Assert.Equal(-1536, position(s, "xc90_features").x);
		// The press starts at 600, so the drag reaches 1600 and covers 1000 pixels. That is far
		// enough to step one panel back to 0.
		run(s, "ui_screen_xc90 onStartDrag", "mouse 1600 500", "ui_screen_xc90 onStopDrag", "wait 1");
		Assert.Equal(0, position(s, "xc90_features").x);
		Assert.Equal(0, position(s, "xc90_1").x);
		// A press during a tween starts no drag, so its release after the tween moves nothing.
		run(s, "ui_screen_xc90 clickButton btn_right", "mouse 0 500", "ui_screen_xc90 onStartDrag", "wait 1", "ui_screen_xc90 onStopDrag", "wait 1");
		Assert.Equal(-1536, position(s, "xc90_features").x);
	}
	
	[Fact]
	public void CarouselWrapsRoundPastEitherEnd () {
		Scene s = xc90(false);
		// Stepping left from the first panel moves xc90_3 to -1536 ahead of the strip, and the
		// strip to 1536, so xc90_3 appears at screen 0.
		run(s, "ui_screen_xc90 clickButton btn_left", "wait 1");
		Assert.Equal(1536, position(s, "xc90_features").x);
		Assert.Equal(-1536, position(s, "xc90_3").x);
		for (int i = 0; i < 4; i++) {
			run(s, "ui_screen_xc90 clickButton btn_right", "wait 1");
		}
		// From 1536, four steps of -1536 give -4608. Each wrap moves the panel that left the view
		// to the far end, so xc90_1 at 4608 is on screen again at 0.
		Assert.Equal(-4608, position(s, "xc90_features").x);
		Assert.Equal(4608, position(s, "xc90_1").x);
		Assert.Equal(6144, position(s, "xc90_2").x);
		Assert.Equal(3072, position(s, "xc90_3").x);
	}
	
	[Fact]
	public void InfoPanelOpensScrolledToTheTopWithScrollbarAndVideoWhereSet () {
		Scene s = xc90(false);
		// The copy is scrolled away first, so the assertion after opening shows that opening
		// resets it to 0.
		s.find("xc90_3" + infopanel + "/scrollRect/copy").GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 300);
		run(s, "xc90_3 clickButton btn_plus");
		Assert.Contains("animator infopanel_open", s.show("xc90_3" + infopanel));
		Assert.Equal(new Vector2(0, 0), position(s, "xc90_3" + infopanel + "/scrollRect/copy"));
		Assert.True(s.find("xc90_3" + infopanel + "/scrollbar").activeSelf);
		Assert.True(s.find("xc90_3" + infopanel + "/btn_minus").activeSelf);
		run(s, "xc90_3 clickButton btn_minus");
		Assert.Contains("animator infopanel_close", s.show("xc90_3" + infopanel));
		Assert.True(s.find("xc90_3" + infopanel + "/btn_plus").activeSelf);
		run(s, "xc90_1 clickButton btn_plus");
		// Only some panels get a scrollbar and a video button, and only xc90_2 has a video.
		Assert.False(s.find("xc90_1" + infopanel + "/scrollbar").activeSelf);
		Assert.False(s.find("xc90_1/btn_video").activeSelf);
		Assert.True(s.find("xc90_2/btn_video").activeSelf);
		Assert.Contains("Handheld.PlayFullScreenMovie xc90.mp4", output(() => run(s, "xc90_2 clickButton btn_video")));
	}
	
	[Fact]
	public void PhoneScalesMenuDialogsAndPanelsAndShowsNoScrollbar () {
		Scene s = xc90(true);
		// On a phone, these roots and the panel container are scaled by 1.9. The info panel opens
		// with its phone animation and has no scrollbar.
		foreach (string name in new[] { "ui_menu", "ui_menu_toggle", "ui_dialogs", "xc90_3/panelContainer" }) {
			Assert.Equal(new Vector3(1.9f, 1.9f, 1.9f), s.find(name).transform.localScale);
		}
		run(s, "xc90_3 clickButton btn_plus");
		Assert.Contains("animator infopanel_open_phone", s.show("xc90_3" + infopanel));
		Assert.False(s.find("xc90_3" + infopanel + "/scrollbar").activeSelf);
	}
	
	[Fact]
	public void ResizeImageFillsTheScreenWidthKeepingItsAspect () {
		Scene s = scene(true);
		Vector2 size = s.find("ui_screen_start/image").GetComponent<RectTransform>().sizeDelta;
		// The image width times the canvas scale must match the screen width to two decimals. Its
		// width-to-height ratio must stay 2.
		Assert.Equal(Screen.width, size.x * s.find("UICanvas").transform.localScale.x, 2);
		Assert.Equal(2, size.x / size.y, 3);
	}
}
