/*
 * Nested helpers model values on an evaluation stack and the signature of a method to be called.
 * MethodSignature reads its calling convention from the low four bits of cgl and exposes the
 * stored return and parameter types. ArgumentConverter pins objects so that their addresses can be
 * passed out, and it releases every pin on Dispose. StackItem supplies default conversions that
 * run GetValue through System.Convert, and Convertible and Int32Item narrow those defaults.
 * Int32Item's static operators read both operands through ToInt32 or ToUInt32, so they accept any
 * StackItem and always yield a new Int32Item.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;

public partial class ConstantEvaluator
{
    private sealed partial class MethodSignature
    {
        public bool IsManagedSignature
        {
            get
            {
                // Only the low four bits count, so a value of 0x21 is treated as 1; the values 0
                // to 5, 9 and 11 report true, and every other value reports false.
                switch ((int)cgl & 0x0F)
                {
                    case 0:
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                    case 9:
                    case 11:
                        return true;
                    default:
                        return false;
                }
            }
        }

        public CallingConvention CallingConvention
        {
            get
            {
                // The same low-nibble mask as IsManagedSignature applies here, but only the values
                // 1 to 4 get their own convention; 0, 5 and every other value fall back to Winapi.
                switch ((int)cgl & 0x0F)
                {
                    case 1:
                        return CallingConvention.Cdecl;
                    case 2:
                        return CallingConvention.StdCall;
                    case 3:
                        return CallingConvention.ThisCall;
                    case 4:
                        return CallingConvention.FastCall;
                    default:
                        return CallingConvention.Winapi;
                }
            }
        }

        public Type ReturnType
        {
            get
            {
                return cgk;
            }
        }

        public Type[] GetParameterTypes()
        {
            // The stored array itself is returned, so a caller that writes into it changes this
            // signature.
            return cgj;
        }
    }

    /// <summary>
    /// Pinned handles stay alive until Dispose, so the converter must outlive every use of an
    /// address that PinObject returned.
    /// </summary>
    private sealed class ArgumentConverter : IDisposable
    {
        private List<GCHandle> mList = new List<GCHandle>();

        public void Dispose()
        {
            // Every handle is freed and the list is then cleared, so a second Dispose finds
            // nothing to free and does no harm.
            List<GCHandle> list = mList;
            checked
            {
                using List<GCHandle>.Enumerator enumerator = list.GetEnumerator();
                GCHandle item;
                while (enumerator.MoveNext())
                {
                    item = enumerator.Current;
                    item.Free();
                }
            }
            mList.Clear();
        }

        public IntPtr PinObject(object Value)
        {
            // GCHandle.Alloc with Pinned throws ArgumentException for objects whose contents are
            // not blittable, and in that case nothing is added to the list.
            GCHandle item = GCHandle.Alloc(Value, GCHandleType.Pinned);
            mList.Add(item);
            return item.AddrOfPinnedObject();
        }
    }

    private abstract partial class StackItem
    {
        public abstract object GetValue();

        public abstract void SetValue(object value);

        public abstract StackItem UnaryPlus();

        /// <summary>
        /// Each To method in this class passes GetValue to System.Convert, so it throws on values
        /// out of range, for example ToByte on a boxed 300 throws OverflowException.
        /// </summary>
        public virtual bool ToBoolean()
        {
            return Convert.ToBoolean(GetValue());
        }

        public virtual double ToDouble()
        {
            return Convert.ToDouble(GetValue());
        }

        public virtual sbyte ToSByte()
        {
            return Convert.ToSByte(GetValue());
        }

        public virtual TypeCode GetTypeCode()
        {
            throw new InvalidOperationException();
        }

        public virtual int ToInt32()
        {
            return Convert.ToInt32(GetValue());
        }

        public virtual ulong ToUInt64()
        {
            return Convert.ToUInt64(GetValue());
        }

        /// <summary>
        /// The base answer is false whatever the value holds; a subclass has to override this to
        /// report a real test.
        /// </summary>
        public virtual bool IsNonZero()
        {
            return false;
        }

        public virtual float ToSingle()
        {
            return Convert.ToSingle(GetValue());
        }

        public virtual unsafe void* ToPointer()
        {
            throw new InvalidOperationException();
        }

        public virtual long ToInt64()
        {
            return Convert.ToInt64(GetValue());
        }

        public virtual uint ToUInt32()
        {
            return Convert.ToUInt32(GetValue());
        }

        public override string ToString()
        {
            // The null check keeps a null value as null, because Convert.ToString would turn null
            // into an empty string.
            object value = GetValue();
            if (value == null)
            {
                return null;
            }
            return Convert.ToString(value);
        }

        public virtual Convertible ToNullConstantValue()
        {
            throw new InvalidOperationException();
        }

        public virtual byte ToByte()
        {
            return Convert.ToByte(GetValue());
        }

        public virtual ushort ToUInt16()
        {
            return Convert.ToUInt16(GetValue());
        }

        public virtual StackItem ToConstantValue()
        {
            return this;
        }

        public virtual object ConvertTo(Type type, bool IProvider)
        {
            throw new InvalidOperationException();
        }

        public virtual Type GetValueType()
        {
            throw new InvalidOperationException();
        }

        public virtual void SetField(FieldInfo field, object value)
        {
            // The field is set on whatever GetValue returns; FieldInfo.SetValue ignores the target
            // when the field is static.
            object target = GetValue();
            field.SetValue(target, value);
        }

        public virtual char ToChar()
        {
            return Convert.ToChar(GetValue());
        }

        public virtual short ToInt16()
        {
            object value = GetValue();
            return Convert.ToInt16(value);
        }
    }

    private abstract class Convertible : StackItem
    {
        protected Convertible()
        {
        }

        public override TypeCode GetTypeCode()
        {
            // Empty marks a convertible with no fixed type. Subclasses that hold a real value
            // override it, as Int32Item does with Int32.
            return TypeCode.Empty;
        }

        /// <summary>
        /// Only Convertible items answer here; any other StackItem throws from the base version.
        /// </summary>
        public override Convertible ToNullConstantValue()
        {
            return this;
        }
    }

    private sealed partial class Int32Item : Convertible
    {
        private int value;

        /// <summary>
        /// The narrowing overrides cast the bits instead of calling Convert, so they wrap and never
        /// throw: 300 gives 44 as a byte and -1 gives 65535 as a ushort.
        /// </summary>
        public override char ToChar()
        {
            return (char)value;
        }

        public override ushort ToUInt16()
        {
            return (ushort)value;
        }

        public override ulong ToUInt64()
        {
            // The cast to uint zero-extends, so -1 becomes 4294967295 rather than -1 as a ulong.
            return (uint)value;
        }

        public override object GetValue()
        {
            return value;
        }

        public override long ToInt64()
        {
            return value;
        }

        public static StackItem ShiftLeft(StackItem left, StackItem right)
        {
            int num = left.ToInt32();
            int shift = right.ToInt32();
            // The count is masked to 0..31, so shifting 1 by 33 shifts by 1 and gives 2.
            return new Int32Item(num << (shift & 31));
        }

        public override UIntPtr ToUIntPtr()
        {
            // The value goes through uint, so -1 becomes 0xFFFFFFFF; ToIntPtr keeps the sign
            // instead.
            return new UIntPtr((uint)value);
        }

        public override TypeCode GetTypeCode()
        {
            return TypeCode.Int32;
        }

        public override StackItem UnaryPlus()
        {
            // A new item is returned, so a later SetValue on the result leaves this item
            // unchanged.
            return new Int32Item(value);
        }

        public static StackItem Modulo(StackItem left, StackItem right, bool unsigned)
        {
            if (unsigned)
            {
                // With unsigned set, both operands are read as bit patterns: -1 becomes
                // 4294967295, and 4294967295 % 10 gives 5, while the signed branch gives -1 % 10 =
                // -1. In both branches a zero divisor throws DivideByZeroException.
                uint num = left.ToUInt32();
                uint divisor = right.ToUInt32();
                return new Int32Item((int)(num % divisor));
            }
            else
            {
                int num = left.ToInt32();
                int divisor = right.ToInt32();
                return new Int32Item(num % divisor);
            }
        }

        public static StackItem Negate(StackItem value)
        {
            int num = value.ToInt32();
            // Negating int.MinValue outside a checked context wraps back to int.MinValue.
            return new Int32Item(-num);
        }

        public static StackItem OnesComplement(StackItem value)
        {
            int num = value.ToInt32();
            return new Int32Item(~num);
        }

        public override sbyte ToSByte()
        {
            return (sbyte)value;
        }

        public override float ToSingle()
        {
            // Above 2^24 a float cannot hold every int, so 16777217 becomes 16777216.
            return value;
        }

        public override void SetValue(object newValue)
        {
            // Convert.ToInt32 rounds a fractional value half to even, so 2.5 becomes 2, and it
            // throws OverflowException for values beyond the int range.
            value = Convert.ToInt32(newValue);
        }

        public override bool ToBoolean()
        {
            return value != 0;
        }

        public override short ToInt16()
        {
            return (short)value;
        }

        public static StackItem Xor(StackItem left, StackItem right)
        {
            int num = left.ToInt32();
            int other = right.ToInt32();
            return new Int32Item(num ^ other);
        }

        public override uint ToUInt32()
        {
            return (uint)value;
        }

        public override int ToInt32()
        {
            return value;
        }

        public static StackItem Or(StackItem left, StackItem right)
        {
            int num = left.ToInt32();
            int other = right.ToInt32();
            return new Int32Item(num | other);
        }

        public static StackItem Multiply(StackItem left, StackItem right, bool checkOverflow, bool unsigned)
        {
            int result;
            if (unsigned)
            {
                uint num = left.ToUInt32();
                uint other = right.ToUInt32();
                // Only the multiplication sits inside checked, so 65536 * 65536 overflows uint and
                // throws. The cast to int outside it just reinterprets the bits of a result that
                // fits, so 3000000000 becomes -1294967296.
                if (checkOverflow)
                {
                    result = (int)checked(num * other);
                }
                else
                {
                    result = (int)(num * other);
                }
            }
            else
            {
                int num = left.ToInt32();
                int other = right.ToInt32();
                if (checkOverflow)
                {
                    result = checked(num * other);
                }
                else
                {
                    result = num * other;
                }
            }
            return new Int32Item(result);
        }

        public static StackItem Add(StackItem left, StackItem right, bool checkOverflow, bool unsigned)
        {
            int result;
            if (unsigned)
            {
                uint num = left.ToUInt32();
                uint other = right.ToUInt32();
                if (checkOverflow)
                {
                    // Unsigned overflow throws only when checkOverflow is set; otherwise
                    // 4294967295 + 1 wraps to 0.
                    result = (int)checked(num + other);
                }
                else
                {
                    result = (int)(num + other);
                }
            }
            else
            {
                int num = left.ToInt32();
                int other = right.ToInt32();
                if (checkOverflow)
                {
                    // With checkOverflow set, int.MaxValue + 1 throws OverflowException; without
                    // it the sum wraps to int.MinValue.
                    result = checked(num + other);
                }
                else
                {
                    result = num + other;
                }
            }
            return new Int32Item(result);
        }

        public override StackItem ToConstantValue()
        {
            return new UInt32Item((uint)value);
        }

        public override double ToDouble()
        {
            return value;
        }

        public static StackItem Maximum(StackItem left, StackItem right, bool unsigned)
        {
            // The result is a comparison code rather than either operand: 4 when the operands are
            // equal, 16 when left is below right, and 2 when left is above right.
            int flags;
            if (unsigned)
            {
                // Compared unsigned, -1 reads as 4294967295, so -1 against 1 gives 2 here but 16
                // in the signed branch.
                uint num = left.ToUInt32();
                uint other = right.ToUInt32();
                if (num == other)
                {
                    flags = 4;
                }
                else if (num <= other)
                {
                    flags = 16;
                }
                else
                {
                    flags = 2;
                }
            }
            else
            {
                int num = left.ToInt32();
                int other = right.ToInt32();
                if (num == other)
                {
                    flags = 4;
                }
                else if (num <= other)
                {
                    flags = 16;
                }
                else
                {
                    flags = 2;
                }
            }
            return new Int32Item(flags);
        }

        public static StackItem ShiftRight(StackItem left, StackItem right, bool unsigned)
        {
            if (unsigned)
            {
                // The unsigned branch shifts zeros in from the left, so 0xFFFFFFF8 >> 1 gives
                // 2147483644. The signed branch copies the sign bit, so -8 >> 1 gives -4.
                uint num = left.ToUInt32();
                int shift = right.ToInt32();
                return new Int32Item((int)(num >> (shift & 31)));
            }
            else
            {
                int num = left.ToInt32();
                int shift = right.ToInt32();
                return new Int32Item(num >> (shift & 31));
            }
        }

        public static StackItem Subtract(StackItem left, StackItem right, bool checkOverflow, bool unsigned)
        {
            int result;
            if (unsigned)
            {
                uint num = left.ToUInt32();
                uint other = right.ToUInt32();
                if (checkOverflow)
                {
                    // When checkOverflow is set, 1 - 2 in unsigned throws; otherwise it wraps to
                    // 0xFFFFFFFF and is stored as -1.
                    result = (int)checked(num - other);
                }
                else
                {
                    result = (int)(num - other);
                }
            }
            else
            {
                int num = left.ToInt32();
                int other = right.ToInt32();
                if (checkOverflow)
                {
                    result = checked(num - other);
                }
                else
                {
                    result = num - other;
                }
            }
            return new Int32Item(result);
        }

        public override IntPtr ToIntPtr()
        {
            // On a 64-bit process the value is sign-extended, so -1 stays -1 as a pointer-sized
            // integer.
            return new IntPtr(value);
        }

        public static StackItem And(StackItem left, StackItem right)
        {
            int num = left.ToInt32();
            int other = right.ToInt32();
            return new Int32Item(num & other);
        }

        public override byte ToByte()
        {
            return (byte)value;
        }
    }
}
