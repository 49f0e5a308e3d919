/*
 * Drives marker tracking and touches to check visibility, turning and pinch scaling of the model.
 */
using UnityEngine;
using Xunit;
using static Play;

// Tracking, turning and pinch zoom.
public class TrackingTests {
	[Fact]
	public void FoundMarkerShowsItsContentAndLostHidesIt () {
		Scene s = scene("track marker_strasse NOT_FOUND");
		Assert.Contains("Renderer disabled, Collider disabled", s.show("Torronix3DModel"));
		s.find("TorronixRotator").transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
		// Finding the marker re-enables the model and resets the scale set above to 1.
		run(s, "track marker_strasse TRACKED");
		Assert.Contains("Renderer enabled, Collider enabled", s.show("Torronix3DModel"));
		Assert.Equal(new Vector3(1, 1, 1), s.find("TorronixRotator").transform.localScale);
	}
	
	[Fact]
	public void OneFingerTurnsTheModelInArOnly () {
		// Dragging before start turns nothing, because turning works only in the ar state.
		Scene s = scene("touch 100 500", "touch 300 500", "touch");
		Assert.Equal(0, s.find("TorronixRotator").transform.localEulerAngles.y);
		run(s, "GameController clickButton start", "touch 100 500", "touch 300 500");
		// A 200 pixel drag turns the model to 358, and the next frame turns it further to 356.
		Assert.Equal(358, s.find("TorronixRotator").transform.localEulerAngles.y, 3);
		run(s, "wait 0");
		Assert.Equal(356, s.find("TorronixRotator").transform.localEulerAngles.y, 3);
	}
	
	[Fact]
	public void TwoFingersScaleTheModelBetweenItsBounds () {
		// Spreading the fingers from 100 to 300 pixels apart caps the scale at 2. Closing them to
		// 100 stops it at 0.8, and 130 gives exactly 1.
		Scene s = scene("touch 500 500 600 500", "touch 450 500 750 500");
		Assert.Equal(2, s.find("TorronixRotator").transform.localScale.x);
		run(s, "touch 550 500 650 500");
		Assert.Equal(0.8f, s.find("TorronixRotator").transform.localScale.x);
		run(s, "touch 535 500 665 500");
		Assert.Equal(new Vector3(1, 1, 1), s.find("TorronixRotator").transform.localScale);
	}
}
