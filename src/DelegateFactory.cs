using System;
using System.Collections.Generic;
using LuaInterface;

// Turns a Lua function into the delegate types the bindings take. The same Lua function gives
// the same delegate, so a handler added from Lua can be removed again with -=.
public static class DelegateFactory
{
	static readonly Dictionary<Type, Func<LuaFunction, Delegate>> makers = new Dictionary<Type, Func<LuaFunction, Delegate>>
	{
		{ typeof(DeelMessage), f => new DeelMessage(msg => f.Call(msg)) },
		{ typeof(EventCallbeck), f => new EventCallbeck(data => f.Call(data)) },
	};
	static readonly Dictionary<Tuple<Type, LuaFunction>, Delegate> made = new Dictionary<Tuple<Type, LuaFunction>, Delegate>();

	public static Delegate CreateDelegate(Type t, LuaFunction func)
	{
		if (func == null) return null;
		Func<LuaFunction, Delegate> make;
		if (!makers.TryGetValue(t, out make)) throw new LuaException("no delegate factory for " + t.FullName);
		Tuple<Type, LuaFunction> key = Tuple.Create(t, func);
		Delegate d;
		if (made.TryGetValue(key, out d)) func.Dispose();
		else made[key] = d = make(func);
		return d;
	}
}
