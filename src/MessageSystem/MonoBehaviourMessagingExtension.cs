/*
 * Base classes that connect an object's [Subscribe] methods to the bus: behaviours while they are
 * enabled, plain classes from construction.
 */
using UnityEngine;

namespace MessageSystem
{
	public class MessagingBehaviour : MonoBehaviour
	{
		public virtual void OnEnable()
		{
			// Unsubscribing first prevents double registration across repeated enables.
			MessageManager.UnsubscribeObject(this); 
			MessageManager.SubscribeObject(this);
		}

		public virtual void OnDisable()
		{
			MessageManager.UnsubscribeObject(this); 
		}
	}

	public class MessagingClass
	{
		protected MessagingClass()
		{
			MessageManager.SubscribeObject(this);
		}

		~MessagingClass()
		{
			MessageManager.UnsubscribeObject(this);
		}
	}
}
