/*
 * Checks the marker dialog's email submission against a local campaign server, an unreachable
 * address and an invalid address. The marker helper opens the dialog, types the address and passes
 * submitUrl so the scene posts there. Console output is captured to see whether the server
 * received the mail.
 */
using UnityEngine;
using Xunit;
using static Play;

// The marker mail to the campaign server.
public class MailTests {
	private static Scene marker (string submitUrl, string address) {
		return scene(false, submitUrl, "GameController clickButton marker", "wait 2", "type emailInput " + address);
	}
	
	[Fact]
	public void ValidAddressIsPostedToTheCampaignServerThenStart () {
		Scene s = marker(CampaignServer.Start(), "a.b@example.de");
		string printed = output(() => {
			// Submit is sent directly so that the send dialog can be seen while the request is
			// still running. The wait then lets the request finish.
			s.find("ui_dialog_marker").SendMessage("submit");
			Assert.True(s.find("ui_dialog_send").activeSelf);
			run(s, "wait 0");
		});
		Assert.Contains("CampaignServer: marker mailed to a.b@example.de", printed);
		Assert.False(s.find("ui_dialog_send").activeSelf);
		Assert.Contains("state start", s.show("GameController"));
	}
	
	[Fact]
	public void InvalidAddressTurnsTheFieldRedAndSendsNothingUntilTapped () {
		Scene s = marker(CampaignServer.Start(), "foo@");
		string printed = output(() => run(s, "ui_dialog_marker submit", "wait 1"));
		Assert.DoesNotContain("CampaignServer", printed);
		Assert.Equal(Color.red, s.find("emailInput").GetComponent<UnityEngine.UI.Image>().color);
		Assert.False(s.find("ui_dialog_send").activeSelf);
		Assert.Contains("state marker", s.show("GameController"));
		// Tapping the field clears the red error color back to black.
		run(s, "emailInput OnPointerClick");
		Assert.Equal(Color.black, s.find("emailInput").GetComponent<UnityEngine.UI.Image>().color);
	}
	
	[Fact]
	public void FailedRequestShowsTheErrorDialog () {
		// Nothing listens on this local port, so the request fails at once.
		Scene s = marker("http://127.0.0.1:9/campaign/sendmarker.php", "a.b@example.de");
		run(s, "ui_dialog_marker submit");
		Assert.Contains("text \"Fehler: Connection refused", s.show("ui_dialog_error/copy"));
		Assert.False(s.find("ui_dialog_send").activeSelf);
		Assert.Contains("state marker", s.show("GameController"));
	}
}
