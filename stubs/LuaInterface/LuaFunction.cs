// Stand-in for ToLua's LuaFunction, LuaTable and LuaByteBuffer: references to Lua values held in
// the registry, and a byte buffer that crosses to Lua as a string.
using System;
using System.Collections.Generic;
using KLua = KeraLua.Lua;
using LuaType = KeraLua.LuaType;
using LuaStatus = KeraLua.LuaStatus;
using LuaRegistry = KeraLua.LuaRegistry;

namespace LuaInterface
{
    public class LuaByteBuffer
    {
        public byte[] buffer;

        public LuaByteBuffer(byte[] buf)
        {
            buffer = buf;
        }
    }

    // Two refs to the same Lua value compare equal (so delegates made from them do too).
    public abstract class LuaBaseRef : IDisposable
    {
        protected LuaState state;
        internal int reference;
        readonly IntPtr ptr;

        internal LuaBaseRef(LuaState s, KLua l, int i)
        {
            state = s;
            ptr = l.ToPointer(i);
            l.PushCopy(i);
            reference = l.Ref(LuaRegistry.Index);
        }

        protected KLua L
        {
            get
            {
                if (state.L == null) throw new LuaException("the LuaState is disposed");
                return state.L;
            }
        }

        /// <summary>
        /// This frees the registry slot at once; ToLua's Dispose first counts down the references
        /// taken with AddRef.
        /// </summary>
        public virtual void Dispose()
        {
            if (reference > 0 && state.L != null) state.L.Unref(LuaRegistry.Index, reference);
            reference = 0;
        }

        public override bool Equals(object o)
        {
            LuaBaseRef r = o as LuaBaseRef;
            return r != null && r.state == state && r.ptr == ptr;
        }

        public override int GetHashCode()
        {
            return ptr.GetHashCode();
        }
    }

    public class LuaFunction : LuaBaseRef
    {
        readonly Stack<int> tops = new Stack<int>();
        int next;

        internal LuaFunction(LuaState s, KLua l, int i) : base(s, l, i) { }

        public void BeginPCall()
        {
            tops.Push(L.GetTop());
            state.PushRef(state.TracebackRef);
            state.PushRef(reference);
        }

        public void Push(object o)
        {
            state.Push(L, o);
        }

        public void PushArgs(object[] args)
        {
            if (args == null) return;
            foreach (object o in args) state.Push(L, o);
        }

        // Runs the call; a Lua error restores the stack and is thrown as LuaException. The
        // results are then read in order by the Check* calls.
        public void PCall()
        {
            int handler = tops.Peek() + 1;
            if (L.PCall(L.GetTop() - handler - 1, -1, handler) != LuaStatus.OK)
            {
                string msg = LuaState.ErrorText(L);
                L.SetTop(tops.Pop());
                throw new LuaException(msg);
            }
            next = handler + 1;
        }

        object Next(Type t, string expected)
        {
            object v;
            int i = next++;
            if (i <= L.GetTop() && state.TryGet(L, i, t, true, out v)) return v;
            string msg = string.Format("result {0}: {1} expected, got {2}", i - tops.Peek() - 1, expected, state.TypeName(L, i));
            EndPCall();
            throw new LuaException(msg);
        }

        public bool CheckBoolean() { return (bool)Next(typeof(bool), "boolean"); }
        public double CheckNumber() { return (double)Next(typeof(double), "number"); }
        public string CheckString() { return (string)Next(typeof(string), "string"); }
        public LuaTable CheckLuaTable() { return (LuaTable)Next(typeof(LuaTable), "table"); }

        public void EndPCall()
        {
            if (tops.Count > 0) L.SetTop(tops.Pop());
        }

        public void Call(params object[] args)
        {
            BeginPCall();
            PushArgs(args);
            PCall();
            EndPCall();
        }
    }

    public class LuaTable : LuaBaseRef
    {
        internal LuaTable(LuaState s, KLua l, int i) : base(s, l, i) { }

        // The array part 1..n, values converted as ToLua.ToVarObject does.
        public object[] ToArray()
        {
            KLua l = L;
            int top = l.GetTop();
            state.PushRef(reference);
            object[] a = new object[l.RawLen(-1)];
            for (int k = 0; k < a.Length; k++)
            {
                l.RawGetInteger(top + 1, k + 1);
                state.TryGet(l, -1, typeof(object), true, out a[k]);
                l.Pop(1);
            }
            l.SetTop(top);
            return a;
        }
    }
}
