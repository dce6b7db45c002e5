// Stand-in for Unity's UnityEngine.Object: name, destroyed objects compare equal to null, Destroy, message calls.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class Object
    {
        private const BindingFlags MESSAGE_FLAGS =
            BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly Dictionary<(Type, string), MethodInfo> MESSAGES = new Dictionary<(Type, string), MethodInfo>();

        private string objectName;

        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        /// <summary>
        /// Destruction happens at once here, whereas Unity delays Destroy until after the current
        /// Update loop and only DestroyImmediate acts at once.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (IsNull(obj))
            {
                return;
            }

            if (obj is GameObject gameObject)
            {
                gameObject.DestroyNow();
            }
            else if (obj is Component component)
            {
                component.gameObject.RemoveComponent(component);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            Destroy(obj);
        }

        public static implicit operator bool(Object exists)
        {
            return !IsNull(exists);
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x);
            bool yNull = IsNull(y);
            if (xNull || yNull)
            {
                return xNull && yNull;
            }

            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        private static bool IsNull(Object obj)
        {
            return ReferenceEquals(obj, null) || obj.destroyed;
        }

        internal static void SendMessage(Object target, string message)
        {
            Type type = target.GetType();
            if (!MESSAGES.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type declaring = type; declaring != null && method == null; declaring = declaring.BaseType)
                {
                    method = declaring.GetMethod(message, MESSAGE_FLAGS, null, Type.EmptyTypes, null);
                }

                MESSAGES[(type, message)] = method;
            }

            if (method == null)
            {
                return;
            }

            try
            {
                method.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }
}
