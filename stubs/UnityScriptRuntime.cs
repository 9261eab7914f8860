// Stand-in for the UnityScript runtime (UnityScript.Lang): a small working replacement written from
// the calls in src/. Array is a growable list of objects; UnityRuntimeServices does its lookups through
// the Boo runtime stand-in (Boo.Lang.Runtime.RuntimeServices); UnityBuiltins holds parseInt.
#nullable disable
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;

namespace UnityScript.Lang
{
    /// <summary>UnityScript's growable array of objects.</summary>
    public class Array : IEnumerable
    {
        readonly List<object> items = new List<object>();

        public Array() { }

        /// <summary>Copies the items of an array or other IEnumerable (a string counts as one item).
        /// Null gives an empty Array; any other single object becomes its only item.</summary>
        public Array(object source)
        {
            if (source is IEnumerable sequence && !(source is string))
                foreach (object item in sequence) items.Add(item);
            else if (source != null)
                items.Add(source);
        }

        public object this[int index]
        {
            get => items[index];
            set => items[index] = value;
        }

        public int Length => items.Count;

        /// <summary>The count; setting it cuts the end off or pads with nulls.</summary>
        public int length
        {
            get => items.Count;
            set
            {
                if (value < items.Count) items.RemoveRange(value, items.Count - value);
                while (items.Count < value) items.Add(null);
            }
        }

        /// <summary>Appends a value; returns the new length.</summary>
        public int Push(object value)
        {
            items.Add(value);
            return items.Count;
        }

        public void RemoveAt(int index) => items.RemoveAt(index);

        /// <summary>A typed builtin array of the items, each converted to <paramref name="type"/>
        /// (nulls become the type's default).</summary>
        public System.Array ToBuiltin(Type type)
        {
            System.Array result = System.Array.CreateInstance(type, items.Count);
            for (int i = 0; i < items.Count; i++) result.SetValue(RuntimeServices.Coerce(items[i], type), i);
            return result;
        }

        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public static class UnityRuntimeServices
    {
        /// <summary>Reads a property or field by name; a Type target reads a static member.
        /// Builtin arrays answer "Length" and "length".</summary>
        public static object GetProperty(object target, string name) => RuntimeServices.GetProperty(target, name);

        /// <summary>Calls a method by name with the best-fitting overload; a Type target calls a static
        /// method. <paramref name="scriptBaseType"/> is not needed here: lookup covers the whole hierarchy.</summary>
        public static object Invoke(object target, string name, object[] args, Type scriptBaseType) => RuntimeServices.Invoke(target, name, args);

        /// <summary>An enumerator over an array or IEnumerable; over a builtin array it lets Update
        /// write the current slot.</summary>
        public static IEnumerator GetEnumerator(object target)
        {
            if (target is System.Array array) return new ArrayEnumerator(array);
            return ((IEnumerable)target).GetEnumerator();
        }

        /// <summary>Writes <paramref name="newValue"/> into the current slot when the enumerator came from
        /// GetEnumerator over a builtin array; other enumerators have no slot, nothing is written.</summary>
        public static void Update(IEnumerator enumerator, object newValue)
        {
            if (enumerator is ArrayEnumerator slots) slots.Set(newValue);
        }

        /// <summary>Writes each changed copy back where it came from, in order; stops after the first
        /// change whose value is not a value type (objects above it already see the change).</summary>
        public static void PropagateValueTypeChanges(ValueTypeChange[] changes)
        {
            foreach (ValueTypeChange change in changes)
            {
                change.Propagate();
                if (change.Value == null || !change.Value.GetType().IsValueType) break;
            }
        }

        /// <summary>A value fetched from a target (a copy, if it is a struct) to be written back.</summary>
        public abstract class ValueTypeChange
        {
            internal readonly object Target;
            internal readonly object Value;

            protected ValueTypeChange(object target, object value)
            {
                Target = target;
                Value = value;
            }

            internal abstract void Propagate();
        }

        /// <summary>Writes the value back into member <c>member</c> of the target.</summary>
        public class MemberValueTypeChange : ValueTypeChange
        {
            readonly string member;

            public MemberValueTypeChange(object target, string member, object value) : base(target, value)
            {
                this.member = member;
            }

            internal override void Propagate()
            {
                // A read-only member (transform, gameObject, ...) already gives back this same object,
                // so an object value needs no write there; a struct value still does (and fails if it cannot).
                if (RuntimeServices.FindMember(Target, member, out _) is System.Reflection.PropertyInfo p
                    && p.GetSetMethod(true) == null && !(Value is ValueType)) return;
                RuntimeServices.SetProperty(Target, member, Value);
            }
        }

        /// <summary>Writes the value back into slot <c>index</c> of the target.</summary>
        public class SliceValueTypeChange : ValueTypeChange
        {
            readonly object index;

            public SliceValueTypeChange(object target, object index, object value) : base(target, value)
            {
                this.index = index;
            }

            internal override void Propagate() => RuntimeServices.SetSlice(Target, string.Empty, new[] { index, Value });
        }

        sealed class ArrayEnumerator : IEnumerator
        {
            readonly System.Array array;
            int position = -1;

            public ArrayEnumerator(System.Array array) { this.array = array; }

            public object Current => array.GetValue(position);

            public bool MoveNext() => ++position < array.Length;

            public void Reset() => position = -1;

            public void Set(object value) => array.SetValue(RuntimeServices.Coerce(value, array.GetType().GetElementType()), position);
        }
    }

    public static class UnityBuiltins
    {
        /// <summary>The integer at the start of the text, after leading spaces and an optional sign
        /// ("42px" gives 42, "-7.9" gives -7). Plain choice: text with no leading digits, null, or a
        /// number outside the int range gives 0.</summary>
        public static int parseInt(string text)
        {
            if (text == null) return 0;
            string s = text.TrimStart();
            int end = s.Length > 0 && (s[0] == '-' || s[0] == '+') ? 1 : 0;
            while (end < s.Length && s[end] >= '0' && s[end] <= '9') end++;
            return int.TryParse(s.Substring(0, end), System.Globalization.NumberStyles.AllowLeadingSign,
                System.Globalization.CultureInfo.InvariantCulture, out int value) ? value : 0;
        }
    }
}
