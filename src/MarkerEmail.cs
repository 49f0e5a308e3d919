/*
 * Checks the typed email address with a regular expression and marks an invalid one red. A valid
 * one shows the sending dialog and is posted as form field "e", and success returns to the start
 * state.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class MarkerEmail : MonoBehaviour {
	public Transform gameController;
	public InputField emailInput;
	public RectTransform dialogSend;
	public DialogError dialogError;
	public Button submitButton;
	
	public string _submitURL = "http://203.0.113.10/campaign/sendmarker.php";


	void Start () {
		emailInput.keyboardType = TouchScreenKeyboardType.EmailAddress;
	}
	
	public void submit (string msg) {
		bool validEmail = verifyEmail(emailInput.text);
		if (validEmail) {
			dialogSend.gameObject.SetActive(true);
			emailInput.image.color = Color.black;
			
			WWWForm form = new WWWForm();
			form.AddField("e", emailInput.text);
			
			WWW www = new WWW(_submitURL, form);
			
			StartCoroutine(WaitForRequest(www));
		} else {
			emailInput.image.color = Color.red;
		}
	}
	
	private IEnumerator WaitForRequest (WWW www) {
		yield return www;
		
		if (www.error == null) {
			gameController.GetComponent<GameController>().switchGameState("start");
			dialogSend.gameObject.SetActive(false);
		} else {
			Debug.Log("WWW Error: " + www.error);
			dialogError.setMessage("Fehler: " + www.error);
			dialogSend.gameObject.SetActive(false);
		}
	}
	
	private bool verifyEmail (string e) {
		string match = @"^[\w!#$%&'*+\-/=?\^_`{|}~]+(\.[\w!#$%&'*+\-/=?\^_`{|}~]+)*@((([\-\w]+\.)+[a-zA-Z]{2,4})|(([0-9]{1,3}\.){3}[0-9]{1,3}))$";
		System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(match);
		System.Text.RegularExpressions.Match emailMatch = reg.Match(e);
		if (emailMatch.Success) {
			return true;
		} else {
			return false;
		}  
	}
}
