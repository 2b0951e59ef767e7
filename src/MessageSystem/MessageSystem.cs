/*
 * A publish/subscribe bus keyed by type. An object registers every public method marked
 * [Subscribe] that has exactly one parameter. Reflection builds an Action of that parameter type
 * and files it under that type, and Dispatch calls the callbacks in subscription order.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Scripting;

namespace MessageSystem {
	/// <summary>
	/// Derives from PreserveAttribute so marked methods are kept by Unity code stripping.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class Subscribe : PreserveAttribute
  {}
	public static class MessageManager 
	{
		public static MethodInfo SubscribeMethod()
		{
			return typeof(MessageManager).GetMethod("Subscribe"); 
		}

		/// <summary>
		/// Each list stores Action&lt;T&gt; values for its key T as object; Dispatch casts them
		/// back.
		/// </summary>
		private static readonly Dictionary<Type, List<object>> Subscriptions = new Dictionary<Type, List<object>>();

		/// <summary>
		/// Duplicates are allowed, and a callback registered twice runs twice; this is why
		/// MessagingBehaviour unsubscribes before it subscribes.
		/// </summary>
		public static void Subscribe<TMessage>(Action<TMessage> callback)
		{
			if(Subscriptions.ContainsKey(typeof(TMessage)))
			{
				Subscriptions[typeof(TMessage)].Add(callback);
			}
			else
			{
				var delegates = new List<object>();
				Subscriptions[typeof(TMessage)] = delegates;
				delegates.Add(callback);
			}
		}

		public static void _aotWorkaround()
		{
			MessageManager.CreateDelegate<Controller.Game.Event>(Controller.Game.Event.LocationChanged, SubscribeMethod());
		}

		public static MethodInfo UnsubscribeMethod()
		{
			return typeof(MessageManager).GetMethod("Unsubscribe"); 
		}
		[Preserve]
		public static void Unsubscribe<TMessage>(Action<TMessage> callback)
		{
			if(Subscriptions.ContainsKey(typeof(TMessage)))
			{
				Subscriptions[typeof(TMessage)].Remove(callback);
			}
		}

		/// <summary>
		/// The lookup uses the static type TMessage, so a message dispatched as a base type does
		/// not reach subscribers of the derived type. Callbacks must not subscribe or unsubscribe
		/// the same type during the loop, because changing a List while it is enumerated throws.
		/// </summary>
		public static void Dispatch<TMessage>(TMessage msg)
		{
			if(!Subscriptions.ContainsKey(typeof(TMessage)))
			{
				return;
			}

			var delegates = Subscriptions[typeof(TMessage)];
			foreach (var callbackObject in delegates)
			{
				var callback = (Action<TMessage>)callbackObject;
				callback(msg);
			}
		}

		public static object CreateDelegateByParameter(Type parameterType, object target, MethodInfo method)
		{
			var genericDelegateMethod = typeof(MessageManager).GetMethod("CreateDelegate").MakeGenericMethod(parameterType);
			var generatedDelegate = genericDelegateMethod.Invoke(null, new object[] { target, method });
			return generatedDelegate;
		}

		public static Action<TEvent> CreateDelegate<TEvent>(object target, MethodInfo method)
		{
			// Binds method to target, and throws if the signature does not fit Action<TEvent>.
			var action = (Action<TEvent>)Delegate.CreateDelegate(typeof(Action<TEvent>), target, method);
			return action;
		}

		public static void SubscribeObject(object obj)
		{
			var methods = obj.GetType().GetMethods();

			foreach (var method in methods)
			{
				if(method.GetCustomAttributes(typeof(Subscribe), false).Length == 0)
				{
					continue;
				}

				var parameters = method.GetParameters();
				if(parameters.Length != 1)
				{
					continue;
				}

				var parameterType = parameters[0].ParameterType;

				var objectSubscribeMethod = SubscribeMethod().MakeGenericMethod(parameterType);

				var objectDelegate = CreateDelegateByParameter(parameterType, obj, method);

				// Subscribe is static, so the obj passed to Invoke is ignored.
				objectSubscribeMethod.Invoke(obj, new object[] { objectDelegate });
			}
		}
		public static void UnsubscribeObject(object obj)
		{
			var methods = obj.GetType().GetMethods();

			foreach (var method in methods)
			{
				if(method.GetCustomAttributes(typeof(Subscribe), false).Length == 0)
				{
					continue;
				}

				var parameters = method.GetParameters();
				if(parameters.Length != 1)
				{
					continue;
				}

				var parameterType = parameters[0].ParameterType;

				var objectSubscribeMethod = UnsubscribeMethod().MakeGenericMethod(parameterType);

				// A freshly built delegate can remove the stored one because delegates with the
				// same target and method compare equal.
				var objectDelegate = CreateDelegateByParameter(parameterType, obj, method);

				objectSubscribeMethod.Invoke(obj, new object[] { objectDelegate });
			}
		}
	}
}
