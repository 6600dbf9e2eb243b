/*
 * Two marker attributes for fields. Each holds one string given at construction, and a field may
 * carry at most one of each.
 */
using System;

namespace ObroVik
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class DebugHintAttribute : Attribute
    {
        public readonly string text;

        public DebugHintAttribute(string value)
        {
            text = value;
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class DebugTextAttribute : Attribute
    {
        public readonly string text;

        public DebugTextAttribute(string value)
        {
            text = value;
        }
    }
}
