using UnityEngine;

public class TorronixPinchZoom : MonoBehaviour
{
    
    public Transform ZoomObject;
    public float perspectiveZoomSpeed = 0.5f;        
    // The rate of change of the field of view in perspective mode.
    public float orthoZoomSpeed = 0.5f;        
    // The rate of change of the orthographic size in orthographic mode.

    void Update()
    {
        // If there are two touches on the device...
        if(Input.touchCount == 2)
        {
            // Store both touches.
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            // Find the position in the previous frame of each touch.
            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

            // Find the magnitude of the vector (the distance) between the touches in each frame.
            float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

            // Find the difference in the distances between each frame.
            float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

			float newZoom = ZoomObject.localScale.x;
			// Positive when fingers close, so the scale shrinks; 150 px of spread equals 1.0 of
			// scale.
			newZoom -= deltaMagnitudeDiff/150;
			// Clamped to between 0.8 and 2; the x scale drives all three axes.
			newZoom = Mathf.Max(0.8f, newZoom);
			newZoom = Mathf.Min(2f, newZoom);
			ZoomObject.localScale = new Vector3(newZoom,newZoom,newZoom);
            
        }
	}
}
