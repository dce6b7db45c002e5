// Stand-in for the maker's Common.Assertion: checks that throw an exception when they fail.
using System;

namespace Common
{
    public static class Assertion
    {
        public static void Assert(bool expression)
        {
            Assert(expression, "");
        }

        public static void Assert(bool expression, string message)
        {
            if (!expression)
            {
                throw new Exception("Assertion failed: " + message);
            }
        }

        public static void Assert(bool expression, UnityEngine.Object context)
        {
            Assert(expression, "", context);
        }

        public static void Assert(bool expression, string message, UnityEngine.Object context)
        {
            if (!expression)
            {
                throw new Exception("Assertion failed: " + message + (context == null ? "" : " (" + context.name + ")"));
            }
        }

        public static void AssertNotNull(object pointer)
        {
            AssertNotNull(pointer, "");
        }

        public static void AssertNotNull(object pointer, string name)
        {
            if (pointer == null)
            {
                throw new Exception("Assertion failed: " + name + " should not be null");
            }
        }

        public static void AssertNotNull(object pointer, UnityEngine.Object context)
        {
            AssertNotNull(pointer, context == null ? "" : context.name);
        }

        public static void AssertNotEmpty(string text)
        {
            AssertNotEmpty(text, "");
        }

        public static void AssertNotEmpty(string text, string name)
        {
            if (string.IsNullOrEmpty(text))
            {
                throw new Exception("Assertion failed: " + name + " should not be empty");
            }
        }
    }
}
