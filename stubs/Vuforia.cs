// Stand-in for Vuforia's image tracking: a target hands each new status that the host reports to
// its registered handlers. Its TrackableName is its object's name.
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia {
	public interface ITrackableEventHandler {
		void OnTrackableStateChanged (TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
	}
	
	public class TrackableBehaviour : MonoBehaviour {
		// The first three mean found; the others lost.
		public enum Status { DETECTED, TRACKED, EXTENDED_TRACKED, NOT_FOUND, UNKNOWN, UNDEFINED }
		
		private List<ITrackableEventHandler> _handlers = new List<ITrackableEventHandler>();
		private Status _status = Status.NOT_FOUND;
		
		public string TrackableName { get { return name; } }
		
		public void RegisterTrackableEventHandler (ITrackableEventHandler handler) {
			_handlers.Add(handler);
		}
		
		// The host's: the tracker's news of this target.
		public void Report (Status newStatus) {
			Status previous = _status;
			_status = newStatus;
			foreach (ITrackableEventHandler h in _handlers) {
				h.OnTrackableStateChanged(previous, newStatus);
			}
		}
	}
}
