/*
 * Turns a rotater around Y by a one-finger drag while the game state is "ar".
 */
using UnityEngine;

public class TorronixControl : MonoBehaviour {

	public GameObject _rotater;
	
	public GameController _gameController;
	
	private bool _isDown;
	
	private Vector2 _startPos;
	


	// Update is called once per frame
	void Update () {


		if (Input.touchCount==1 && _gameController.getGamestate() == "ar") {
		
			if (!_isDown) {
				_startPos = Input.touches[0].position;
				_isDown = true;
			}
			
			float newX = Input.touches[0].position.x - _startPos.x;
			
			// The rotation is applied every frame from the touch start, so the offset sets a turn
			// rate: 200 pixels to the right turns -2 degrees per frame.
			_rotater.transform.rotation *= Quaternion.Euler(0, newX/100 *-1, 0);

			

		}
		else {
			_isDown = false;
		}
	
	
	}
	
	

}
