using UnityEngine;
using UnityEngine.UI;

public class DialogError : MonoBehaviour {
	private Text _text;

	void Start () {
		// Deactivating in Start hides the dialog until setMessage is called; a dialog that setMessage
		// has already shown stays.
		if (_text != null) {
			return;
		}
		_text = transform.FindChild("copy").GetComponent<Text>();
		
		gameObject.SetActive(false);
	}
	
	void Update () {
	
	}
	
	public void setMessage (string msg) {
		gameObject.SetActive(true);
		// Looked up again because setMessage can run before Start has set _text.
		_text = transform.FindChild("copy").GetComponent<Text>();
		_text.text = msg;
	}
	
	public void onClose () {
		gameObject.SetActive(false);
	}
}
