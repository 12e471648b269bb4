using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Static, process-wide bus keyed by the exact static type T; a subclass published as itself does
/// not reach subscribers of its base type.
/// </summary>
public class EventBus
{
	public const bool DEBUG_MODE = false;

	// List of subscriptions to certain topics
	static Dictionary<Type, IList> _topics = new Dictionary<Type, IList>();
	
	// Function for publishing an EVENT
	public static void Publish<T>(T published_event)
	{
		// Type of event that was sent in
		Type type = typeof(T);

		// If this event is in the dictionary, then someone is listening for it
		if (_topics.ContainsKey(type))
		{
			// Grab the list of subscrptions, convert it into an IList
			IList subscriptions = new List<Subscription<T>>(_topics[type].Cast<Subscription<T>>());
			
			// List of subscriptions to remove
			List<Subscription<T>> subscriptions_to_remove = new List<Subscription<T>>();

			// Iterate over each subscription
			foreach (Subscription<T> subscription in subscriptions)
			{
                // If this subscription's reference is null, it means that the UnityEngine object is dead
                if (subscription.callback.Target == null || subscription.callback.Target.Equals(null))
                {
                    subscriptions_to_remove.Add(subscription);
                }
                else
                {
					// If none of the above was true, push the event to the callback function
	                subscription.callback(published_event);
                }
			}
			
			// Remove the subscriptions that need to be removed
			foreach (Subscription<T> subscription in subscriptions_to_remove)
				Unsubscribe(subscription);
		}
	}


	// Function for subscribing to events
	public static Subscription<T> Subscribe<T>(Action<T> callback)
	{
		// Message type being subscribed to
		Type type = typeof(T);

		// Create new subscription
		var subscription = new Subscription<T>(callback);

		// Prepare entry in dictionary if none exists
		if (!_topics.ContainsKey(type))
			_topics[type] = new List<Subscription<T>>();

		// Add subscription to callbacks
		_topics[type].Add(subscription);

		// Return the subscription for future unsubscribing
		return subscription;
	}


	// Function for unsubscribing to events
	public static void Unsubscribe<T>(Subscription<T> subscription)
	{
		// Get the message type of the subscription
		Type type = typeof(T);

		// If this topic is in the dictionary, and it has an element (which should be this subscription)
		if (_topics.ContainsKey(type) && _topics[type].Count > 0)
		{
			// Remove the subscription
			_topics[type].Remove(subscription);
		}
	}
}




// Subscription class which holds the information needed to send events to listeners
public class Subscription<T>
{
	// Callback function
	public Action<T> callback { get; private set; }


	// Constructor
	public Subscription(Action<T> _callback)
	{
		// Set the callback function with the given action
		callback = _callback;
	}


	/// <summary>
	/// The bus list holds a reference to every subscription, so a registered one is not collected
	/// and this runs only for instances already removed.
	/// </summary>
	~Subscription()
	{
		EventBus.Unsubscribe(this);
	}
}
