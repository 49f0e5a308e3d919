/*
 * Resets the input field's background to black on click, undoing MarkerEmail's red invalid-address
 * marking.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class InputFieldEvents : MonoBehaviour, IPointerClickHandler {
	public InputField inputField;
	
	public void OnPointerClick (PointerEventData data) {
		inputField.image.color = Color.black;
	}
}
