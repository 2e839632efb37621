// Stand-in for the EpixEvents global event library: global events by name, as extension methods on any object (the
// owner of a listener, the sender of an event). Not the real library; only the calls this game makes.
using System;
using System.Collections.Generic;
using Com.EpixCode.Util.Events.EpixEvents;
using UnityEngine;

public static class EventExtension
{
	class Listener
	{
		public object owner;
		public Action<EventObject> handler;
		public int priority;
	}

	static readonly Dictionary<string, List<Listener>> listeners = new Dictionary<string, List<Listener>>();

	static EventExtension()
	{
		Engine.OnReset += () => listeners.Clear();
	}

	// Higher priority runs first; equal priorities run in the order added. The same owner and handler are kept once.
	public static void AddGlobalEventListener(this object owner, string name, Action<EventObject> handler, int priority = 1)
	{
		List<Listener> list;
		if (!listeners.TryGetValue(name, out list)) listeners[name] = list = new List<Listener>();
		if (list.Exists(l => l.owner == owner && l.handler == handler)) return;
		int at = list.FindIndex(l => l.priority < priority);
		list.Insert(at < 0 ? list.Count : at, new Listener { owner = owner, handler = handler, priority = priority });
	}

	public static void RemoveGlobalEventListener(this object owner, string name, Action<EventObject> handler)
	{
		List<Listener> list;
		if (listeners.TryGetValue(name, out list)) list.RemoveAll(l => l.owner == owner && l.handler == handler);
	}

	// Calls each listener of name with args, over a snapshot: one added meanwhile waits for the next dispatch, one removed
	// meanwhile is skipped. A listener whose owner is a destroyed object is dropped; a handler's exception is logged.
	public static void DispatchGlobalEvent(this object sender, string name, params object[] args)
	{
		List<Listener> list;
		if (!listeners.TryGetValue(name, out list)) return;
		EventObject e = new EventObject(args ?? new object[0]);
		foreach (Listener l in list.ToArray())
		{
			if (!list.Contains(l)) continue;
			UnityEngine.Object unityOwner = l.owner as UnityEngine.Object;
			if (!ReferenceEquals(unityOwner, null) && unityOwner == null)
			{
				list.Remove(l);
				continue;
			}
			try
			{
				l.handler(e);
			}
			catch (Exception ex)
			{
				Engine.LogException(ex);
			}
		}
	}
}
