/*
 * Wraps each value of enum type T in an EnumValue. A list of these shows localized text through
 * StringProvider and compares items by the underlying enum value. T has no constraint, so
 * Enum.GetValues throws an ArgumentException when T is not an enum type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Galvitix.Core.Utils;

namespace Galvitix.Core.Client.Utils
{
    internal class EnumValuesList<T> : IEnumerable<EnumValue>
    {
        private readonly List<EnumValue> values = new List<EnumValue>();

        public EnumValuesList()
        {
            // Values come in the order Enum.GetValues returns them, which is by underlying numeric
            // value rather than by declaration.
            foreach (object value in Enum.GetValues(typeof(T)))
            {
                values.Add(new EnumValue((Enum)value));
            }
        }

        public IEnumerator<EnumValue> GetEnumerator()
        {
            return values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    internal class EnumValue
    {
        public Enum Value { get; set; }

        public EnumValue(Enum value)
        {
            Value = value;
        }

        public override string ToString()
        {
            return StringProvider.GetString(Value);
        }

        /// <summary>
        /// Enum.Equals is true only when the type and the value both match, so equal numbers from
        /// different enum types are not equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            EnumValue otherValue = obj as EnumValue;

            if (otherValue == null)
            {
                return false;
            }

            return Value.Equals(otherValue.Value);
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }
    }
}
