/*
 * Shows or hides everything under this object as a Vuforia target is found or lost. Start
 * registers the component with the TrackableBehaviour on the same object, which then calls
 * OnTrackableStateChanged. That method picks OnTrackingFound or OnTrackingLost, and both switch
 * every child Renderer and Collider on or off, inactive ones included.
 */
using UnityEngine;
using Vuforia;

public class DefaultTrackableEventHandler : MonoBehaviour,
                                            ITrackableEventHandler {
    #region PRIVATE_MEMBER_VARIABLES
    
    /// <summary>
    /// Looked up in Start; it stays null if the object has no TrackableBehaviour, and then no
    /// tracking events arrive.
    /// </summary>
    private TrackableBehaviour mTrackableBehaviour;

	public Transform rotaterWald;
	public Transform rotaterStrasse;
	
	public Transform torronix;

	#endregion // PRIVATE_MEMBER_VARIABLES
   

    #region UNTIY_MONOBEHAVIOUR_METHODS
    
    void Start()
    {
        mTrackableBehaviour = GetComponent<TrackableBehaviour>();
        if (mTrackableBehaviour)
        {
            mTrackableBehaviour.RegisterTrackableEventHandler(this);
        }
    }

	#endregion // UNTIY_MONOBEHAVIOUR_METHODS




    #region PUBLIC_METHODS

    /// <summary>
    /// Implementation of the ITrackableEventHandler function called when the
    /// tracking state changes.
    /// </summary>
    public void OnTrackableStateChanged(
                                    TrackableBehaviour.Status previousStatus,
                                    TrackableBehaviour.Status newStatus)
    {
        // Extended tracking counts as found, so content stays shown while Vuforia still tracks the
        // pose; every other status hides it.
        if (newStatus == TrackableBehaviour.Status.DETECTED ||
            newStatus == TrackableBehaviour.Status.TRACKED ||
            newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
        {
            OnTrackingFound();
        }
        else
        {
            OnTrackingLost();
        }
    }
    
    #endregion // PUBLIC_METHODS




    #region PRIVATE_METHODS
    
    
    private void OnTrackingFound()
    {
        // Passing true includes children on inactive GameObjects, so their components are switched
        // too.
        Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
        Collider[] colliders = GetComponentsInChildren<Collider>(true);


		// Per-marker setup runs before the renderers are enabled. For the street marker, its
		// rotater is reset to unit scale each time the target is found; other names do nothing
		// here.
		switch(mTrackableBehaviour.TrackableName) {

			case "marker_strasse":
			
			rotaterStrasse.localScale = new Vector3(1.0f,1.0f,1.0f);
			
			break;
			

			case "marker_wald":
			
			break;

		}
		

        // Enable rendering:
        foreach (Renderer component in renderers)
		{
            component.enabled = true;
		}

        // Enable colliders:
        foreach (Collider component in colliders)
		{
            component.enabled = true;
		}

        Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found");
    }


    private void OnTrackingLost()
    {
        Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
        Collider[] colliders = GetComponentsInChildren<Collider>(true);



        // Disable rendering:
        foreach (Renderer component in renderers)
		{
            component.enabled = false;
		}

        // Disable colliders:
        foreach (Collider component in colliders)
		{
            component.enabled = false;
		}
		
        Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
    }

	#endregion // PRIVATE_METHODS
}
