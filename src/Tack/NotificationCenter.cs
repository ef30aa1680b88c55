using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Messages by name between components. An observer registers for a name; a post calls the observer's method of
/// that name (private or public) with the Notification, or with no argument when the method takes none.
/// Observers without such a method, on inactive objects, or already destroyed, are passed over; destroyed ones are
/// dropped.
/// </summary>
public class NotificationCenter
{
	static NotificationCenter defaultCenter;

	public static NotificationCenter DefaultCenter
	{
		get
		{
			if (defaultCenter == null)
			{
				defaultCenter = new NotificationCenter();
			}
			return defaultCenter;
		}
	}

	public class Notification
	{
		public Component sender;
		public string name;
		public Hashtable data;

		public Notification(Component sender, string name, Hashtable data)
		{
			this.sender = sender;
			this.name = name;
			this.data = data;
		}
	}

	Dictionary<string, List<Component>> observers = new Dictionary<string, List<Component>>();

	public void AddObserver(Component observer, string name)
	{
		List<Component> list;
		if (!observers.TryGetValue(name, out list))
		{
			list = new List<Component>();
			observers[name] = list;
		}
		if (!list.Contains(observer))
		{
			list.Add(observer);
		}
	}

	public void PostNotification(Component sender, string name)
	{
		PostNotification(sender, name, null);
	}

	public void PostNotification(Component sender, string name, Hashtable data)
	{
		List<Component> list;
		if (!observers.TryGetValue(name, out list))
		{
			return;
		}
		list.RemoveAll(o => o == null);

		var notification = new Notification(sender, name, data);
		// A copy, so observers may add observers or post again while this post is dispatched.
		foreach (var observer in list.ToArray())
		{
			if (observer == null || !observer.gameObject.activeInHierarchy)
			{
				continue;
			}
			MethodInfo method = findHandler(observer.GetType(), name);
			if (method == null)
			{
				continue;
			}
			try
			{
				method.Invoke(observer, method.GetParameters().Length == 0 ? null : new object[] { notification });
			}
			catch (TargetInvocationException e)
			{
				// As with the engine's messages: the error is logged and the other observers still get the post.
				Debug.LogException(e.InnerException ?? e);
			}
		}
	}

	/// <summary>The instance method of that name on the type or a base type, taking a Notification or nothing.</summary>
	static MethodInfo findHandler(Type type, string name)
	{
		MethodInfo found = null;
		MethodInfo noParameter = null;
		for (Type t = type; t != null && found == null; t = t.BaseType)
		{
			foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (m.Name != name || m.IsGenericMethodDefinition)
				{
					continue;
				}
				var ps = m.GetParameters();
				if (ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(typeof(Notification)))
				{
					found = m;
					break;
				}
				if (ps.Length == 0 && noParameter == null)
				{
					noParameter = m;
				}
			}
		}
		return found ?? noParameter;
	}
}
