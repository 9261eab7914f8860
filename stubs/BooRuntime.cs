// Stand-in for the Boo runtime (Boo.Lang.Runtime.RuntimeServices, Boo.Lang.ICallable): a small
// working replacement written from the calls in src/. Members are looked up by name on the runtime
// type by reflection; operators, equality, truth and conversions follow the runtime values.
#nullable disable
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace Boo.Lang
{
    /// <summary>Something that can be called with a list of arguments.</summary>
    public interface ICallable
    {
        object Call(object[] args);
    }
}

namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static;

        // ---- members by name ----

        /// <summary>Reads the property or field <paramref name="name"/> (a Type target: a static member).
        /// Used by UnityRuntimeServices.GetProperty and by GetSlice with a member name.</summary>
        internal static object GetProperty(object target, string name)
        {
            // Builtin arrays answer "length" as well as "Length", as in UnityScript.
            if (target is System.Array array && (name == "length" || name == "Length")) return array.Length;
            MemberInfo member = FindMember(target, name, out object instance);
            if (member is PropertyInfo p) return Call(p.GetGetMethod(true), instance, Array.Empty<object>());
            if (member is FieldInfo f) return f.GetValue(instance);
            throw new MissingMemberException(TypeOf(target).FullName, name);
        }

        /// <summary>Writes the property or field <paramref name="name"/>, converting the value to its type.
        /// A boxed struct target is changed in its box.</summary>
        public static void SetProperty(object target, string name, object value)
        {
            MemberInfo member = FindMember(target, name, out object instance);
            if (member is PropertyInfo p && p.GetSetMethod(true) != null)
                Call(p.GetSetMethod(true), instance, new[] { Coerce(value, p.PropertyType) });
            else if (member is FieldInfo f)
                f.SetValue(instance, Coerce(value, f.FieldType));
            else
                throw new MissingMemberException(TypeOf(target).FullName, name);
        }

        /// <summary>Calls the method <paramref name="name"/> whose parameters best fit the arguments.</summary>
        public static object Invoke(object target, string name, object[] args)
        {
            object instance = target is Type ? null : target;
            MethodBase best = null;
            object[] bestArgs = null;
            int bestCost = int.MaxValue;
            for (Type t = TypeOf(target); t != null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Declared | (instance != null ? BindingFlags.Instance : 0)))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    object[] bound = Bind(m.GetParameters(), args, out int cost);
                    if (bound != null && cost < bestCost) { best = m; bestArgs = bound; bestCost = cost; }
                }
            }
            if (best == null) throw new MissingMethodException(TypeOf(target).FullName, name);
            return Call(best, instance, bestArgs);
        }

        // ---- slices ----

        /// <summary>Indexes the target (empty name) or its member <paramref name="name"/>: arrays,
        /// dictionaries, a type's indexer, lists. Indices may come as int, float or double.</summary>
        public static object GetSlice(object target, string name, object[] args)
        {
            if (!string.IsNullOrEmpty(name)) target = GetProperty(target, name);
            if (target is System.Array array) return array.GetValue(Indices(args));
            if (target is IDictionary dictionary) return dictionary[args[0]];
            object result;
            if (TryIndexer(target, args, null, false, out result)) return result;
            if (target is IList list) return list[ToIndex(args[0])];
            throw new MissingMemberException(TypeOf(target).FullName, "Item");
        }

        /// <summary>Like GetSlice, but stores the last argument at the index given by the others.</summary>
        public static void SetSlice(object target, string name, object[] args)
        {
            if (!string.IsNullOrEmpty(name)) target = GetProperty(target, name);
            object value = args[args.Length - 1];
            object[] index = new object[args.Length - 1];
            System.Array.Copy(args, index, index.Length);
            if (target is System.Array array) { array.SetValue(Coerce(value, array.GetType().GetElementType()), Indices(index)); return; }
            if (target is IDictionary dictionary) { dictionary[index[0]] = value; return; }
            if (TryIndexer(target, index, value, true, out _)) return;
            if (target is IList list) { list[ToIndex(index[0])] = value; return; }
            throw new MissingMemberException(TypeOf(target).FullName, "Item");
        }

        // ---- operators ----

        public static string op_Addition(string left, object right) => string.Concat(left, right);

        public static string op_Addition(string left, int right) => left + right;

        /// <summary>Applies a binary operator by its method name (op_Addition, op_LessThan, ...):
        /// string concatenation, numbers promoted across types, else the operand types' own operator.</summary>
        public static object InvokeBinaryOperator(string operatorName, object left, object right)
        {
            if (operatorName == "op_Addition" && (left is string || right is string)) return string.Concat(left, right);
            if (IsNumber(left) && IsNumber(right))
            {
                object result = NumberOperator(operatorName, left, right);
                if (result != null) return result;
            }
            if (TryUserOperator(operatorName, left, right, out object value)) return value;
            if (operatorName == "op_Equality") return EqualityOperator(left, right);
            if (operatorName == "op_Inequality") return !EqualityOperator(left, right);
            throw new InvalidOperationException(operatorName + " is not defined for " + TypeName(left) + " and " + TypeName(right));
        }

        /// <summary>== with the runtime's rules: a type's own op_Equality first (also against null),
        /// numbers by value across types, else Equals.</summary>
        public static bool EqualityOperator(object left, object right)
        {
            if (left == null && right == null) return true;
            if (TryUserOperator("op_Equality", left, right, out object value)) return (bool)value;
            if (left == null || right == null) return false;
            if (IsNumber(left) && IsNumber(right)) return (bool)NumberOperator("op_Equality", left, right);
            return left.Equals(right);
        }

        /// <summary>Truth of a value: null false, bool itself, numbers non-zero, strings non-empty,
        /// else the type's implicit conversion to bool, else true.</summary>
        public static bool ToBool(object value)
        {
            if (value == null) return false;
            if (value is bool b) return b;
            if (IsNumber(value)) return Convert.ToDouble(value, CultureInfo.InvariantCulture) != 0;
            if (value is string s) return s.Length != 0;
            MethodInfo op = FindConversion(value, typeof(bool), false);
            return op == null || (bool)Call(op, null, new[] { value });
        }

        /// <summary>Converts a value to a type: null stays null, an instance of it as is, numbers,
        /// enums, implicit and explicit operators.</summary>
        public static object Coerce(object value, Type toType)
        {
            int cost = 0;
            if (value == null || toType.IsInstanceOfType(value)) return value;
            if (TryConvert(value, toType, true, out object result, ref cost)) return result;
            throw new InvalidCastException("Cannot convert " + TypeName(value) + " to " + toType.FullName);
        }

        /// <summary>An int from a boxed number (floats are truncated).</summary>
        public static int UnboxInt32(object value) => value is int i ? i : (int)ConvertNumber(value, typeof(int));

        public static float UnboxSingle(object value) => value is float f ? f : (float)ConvertNumber(value, typeof(float));

        // ---- helpers shared with the UnityScript stand-in ----

        internal static Type TypeOf(object target) => target as Type ?? target.GetType();

        /// <summary>Property (not indexed) or field by name, public or not, from the most derived type up.
        /// A Type target means a static member of that type; <paramref name="instance"/> is null then.</summary>
        internal static MemberInfo FindMember(object target, string name, out object instance)
        {
            instance = target is Type ? null : target;
            BindingFlags flags = Declared | (instance != null ? BindingFlags.Instance : 0);
            for (Type t = TypeOf(target); t != null; t = t.BaseType)
            {
                foreach (PropertyInfo p in t.GetProperties(flags))
                    if (p.Name == name && p.GetIndexParameters().Length == 0) return p;
                FieldInfo f = t.GetField(name, flags);
                if (f != null) return f;
            }
            return null;
        }

        internal static object Call(MethodBase method, object instance, object[] args)
        {
            try { return method.Invoke(instance, args); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
        }

        /// <summary>Converts the arguments to the parameters (optional and params ones included);
        /// null when they do not fit. <paramref name="cost"/> ranks the fit: lower is closer.</summary>
        static object[] Bind(ParameterInfo[] ps, object[] args, out int cost)
        {
            cost = 0;
            int n = ps.Length;
            bool varargs = n > 0 && ps[n - 1].IsDefined(typeof(ParamArrayAttribute), false);
            int fixedCount = varargs ? n - 1 : n;
            if (!varargs && args.Length > n) return null;
            object[] bound = new object[n];
            for (int i = 0; i < fixedCount; i++)
            {
                if (i < args.Length) { if (!TryConvert(args[i], ps[i].ParameterType, false, out bound[i], ref cost)) return null; }
                else if (ps[i].HasDefaultValue) { bound[i] = ps[i].DefaultValue; cost += 1; }
                else return null;
            }
            if (varargs)
            {
                Type arrayType = ps[n - 1].ParameterType;
                if (args.Length == n && (args[n - 1] == null || arrayType.IsInstanceOfType(args[n - 1]))) bound[n - 1] = args[n - 1];
                else
                {
                    int count = Math.Max(0, args.Length - fixedCount);
                    System.Array rest = System.Array.CreateInstance(arrayType.GetElementType(), count);
                    for (int j = 0; j < count; j++)
                    {
                        if (!TryConvert(args[fixedCount + j], rest.GetType().GetElementType(), false, out object item, ref cost)) return null;
                        rest.SetValue(item, j);
                    }
                    bound[n - 1] = rest;
                    cost += 1;
                }
            }
            return bound;
        }

        static bool TryConvert(object value, Type type, bool allowExplicit, out object result, ref int cost)
        {
            result = value;
            if (type.IsByRef) type = type.GetElementType();
            if (value == null) return !type.IsValueType || Nullable.GetUnderlyingType(type) != null;
            Type valueType = value.GetType();
            if (type.IsInstanceOfType(value)) { cost += valueType == type ? 0 : 1; return true; }
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            if ((IsNumber(value) || valueType.IsEnum) && IsNumberType(target))
            {
                result = ConvertNumber(value, target);
                cost += valueType.IsEnum || Type.GetTypeCode(target) < Type.GetTypeCode(valueType) ? 4 : 2;
                return true;
            }
            if (IsNumber(value) && target.IsEnum)
            {
                result = Enum.ToObject(target, (long)ConvertNumber(value, typeof(long)));
                cost += 4;
                return true;
            }
            MethodInfo op = FindConversion(value, target, allowExplicit);
            if (op == null) return false;
            result = Call(op, null, new[] { value });
            cost += 5;
            return true;
        }

        /// <summary>A static op_Implicit (or op_Explicit) on either type taking the value and giving <paramref name="to"/>.</summary>
        static MethodInfo FindConversion(object value, Type to, bool allowExplicit)
        {
            foreach (Type t in new[] { value.GetType(), to })
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy))
                {
                    if (m.Name != "op_Implicit" && !(allowExplicit && m.Name == "op_Explicit")) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (to.IsAssignableFrom(m.ReturnType) && ps.Length == 1 && ps[0].ParameterType.IsInstanceOfType(value)) return m;
                }
            return null;
        }

        /// <summary>Calls the best-fitting static operator method <paramref name="name"/> of either operand's type.</summary>
        static bool TryUserOperator(string name, object left, object right, out object result)
        {
            result = null;
            object[] args = { left, right };
            MethodInfo best = null;
            object[] bestArgs = null;
            int bestCost = int.MaxValue;
            foreach (object operand in args)
            {
                if (operand == null) continue;
                foreach (MethodInfo m in operand.GetType().GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy))
                {
                    if (m.Name != name || m.GetParameters().Length != 2) continue;
                    object[] bound = Bind(m.GetParameters(), args, out int cost);
                    if (bound != null && cost < bestCost) { best = m; bestArgs = bound; bestCost = cost; }
                }
            }
            if (best == null) return false;
            result = Call(best, null, bestArgs);
            return true;
        }

        /// <summary>Numeric operator: any float or double makes it floating (double if either is double,
        /// else float); integers give int, or long when either is wider than int. Null for other names.</summary>
        static object NumberOperator(string name, object left, object right)
        {
            TypeCode a = Type.GetTypeCode(left.GetType()), b = Type.GetTypeCode(right.GetType());
            if (a >= TypeCode.Single || b >= TypeCode.Single)
            {
                double x = Convert.ToDouble(left, CultureInfo.InvariantCulture), y = Convert.ToDouble(right, CultureInfo.InvariantCulture);
                bool wide = a >= TypeCode.Double || b >= TypeCode.Double;
                switch (name)
                {
                    case "op_Addition": return Floating(x + y, wide);
                    case "op_Subtraction": return Floating(x - y, wide);
                    case "op_Multiply": return Floating(x * y, wide);
                    case "op_Division": return Floating(x / y, wide);
                    case "op_Modulus": return Floating(x % y, wide);
                    default: return Compare(name, x.CompareTo(y), x == y);
                }
            }
            else
            {
                long x = Convert.ToInt64(left, CultureInfo.InvariantCulture), y = Convert.ToInt64(right, CultureInfo.InvariantCulture);
                bool wide = a >= TypeCode.UInt32 || b >= TypeCode.UInt32;
                switch (name)
                {
                    case "op_Addition": return Integral(x + y, wide);
                    case "op_Subtraction": return Integral(x - y, wide);
                    case "op_Multiply": return Integral(x * y, wide);
                    case "op_Division": return Integral(x / y, wide);
                    case "op_Modulus": return Integral(x % y, wide);
                    default: return Compare(name, x.CompareTo(y), x == y);
                }
            }
        }

        static object Floating(double value, bool wide) => wide ? value : (object)(float)value;

        static object Integral(long value, bool wide) => wide ? value : (object)unchecked((int)value);

        static object Compare(string name, int order, bool equal)
        {
            switch (name)
            {
                case "op_LessThan": return order < 0;
                case "op_GreaterThan": return order > 0;
                case "op_LessThanOrEqual": return order <= 0;
                case "op_GreaterThanOrEqual": return order >= 0;
                case "op_Equality": return equal;
                case "op_Inequality": return !equal;
                default: return null;
            }
        }

        static bool IsNumberType(Type type) => !type.IsEnum && Type.GetTypeCode(type) >= TypeCode.SByte && Type.GetTypeCode(type) <= TypeCode.Decimal;

        internal static bool IsNumber(object value) => value != null && IsNumberType(value.GetType());

        /// <summary>Number (or enum) to a numeric type; floating values going to integers are truncated.</summary>
        static object ConvertNumber(object value, Type type)
        {
            TypeCode from = Type.GetTypeCode(value.GetType()), to = Type.GetTypeCode(type);
            if (from >= TypeCode.Single && to < TypeCode.Single) value = Math.Truncate(Convert.ToDouble(value, CultureInfo.InvariantCulture));
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        static int ToIndex(object index) => index is int i ? i : (int)ConvertNumber(index, typeof(int));

        static int[] Indices(object[] index) => System.Array.ConvertAll(index, ToIndex);

        /// <summary>Gets or sets through the type's indexer (any indexed property) that fits the indices.</summary>
        static bool TryIndexer(object target, object[] index, object value, bool set, out object result)
        {
            result = null;
            object[] args = index;
            if (set) { args = new object[index.Length + 1]; index.CopyTo(args, 0); args[index.Length] = value; }
            MethodInfo best = null;
            object[] bestArgs = null;
            int bestCost = int.MaxValue;
            for (Type t = target.GetType(); t != null; t = t.BaseType)
                foreach (PropertyInfo p in t.GetProperties(Declared | BindingFlags.Instance))
                {
                    MethodInfo accessor = set ? p.GetSetMethod(true) : p.GetGetMethod(true);
                    // Explicit interface implementations (dotted names) are left to the typed indexer.
                    if (accessor == null || p.Name.Contains('.') || p.GetIndexParameters().Length != index.Length) continue;
                    object[] bound = Bind(accessor.GetParameters(), args, out int cost);
                    if (bound != null && cost < bestCost) { best = accessor; bestArgs = bound; bestCost = cost; }
                }
            if (best == null) return false;
            result = Call(best, target, bestArgs);
            return true;
        }

        static string TypeName(object value) => value == null ? "null" : value.GetType().FullName;
    }
}
