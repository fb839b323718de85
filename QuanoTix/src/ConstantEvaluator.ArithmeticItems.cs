/*
 * Supplies constant-folding arithmetic and conversion for the 32-bit, 64-bit and single-precision
 * items of a constant evaluator. The static operators read both operands through the shared
 * StackItem conversions (ToInt32, ToInt64, ToUInt32, ToUInt64), so either operand may be any item
 * kind. An isUnsigned flag picks whether those bits are read as signed or unsigned, and
 * checkOverflow picks checked arithmetic. Every operator wraps its result in a new item and leaves
 * the operands unchanged. The instance members convert or replace the single stored value, and
 * SetValue can overwrite it in place.
 */
using System;
using System.Security;
using System.Security.Cryptography;

public partial class ConstantEvaluator
{
    private sealed partial class Int32Item : Convertible
    {
        /// <summary>
        /// Converts the stored int to the primitive named by type. When isUnsigned is set, the bits
        /// are first read as uint, so -1 counts as 4294967295. Conversions that can lose range use
        /// checked casts and throw OverflowException instead of wrapping.
        /// </summary>
        public override object ConvertTo(Type type, bool isUnsigned)
        {
            if (type == typeof(IntPtr))
            {
                // With 8-byte pointers every int or uint value fits, so neither branch here can
                // overflow.
                if (IntPtr.Size != 4)
                {
                    IntPtr result;
                    if (isUnsigned)
                    {
                        // An unsigned read zero-extends, so -1 becomes an IntPtr of 4294967295,
                        // not -1.
                        result = new IntPtr((uint)this.intValue);
                    }
                    else
                    {
                        result = new IntPtr(this.intValue);
                    }
                    return result;
                }
                IntPtr result2;
                if (isUnsigned)
                {
                    // The checked block also covers the inner uint cast, so a negative value
                    // throws OverflowException here. Only 0 through int.MaxValue succeed on 4-byte
                    // pointers.
                    checked
                    {
                        result2 = new IntPtr((int)((uint)this.intValue));
                        return result2;
                    }
                }
                result2 = new IntPtr(this.intValue);
                return result2;
            }
            else
            {
                if (type == typeof(UIntPtr))
                {
                    UIntPtr result3;
                    if (isUnsigned)
                    {
                        // A plain uint cast reinterprets the bits, so -1 gives 4294967295.
                        result3 = new UIntPtr((uint)this.intValue);
                    }
                    else
                    {
                        // A signed read cannot hold a negative unsigned pointer, so -5 throws
                        // OverflowException.
                        result3 = new UIntPtr(checked((uint)this.intValue));
                    }
                    return result3;
                }
                // Only the type codes below are handled. Any other, such as Single, Char or
                // Boolean, falls through to the ArgumentException at the end.
                switch (Type.GetTypeCode(type))
                {
                    case TypeCode.SByte:
                    {
                        sbyte result4;
                        if (isUnsigned)
                        {
                            // checked(...) applies to the nested uint cast as well, so a negative
                            // value throws and only 0 to 127 succeed. For example, 200 throws and
                            // 100 passes.
                            result4 = checked((sbyte)((uint)this.intValue));
                        }
                        else
                        {
                            // The signed range -128 to 127 is accepted, and -129 throws.
                            result4 = checked((sbyte)this.intValue);
                        }
                        return result4;
                    }
                    case TypeCode.Byte:
                    {
                        byte result5;
                        if (isUnsigned)
                        {
                            // Because the inner cast is checked too, negatives throw, and values
                            // above 255 throw at the byte cast.
                            result5 = checked((byte)((uint)this.intValue));
                        }
                        else
                        {
                            // -1 throws OverflowException rather than becoming 255.
                            result5 = checked((byte)this.intValue);
                        }
                        return result5;
                    }
                    case TypeCode.Int16:
                    {
                        short result6;
                        if (isUnsigned)
                        {
                            // Accepts 0 to 32767, because a negative value fails at the checked
                            // uint cast.
                            result6 = checked((short)((uint)this.intValue));
                        }
                        else
                        {
                            result6 = checked((short)this.intValue);
                        }
                        return result6;
                    }
                    case TypeCode.UInt16:
                    {
                        ushort result7;
                        if (isUnsigned)
                        {
                            result7 = checked((ushort)((uint)this.intValue));
                        }
                        else
                        {
                            // Negative values throw, so this accepts 0 to 65535.
                            result7 = checked((ushort)this.intValue);
                        }
                        return result7;
                    }
                    case TypeCode.Int32:
                    {
                        int result8;
                        if (isUnsigned)
                        {
                            // A negative value throws at the checked uint cast. Any non-negative
                            // value comes back unchanged.
                            result8 = checked((int)((uint)this.intValue));
                        }
                        else
                        {
                            result8 = this.intValue;
                        }
                        return result8;
                    }
                    case TypeCode.UInt32:
                    {
                        uint result9;
                        if (isUnsigned)
                        {
                            // Reinterprets the bits without a range check, so -1 gives 4294967295.
                            result9 = (uint)this.intValue;
                        }
                        else
                        {
                            // A signed read of a negative value throws, because uint cannot hold
                            // it.
                            result9 = checked((uint)this.intValue);
                        }
                        return result9;
                    }
                    case TypeCode.Int64:
                    {
                        long result10;
                        if (isUnsigned)
                        {
                            // Zero-extends through uint, so -1 gives 4294967295 rather than -1.
                            result10 = (long)((uint)this.intValue);
                        }
                        else
                        {
                            result10 = (long)this.intValue;
                        }
                        return result10;
                    }
                    case TypeCode.UInt64:
                    {
                        ulong result11;
                        if (isUnsigned)
                        {
                            result11 = (ulong)(uint)this.intValue;
                        }
                        else
                        {
                            // Negative values throw. The unsigned branch above instead
                            // zero-extends -1 to 4294967295.
                            result11 = checked((ulong)this.intValue);
                        }
                        return result11;
                    }
                    case TypeCode.Double:
                    {
                        double result12;
                        if (isUnsigned)
                        {
                            // Every uint is exactly representable as a double, so -1 read unsigned
                            // yields 4294967295.0.
                            result12 = (double)((uint)this.intValue);
                        }
                        else
                        {
                            result12 = (double)this.intValue;
                        }
                        return result12;
                    }
                }
                throw new ArgumentException();
            }
        }

        /// <summary>
        /// Integer division that truncates toward zero. A zero divisor throws
        /// DivideByZeroException. In unsigned mode, -2 is read as 4294967294, and divided by 2
        /// gives 2147483647.
        /// </summary>
        public static StackItem Divide(StackItem left, StackItem right, bool isUnsigned)
        {
            int num;
            if (isUnsigned)
            {
                uint n = left.ToUInt32();
                uint m = right.ToUInt32();
                // The uint quotient is stored back into the int's bits, so the item keeps the
                // unsigned bit pattern.
                num = (int)(n / m);
            }
            else
            {
                int m2 = left.ToInt32();
                int num2 = right.ToInt32();
                num = m2 / num2;
            }
            return new Int32Item(num);
        }
    }

    private sealed partial class Int64Item : Convertible
    {
        /// <summary>
        /// The single stored value. Every conversion and operator on this item reads it, and only
        /// SetValue changes it after construction.
        /// </summary>
        private long longValue;

        /// <summary>
        /// The sign flag changes the result for negative operands. With -1 and 10, the unsigned
        /// read gives 18446744073709551615 % 10 = 5, while the signed read gives -1. A zero divisor
        /// throws DivideByZeroException.
        /// </summary>
        public static StackItem Remainder(StackItem left, StackItem right, bool isUnsigned)
        {
            long num2;
            if (isUnsigned)
            {
                ulong n = left.ToUInt64();
                ulong m = right.ToUInt64();
                num2 = (long)(n % m);
            }
            else
            {
                long n4 = left.ToInt64();
                long n5 = right.ToInt64();
                num2 = n4 % n5;
            }
            return new Int64Item(num2);
        }

        /// <summary>
        /// With 4-byte pointers only the low 32 bits are kept. With 8-byte pointers the full bit
        /// pattern is reinterpreted, so -1 becomes ulong.MaxValue.
        /// </summary>
        public override nuint ToUIntPtr()
        {
            UIntPtr result;
            if (UIntPtr.Size == 4)
            {
                result = new UIntPtr((uint)this.longValue);
            }
            else
            {
                result = new UIntPtr((ulong)this.longValue);
            }
            return result;
        }

        /// <summary>
        /// Encodes the outcome as an Int32Item: 4 when equal, 2 when left is greater, 16 when left
        /// is less. The sign flag matters: -1 against 1 yields 2 when read unsigned (ulong.MaxValue
        /// &gt; 1) but 16 when read signed.
        /// </summary>
        public static StackItem Compare(StackItem left, StackItem right, bool isUnsigned)
        {
            int v;
            if (isUnsigned)
            {
                ulong n = left.ToUInt64();
                ulong m = right.ToUInt64();
                if (n == m)
                {
                    v = 4;
                }
                else if (n > m)
                {
                    v = 2;
                }
                else
                {
                    v = 16;
                }
            }
            else
            {
                long n2 = left.ToInt64();
                long n3 = right.ToInt64();
                if (n2 == n3)
                {
                    v = 4;
                }
                else if (n2 > n3)
                {
                    v = 2;
                }
                else
                {
                    v = 16;
                }
            }
            return new Int32Item(v);
        }

        /// <summary>
        /// Truncating 64-bit division. A zero divisor throws DivideByZeroException. The unsigned
        /// quotient is stored back into the long's bits.
        /// </summary>
        public static StackItem Divide(StackItem left, StackItem right, bool isUnsigned)
        {
            long num;
            if (isUnsigned)
            {
                ulong n = left.ToUInt64();
                ulong n2 = right.ToUInt64();
                num = (long)(n / n2);
            }
            else
            {
                long n3 = left.ToInt64();
                long n4 = right.ToInt64();
                num = n3 / n4;
            }
            return new Int64Item(num);
        }

        /// <summary>
        /// Masking the count with 63 keeps it in 0..63, so a count of 65 shifts by 1. The unsigned
        /// branch shifts in zeros and the signed branch copies the sign bit. For -8 shifted by 1,
        /// signed gives -4, while unsigned gives 0x7FFFFFFFFFFFFFFC.
        /// </summary>
        public static StackItem ShiftRight(StackItem left, StackItem right, bool isUnsigned)
        {
            if (isUnsigned)
            {
                ulong n = left.ToUInt64();
                int num = right.ToInt32();
                return new Int64Item((long)(n >> (num & 63)));
            }
            long num3 = left.ToInt64();
            int num4 = right.ToInt32();
            return new Int64Item(num3 >> (num4 & 63));
        }

        /// <summary>
        /// With checkOverflow, results outside the chosen range throw OverflowException. Unsigned 1
        /// - 2 throws, but without the flag it wraps to ulong.MaxValue and is stored as -1.
        /// </summary>
        public static StackItem Subtract(StackItem left, StackItem right, bool checkOverflow, bool isUnsigned)
        {
            long num;
            if (isUnsigned)
            {
                ulong n = left.ToUInt64();
                ulong m = right.ToUInt64();
                ulong difference;
                if (checkOverflow)
                {
                    difference = checked(n - m);
                }
                else
                {
                    difference = n - m;
                }
                num = (long)difference;
            }
            else
            {
                long n2 = left.ToInt64();
                long m2 = right.ToInt64();
                if (checkOverflow)
                {
                    num = checked(n2 - m2);
                }
                else
                {
                    num = n2 - m2;
                }
            }
            return new Int64Item(num);
        }

        /// <summary>
        /// Same overflow rules as Subtract. For example, unsigned 2^32 * 2^32 throws under
        /// checkOverflow, and otherwise wraps to 0.
        /// </summary>
        public static StackItem Multiply(StackItem left, StackItem right, bool checkOverflow, bool isUnsigned)
        {
            long num;
            if (isUnsigned)
            {
                ulong n = left.ToUInt64();
                ulong n2 = right.ToUInt64();
                ulong product;
                if (checkOverflow)
                {
                    product = checked(n * n2);
                }
                else
                {
                    product = n * n2;
                }
                num = (long)product;
            }
            else
            {
                long n3 = left.ToInt64();
                long n4 = right.ToInt64();
                if (checkOverflow)
                {
                    num = checked(n3 * n4);
                }
                else
                {
                    num = n3 * n4;
                }
            }
            return new Int64Item(num);
        }

        /// <summary>
        /// Takes no sign flag, since a left shift produces the same bits for signed and unsigned
        /// operands. The count is masked to 0..63 as in ShiftRight.
        /// </summary>
        public static StackItem ShiftLeft(StackItem left, StackItem right)
        {
            long n = left.ToInt64();
            int num = right.ToInt32();
            return new Int64Item(n << (num & 63));
        }

        public override ulong ToUInt64()
        {
            // Reinterprets the bits, so -1 reads as 18446744073709551615.
            return (ulong)this.longValue;
        }

        public override short ToInt16()
        {
            // The narrowing conversions here and below keep only the low-order bits, so 70000
            // gives 4464.
            return (short)this.longValue;
        }

        public override byte ToByte()
        {
            // Keeps the low 8 bits, so 300 gives 44 and -1 gives 255.
            long n = this.longValue;
            return (byte)n;
        }

        public override sbyte ToSByte()
        {
            return (sbyte)this.longValue;
        }

        /// <summary>
        /// On 4-byte pointers the value is cut to its low 32 bits before wrapping. On 8-byte
        /// pointers it is kept whole.
        /// </summary>
        public override nint ToIntPtr()
        {
            if (IntPtr.Size == 4)
            {
                return new IntPtr((int)this.longValue);
            }
            return new IntPtr(this.longValue);
        }

        public override long ToInt64()
        {
            return this.longValue;
        }

        public override int ToInt32()
        {
            return (int)this.longValue;
        }

        public override char ToChar()
        {
            return (char)this.longValue;
        }

        public override TypeCode GetTypeCode()
        {
            return TypeCode.Int64;
        }

        public override float ToSingle()
        {
            // Implicit conversion to float. Magnitudes above 2^24 may be rounded, so 16777217
            // becomes 16777216.
            return this.longValue;
        }

        public static StackItem BitwiseOr(StackItem left, StackItem right)
        {
            return new Int64Item(left.ToInt64() | right.ToInt64());
        }

        public override ushort ToUInt16()
        {
            return (ushort)this.longValue;
        }

        public override uint ToUInt32()
        {
            return (uint)this.longValue;
        }

        public static StackItem BitwiseAnd(StackItem left, StackItem right)
        {
            return new Int64Item(left.ToInt64() & right.ToInt64());
        }

        /// <summary>
        /// Negating long.MinValue has no positive counterpart. In an unchecked context it wraps
        /// back to long.MinValue.
        /// </summary>
        public static StackItem Negate(StackItem value)
        {
            return new Int64Item(-value.ToInt64());
        }

        public override double ToDouble()
        {
            // Exact only up to 2^53 in magnitude. Larger values round to the nearest representable
            // double.
            return this.longValue;
        }

        /// <summary>
        /// Returns a fresh item with the same value rather than this, so later SetValue calls on
        /// either item do not affect the other.
        /// </summary>
        public override StackItem UnaryPlus()
        {
            return new Int64Item(this.longValue);
        }

        public static StackItem BitwiseXor(StackItem left, StackItem right)
        {
            return new Int64Item(left.ToInt64() ^ right.ToInt64());
        }

        public override void SetValue(object value)
        {
            // Convert.ToInt64 accepts any IConvertible input. It rounds fractional values to the
            // nearest integer, with ties to even, and throws on values out of range.
            this.longValue = Convert.ToInt64(value);
        }

        public override StackItem ToConstantValue()
        {
            // Reinterprets the same 64 bits as ulong, so -1 becomes 18446744073709551615 in the
            // returned UInt64Item.
            return new UInt64Item((ulong)this.longValue);
        }

        public override object GetValue()
        {
            return this.longValue;
        }

        /// <summary>
        /// Uses the same overflow rules as Subtract. For example, signed long.MaxValue + 1 throws
        /// under checkOverflow and otherwise wraps to long.MinValue.
        /// </summary>
        public static StackItem Add(StackItem left, StackItem right, bool checkOverflow, bool isUnsigned)
        {
            long num;
            if (isUnsigned)
            {
                ulong n = left.ToUInt64();
                ulong m = right.ToUInt64();
                ulong sum;
                if (checkOverflow)
                {
                    sum = checked(n + m);
                }
                else
                {
                    sum = n + m;
                }
                num = (long)sum;
            }
            else
            {
                long n2 = left.ToInt64();
                long m2 = right.ToInt64();
                if (checkOverflow)
                {
                    num = checked(n2 + m2);
                }
                else
                {
                    num = n2 + m2;
                }
            }
            return new Int64Item(num);
        }

        public static StackItem BitwiseNot(StackItem value)
        {
            return new Int64Item(~value.ToInt64());
        }

        /// <summary>
        /// Goes through ToIntPtr, so on 4-byte pointers the address is the truncated low 32 bits.
        /// </summary>
        public override unsafe void* ToPointer()
        {
            nint pointer = this.ToIntPtr();
            return pointer.ToPointer();
        }

        public override bool ToBoolean()
        {
            // Any nonzero value, including negatives, counts as true.
            return this.longValue != 0L;
        }
    }

    private sealed partial class SingleItem : Convertible
    {
        /// <summary>
        /// The single stored value read by all conversions below. SetValue replaces it.
        /// </summary>
        private float floatValue;

        public override ushort ToUInt16()
        {
            // Casting float to an integer drops the fraction toward zero, so 3.9f gives 3.
            return (ushort)this.floatValue;
        }

        /// <summary>
        /// The ulong or uint cast is chosen by pointer size, so on 4-byte pointers values above
        /// uint range cannot be represented.
        /// </summary>
        public override nuint ToUIntPtr()
        {
            UIntPtr result;
            if (IntPtr.Size != 4)
            {
                result = new UIntPtr((ulong)this.floatValue);
            }
            else
            {
                result = new UIntPtr((uint)this.floatValue);
            }
            return result;
        }

        public override ulong ToUInt64()
        {
            return (ulong)this.floatValue;
        }

        public override StackItem UnaryPlus()
        {
            // Returns a fresh item holding the same value rather than this instance.
            return new SingleItem(this.floatValue);
        }

        public override float ToSingle()
        {
            return this.floatValue;
        }

        public override void SetValue(object value)
        {
            // Convert.ToSingle accepts any IConvertible input and narrows doubles, so precision
            // beyond float is lost.
            this.floatValue = Convert.ToSingle(value);
        }
    }
}
