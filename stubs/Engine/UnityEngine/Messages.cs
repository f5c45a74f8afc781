// Part of the engine stand-in's runtime: calls script methods by name (private too), like Unity's messages.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>Methods of that name declared by the script's classes (nearest class first), up to MonoBehaviour.</summary>
        static MethodInfo[] Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out MethodInfo[] found)) return found;
            List<MethodInfo> list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Flags))
                    if (m.Name == name && m.GetParameters().Length <= 1) list.Add(m);
                if (list.Count > 0) break;
            }
            found = list.ToArray();
            cache[(type, name)] = found;
            return found;
        }

        public static bool Has(MonoBehaviour target, string name) { return Find(target.GetType(), name).Length > 0; }

        /// <summary>Calls the method and returns its result; throws what the method throws. Missing method: null.</summary>
        public static object Call(MonoBehaviour target, string name, object arg, bool hasArg)
        {
            MethodInfo best = null;
            foreach (MethodInfo m in Find(target.GetType(), name))
            {
                int count = m.GetParameters().Length;
                if (hasArg && count == 1) { best = m; break; }
                if (count == 0 && best == null) best = m;
                if (!hasArg && count == 1 && best == null && m.GetParameters()[0].IsOptional) best = m;
            }
            if (best == null) return null;
            object[] args = best.GetParameters().Length == 0 ? null : new[] { hasArg ? arg : Type.Missing };
            return best.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        /// <summary>Like Call, but an exception is logged (as Unity logs a script's error) and the game goes on.</summary>
        public static object Send(MonoBehaviour target, string name, object arg = null, bool hasArg = false)
        {
            try
            {
                return Call(target, name, arg, hasArg);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }
        }
    }
}
