/*
 * Relays one chosen player event to the UnityEvent listeners set in the inspector and ignores all
 * other events.
 */
using MessageSystem;
using UnityEngine;
using UnityEngine.Events;

namespace UI {
	public class PlayerEventWatcher : MessagingBehaviour {

		public Controller.Player.Event WatchedEvent;
		public UnityEvent OnEvent;

		[Subscribe]
		public void OnPlayerEvent(Controller.Player.Event e) {
			if (e == WatchedEvent) {
				OnEvent.Invoke();
			}
		}

	}
}
