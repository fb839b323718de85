/*
 * Implements stack values for a dynamic evaluator: pointers kept as a boxed
 * System.Reflection.Pointer plus an integer mirror of the address, struct and array holders, and
 * wrappers that pass calls on to another StackValue. PointerValue's static arithmetic picks 32- or
 * 64-bit math from the pointer operand's type code, computes a raw address, and reboxes it with
 * the pointer's element type. Numeric conversions on a PointerValue read the integer mirror, which
 * the constructor and SetValue rebuild together with the box.
 */
using System;
using System.Reflection;
using System.Threading;

public partial class DynamicValue
{
    private sealed partial class PointerValue : AccessorBase
    {
        /// <summary>
        /// The box, its element type and the integer mirror are set together; innerValue is always
        /// derived from the box.
        /// </summary>
        public PointerValue(object value, Type type)
        {
            boxedValue = value;
            targetType = type;
            innerValue = WrapBoxed(value);
        }

        public static unsafe StackValue AddPointer(StackValue x, StackValue y, bool checkOverflow, bool isUnsigned)
        {
            // Either operand may be the pointer; if x is not a PointerValue, y is cast, which
            // throws InvalidCastException when neither is one.
            PointerValue pointer = (x as PointerValue) ?? (PointerValue)y;
            IntPtr address;
            // A UInt32 type code selects 32-bit arithmetic; any other code uses 64-bit.
            if (pointer.GetTypeCode() == TypeCode.UInt32)
            {
                int sum;
                if (isUnsigned)
                {
                    uint left = x.ToUInt32();
                    uint right = y.ToUInt32();
                    // With checkOverflow, an unsigned overflow throws OverflowException; otherwise
                    // 0xFFFFFFF0 + 0x20 wraps to 0x10 before the bits are taken as an int.
                    sum = (int)(checkOverflow ? checked(left + right) : left + right);
                }
                else
                {
                    int left = x.ToInt32();
                    int right = y.ToInt32();
                    sum = checkOverflow ? checked(left + right) : left + right;
                }
                address = new IntPtr(sum);
            }
            else
            {
                long sum;
                if (isUnsigned)
                {
                    ulong left = x.ToUInt64();
                    ulong right = y.ToUInt64();
                    // Same rule at 64 bits: the ulong result is reinterpreted as long, so wrapped
                    // sums keep their bit pattern.
                    sum = (long)(checkOverflow ? checked(left + right) : left + right);
                }
                else
                {
                    long left = x.ToInt64();
                    long right = y.ToInt64();
                    sum = checkOverflow ? checked(left + right) : left + right;
                }
                address = new IntPtr(sum);
            }
            void* raw = address.ToPointer();
            // The result is a new PointerValue boxed with the pointer operand's element type;
            // neither operand is changed.
            return new PointerValue(Pointer.Box(raw, pointer.GetValueType()), pointer.GetValueType());
        }

        /// <summary>
        /// Returns 1 when equal, 4 when left is below right and 32 when above. Signedness matters:
        /// 0x10 against 0xFFFFFFF0 gives 4 unsigned but 32 signed, where the right side reads as
        /// -16.
        /// </summary>
        public static StackValue ComparePointers(StackValue x, StackValue y, bool isUnsigned)
        {
            PointerValue pointer = (x as PointerValue) ?? (PointerValue)y;
            int flags;
            if (pointer.GetTypeCode() == TypeCode.UInt32)
            {
                if (isUnsigned)
                {
                    uint left = x.ToUInt32();
                    uint right = y.ToUInt32();
                    // Equality is tested first, so <= here acts as a strict less-than.
                    flags = left == right ? 1 : (left <= right ? 4 : 32);
                }
                else
                {
                    int left = x.ToInt32();
                    int right = y.ToInt32();
                    flags = left == right ? 1 : (left <= right ? 4 : 32);
                }
            }
            else if (isUnsigned)
            {
                ulong left = x.ToUInt64();
                ulong right = y.ToUInt64();
                flags = left == right ? 1 : (left <= right ? 4 : 32);
            }
            else
            {
                long left = x.ToInt64();
                long right = y.ToInt64();
                flags = left == right ? 1 : (left <= right ? 4 : 32);
            }
            // The flags are returned as an IntValue at either width.
            return new IntValue(flags);
        }

        /// <summary>
        /// Mirrors AddPointer with subtraction, and the result is again a pointer address, not an
        /// element count. For example, unsigned 0x10 - 0x20 throws when checked and gives
        /// 0xFFFFFFF0 at 32 bits when unchecked.
        /// </summary>
        public static unsafe StackValue SubtractPointer(StackValue x, StackValue y, bool checkOverflow, bool isUnsigned)
        {
            PointerValue pointer = (x as PointerValue) ?? (PointerValue)y;
            IntPtr address;
            if (pointer.GetTypeCode() == TypeCode.UInt32)
            {
                int difference;
                if (isUnsigned)
                {
                    uint left = x.ToUInt32();
                    uint right = y.ToUInt32();
                    difference = (int)(checkOverflow ? checked(left - right) : left - right);
                }
                else
                {
                    int left = x.ToInt32();
                    int right = y.ToInt32();
                    difference = checkOverflow ? checked(left - right) : left - right;
                }
                address = new IntPtr(difference);
            }
            else
            {
                long difference;
                if (isUnsigned)
                {
                    ulong left = x.ToUInt64();
                    ulong right = y.ToUInt64();
                    difference = (long)(checkOverflow ? checked(left - right) : left - right);
                }
                else
                {
                    long left = x.ToInt64();
                    long right = y.ToInt64();
                    difference = checkOverflow ? checked(left - right) : left - right;
                }
                address = new IntPtr(difference);
            }
            void* raw = address.ToPointer();
            return new PointerValue(Pointer.Box(raw, pointer.GetValueType()), pointer.GetValueType());
        }

        /// <summary>
        /// A null box maps to address zero. The mirror width follows the process pointer size:
        /// IntValue for 4 bytes, LongValue otherwise.
        /// </summary>
        private static unsafe StackValue WrapBoxed(object value)
        {
            // Pointer.Unbox needs a System.Reflection.Pointer box and throws ArgumentException for
            // any other object.
            IntPtr address = value != null ? new IntPtr(Pointer.Unbox(value)) : IntPtr.Zero;
            if (IntPtr.Size == 4)
            {
                return new IntValue(address.ToInt32());
            }
            return new LongValue(address.ToInt64());
        }

        public override double ToDouble()
        {
            return innerValue.ToDouble();
        }

        public override byte ToByte()
        {
            return innerValue.ToByte();
        }

        public override float ToSingle()
        {
            return innerValue.ToSingle();
        }

        /// <summary>
        /// Returns the box itself, not the integer mirror.
        /// </summary>
        public override object GetValue()
        {
            return boxedValue;
        }

        public override ulong ToUInt64()
        {
            return innerValue.ToUInt64();
        }

        /// <summary>
        /// Both fields are replaced together, so later conversions see the new address.
        /// </summary>
        public override void SetValue(object value)
        {
            boxedValue = value;
            innerValue = WrapBoxed(value);
        }

        public override uint ToUInt32()
        {
            return innerValue.ToUInt32();
        }

        public override IntPtr ToIntPtr()
        {
            return innerValue.ToIntPtr();
        }

        public override unsafe void* ToPointer()
        {
            // A null box stands for address zero (see WrapBoxed).
            return boxedValue != null ? Pointer.Unbox(boxedValue) : null;
        }

        public override object ConvertTo(Type type, bool checkOverflow)
        {
            return innerValue.ConvertTo(type, checkOverflow);
        }

        public override sbyte ToSByte()
        {
            return innerValue.ToSByte();
        }
    }

    private sealed partial class StructValue : AccessorBase
    {
        private object fieldValue;

        /// <summary>
        /// Builds a default instance of the runtime type, then copies every instance field, public
        /// and non-public, from the held struct. The copy is shallow: reference-typed fields still
        /// point to the same objects. A null value stays null.
        /// </summary>
        public override StackValue Normalize()
        {
            object copy = null;
            if (fieldValue != null)
            {
                Type type = fieldValue.GetType();
                FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                copy = Activator.CreateInstance(type);
                foreach (FieldInfo field in fields)
                {
                    field.SetValue(copy, field.GetValue(fieldValue));
                }
            }
            return new StructValue(copy);
        }

        public override void SetValue(object value)
        {
            // Accepts only null or a value-type instance; any other object throws
            // ArgumentException.
            if (value != null && !(value is ValueType))
            {
                throw new ArgumentException();
            }
            fieldValue = value;
        }

        public override Type GetValueType()
        {
            // Reports ValueType whatever the concrete struct type is.
            return typeof(ValueType);
        }

        public override object GetValue()
        {
            return fieldValue;
        }
    }

    private sealed partial class ArrayValue : AccessorBase
    {
        private Array elements;

        public override StackValue Normalize()
        {
            // Passes the same array reference to a new ArrayValue; the elements themselves are not
            // copied here.
            return new ArrayValue(elements);
        }

        public override bool ToBoolean()
        {
            // True for any non-null array, including an empty one.
            return elements != null;
        }

        public override Type GetValueType()
        {
            return typeof(Array);
        }

        public override void SetValue(object value)
        {
            // Null is stored as is; a non-array object throws InvalidCastException at the cast.
            elements = (Array)value;
        }

        public override object GetValue()
        {
            return elements;
        }
    }

    /// <summary>
    /// Base for the wrapper values; IsNullValue reports true for every subclass, whatever it wraps.
    /// </summary>
    private abstract class SettableValueBase : AccessorBase
    {
        protected SettableValueBase()
        {
        }

        public override bool IsNullValue()
        {
            return true;
        }
    }

    /// <summary>
    /// Passes field writes, reads, writes and type queries through to another StackValue, so
    /// changes land on that target.
    /// </summary>
    private sealed class ForwardingWrapper : SettableValueBase
    {
        private StackValue forwardTarget;

        public ForwardingWrapper(StackValue target)
        {
            forwardTarget = target;
        }

        public override bool ToBoolean()
        {
            // Truth here means a target is present, not anything about the target's value.
            return forwardTarget != null;
        }

        public override void SetFieldValue(FieldInfo fieldInfo, object target)
        {
            forwardTarget.SetFieldValue(fieldInfo, target);
        }

        public override object GetValue()
        {
            return forwardTarget.GetValue();
        }

        public override void SetValue(object value)
        {
            forwardTarget.SetValue(value);
        }

        public override StackValue Normalize()
        {
            // The new wrapper shares the same target, so writes through either one reach the same
            // StackValue.
            return new ForwardingWrapper(forwardTarget);
        }

        public override Type GetValueType()
        {
            return forwardTarget.GetValueType();
        }
    }

    private sealed partial class FencedValueWrapper : AccessorBase
    {
        private StackValue Inner;

        public override StackValue Normalize()
        {
            // This wrapper cannot be normalized; any attempt throws.
            throw new InvalidOperationException();
        }

        public override void SetValue(object value)
        {
            // A full fence before the write keeps earlier memory operations from moving past it.
            Thread.MemoryBarrier();
            Inner.SetValue(value);
        }

        public override float ToSingle()
        {
            float result = Inner.ToSingle();
            // The fence follows the read, so later memory operations cannot move ahead of it.
            Thread.MemoryBarrier();
            return result;
        }

        public override AccessorBase AsTyped()
        {
            // Returns itself rather than the wrapped value, so callers keep the fenced access.
            return this;
        }
    }
}
