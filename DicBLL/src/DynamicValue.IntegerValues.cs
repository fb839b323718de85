/*
 * Two integer wrappers: one holds a 32-bit value in aim, the other a 64-bit value in aja. Each
 * answers typed conversion requests and offers static arithmetic helpers that take StackValue
 * operands. When a helper has an unsigned flag, it reads both operands as uint or ulong bit
 * patterns, computes, and stores the result bits back as a signed number in a new wrapper. Most
 * To* conversions keep only the low bits. ConvertTo instead range-checks with checked casts.
 */
using System;

public partial class DynamicValue
{
    private sealed partial class IntValue : AccessorBase
    {
        /// <summary>
        /// The number is stored as given. Unsigned operations later reinterpret these same bits
        /// rather than a separate field.
        /// </summary>
        public IntValue(int number)
        {
            this.aim = number;
        }

        /// <summary>
        /// The unsigned flag selects how aim is read before conversion. Any type other than IntPtr,
        /// UIntPtr or the listed type codes throws ArgumentException.
        /// </summary>
        public override object ConvertTo(Type type, bool unsigned)
        {
            if (type == typeof(IntPtr))
            {
                // On a 32-bit process both casts are checked, so unsigned mode throws for a
                // negative aim. On 64-bit the uint pattern is widened, so -1 becomes 4294967295.
                if (IntPtr.Size == 4)
                    return new IntPtr(unsigned ? checked((int)checked((uint)aim)) : aim);
                return new IntPtr(unsigned ? (long)(uint)aim : aim);
            }
            if (type == typeof(UIntPtr))
            {
                // Unsigned mode reinterprets the bits, so -1 becomes 4294967295. Signed mode
                // throws OverflowException for a negative aim.
                uint num = unsigned ? (uint)aim : checked((uint)aim);
                return new UIntPtr(num);
            }
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.SByte:
                    // A checked expression checks every cast inside it, including the inner uint
                    // cast. So in unsigned mode here and in the other narrowing cases a negative
                    // aim throws. Signed mode throws when aim is outside the target range, e.g.
                    // 200 for SByte.
                    return unsigned ? checked((SByte)checked((uint)aim)) : checked((SByte)aim);
                case TypeCode.Byte:
                    return unsigned ? checked((byte)(uint)aim) : checked((byte)aim);
                case TypeCode.Int16:
                    return unsigned ? checked((Int16)checked((uint)aim)) : checked((Int16)aim);
                case TypeCode.UInt16:
                    return unsigned ? checked((UInt16)(uint)aim) : checked((UInt16)aim);
                case TypeCode.Int32:
                    return unsigned ? checked((int)checked((uint)aim)) : aim;
                case TypeCode.UInt32:
                    return unsigned ? (uint)aim : checked((uint)aim);
                case TypeCode.Int64:
                    // Unsigned mode zero-extends, so -1 becomes 4294967295. Signed mode
                    // sign-extends, so -1 stays -1.
                    return unsigned ? (Int64)(uint)aim : (Int64)aim;
                case TypeCode.UInt64:
                    // Unsigned mode zero-extends through uint; signed mode throws for a negative aim.
                    return unsigned ? (ulong)(uint)aim : checked((ulong)aim);
                case TypeCode.Double:
                    return unsigned ? (double)(uint)aim : (double)aim;
                default:
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Computes comparison flags rather than a difference: 1 when equal, 4 when the first
        /// operand is smaller, 32 when larger. For -1 and 1, unsigned mode gives 32 because -1
        /// reads as 4294967295, while signed mode gives 4.
        /// </summary>
        public static DynamicValue.StackValue Subtract(DynamicValue.StackValue int1, DynamicValue.StackValue int2, bool unsigned)
        {
            int flags;
            if (unsigned)
            {
                UInt32 num1 = int1.ToUInt32();
                UInt32 num2 = int2.ToUInt32();
                flags = num1 == num2 ? 1 : num1 <= num2 ? 4 : 32;
            }
            else
            {
                int num1 = int1.ToInt32();
                int num2 = int2.ToInt32();
                flags = num1 == num2 ? 1 : num1 <= num2 ? 4 : 32;
            }
            return new DynamicValue.IntValue(flags);
        }

        /// <summary>
        /// Keeps the low 16 bits without a range check, so 70000 becomes 4464.
        /// </summary>
        public override UInt16 ToUInt16()
        {
            int aim = this.aim;
            return (UInt16)aim;
        }

        /// <summary>
        /// In unsigned mode -2 / 2 is 4294967294 / 2 = 2147483647, while signed mode gives -1. A
        /// zero divisor throws DivideByZeroException.
        /// </summary>
        public static DynamicValue.StackValue Divide(DynamicValue.StackValue int1, DynamicValue.StackValue int2, bool unsigned)
        {
            int num;
            if (unsigned)
            {
                num = (int)(int1.ToUInt32() / int2.ToUInt32());
            }
            else
            {
                num = int1.ToInt32() / int2.ToInt32();
            }
            return new DynamicValue.IntValue(num);
        }

        /// <summary>
        /// Reinterprets the bits, so -1 becomes 4294967295.
        /// </summary>
        public override UInt32 ToUInt32()
        {
            DynamicValue.IntValue self = this;
            return (UInt32)self.aim;
        }

        public override Int16 ToInt16()
        {
            int aim = this.aim;
            return (Int16)aim;
        }

        /// <summary>
        /// Returns a new IntValue with the same number, so the caller gets an instance separate
        /// from this one.
        /// </summary>
        public override DynamicValue.StackValue Normalize()
        {
            DynamicValue.IntValue self = this;
            return new DynamicValue.IntValue(self.aim);
        }

        /// <summary>
        /// In unsigned mode -1 % 10 is 4294967295 % 10 = 5. Signed mode gives -1, because the sign
        /// follows the dividend. A zero divisor throws.
        /// </summary>
        public static DynamicValue.StackValue Remainder(DynamicValue.StackValue int1, DynamicValue.StackValue int2, bool unsigned)
        {
            if (unsigned)
            {
                return new DynamicValue.IntValue((int)(int1.ToUInt32() % int2.ToUInt32()));
            }
            int i = int1.ToInt32();
            return new DynamicValue.IntValue(i % int2.ToInt32());
        }

        /// <summary>
        /// Sign-extends, so -1 stays -1.
        /// </summary>
        public override Int64 ToInt64()
        {
            DynamicValue.IntValue self = this;
            return (Int64)self.aim;
        }

        /// <summary>
        /// Produces the unsigned counterpart with the same bits, so -1 becomes a UIntValue of
        /// 4294967295.
        /// </summary>
        public override DynamicValue.StackValue Unwrap()
        {
            return new DynamicValue.UIntValue((uint)aim);
        }

        /// <summary>
        /// Keeps the low 8 bits, so 200 becomes -56.
        /// </summary>
        public override SByte ToSByte()
        {
            DynamicValue.IntValue self = this;
            return (SByte)self.aim;
        }

        /// <summary>
        /// There is no unsigned flag because a bitwise AND gives the same bits either way.
        /// </summary>
        public static DynamicValue.StackValue BitwiseAnd(DynamicValue.StackValue int1, DynamicValue.StackValue int2)
        {
            int num = int1.ToInt32();
            return new DynamicValue.IntValue(num & int2.ToInt32());
        }

        /// <summary>
        /// Keeps the low 16 bits as a UTF-16 code unit.
        /// </summary>
        public override Char ToChar()
        {
            int aim = this.aim;
            return (Char)aim;
        }

        /// <summary>
        /// Only the low five bits of the count are used, so a count of 33 shifts by 1. Unsigned
        /// mode shifts in zeros, so -8 &gt;&gt; 1 gives 2147483644; signed mode copies the sign bit
        /// and gives -4.
        /// </summary>
        public static DynamicValue.StackValue ShiftRight(DynamicValue.StackValue int1, DynamicValue.StackValue int2, bool unsigned)
        {
            if (unsigned)
            {
                UInt32 num1 = int1.ToUInt32();
                int num2 = int2.ToInt32();
                return new DynamicValue.IntValue((int)(num1 >> (num2 & 31)));
            }
            int num3 = int1.ToInt32();
            int num4 = int2.ToInt32();
            return new DynamicValue.IntValue(num3 >> (num4 & 31));
        }

        /// <summary>
        /// Sign-extends aim into the pointer-sized value.
        /// </summary>
        public override IntPtr ToIntPtr()
        {
            int aim = this.aim;
            return new IntPtr(aim);
        }

        /// <summary>
        /// Any nonzero value, including negatives, is true.
        /// </summary>
        public override bool ToBoolean()
        {
            return this.aim != 0;
        }

        public override double ToDouble()
        {
            DynamicValue.IntValue self = this;
            return (double)self.aim;
        }

        /// <summary>
        /// Passes the uint bit pattern, so -1 becomes 4294967295.
        /// </summary>
        public override UIntPtr ToUIntPtr()
        {
            return new UIntPtr((UInt32)this.aim);
        }

        /// <summary>
        /// No checked context here, so negating int.MinValue yields int.MinValue.
        /// </summary>
        public static DynamicValue.StackValue Negate(DynamicValue.StackValue int1)
        {
            int num = int1.ToInt32();
            return new DynamicValue.IntValue(-num);
        }

        /// <summary>
        /// With overflow set, unsigned mode throws when the sum passes 4294967295 (e.g. 4294967295
        /// + 1), and signed mode throws past int.MaxValue. Without it the sum wraps, so the
        /// unsigned case gives 0. The final int cast only reinterprets the bits.
        /// </summary>
        public static DynamicValue.StackValue Add(DynamicValue.StackValue int1, DynamicValue.StackValue int2, bool overflow, bool unsigned)
        {
            if (unsigned)
            {
                UInt32 num1 = int1.ToUInt32();
                UInt32 num2 = int2.ToUInt32();
                return new DynamicValue.IntValue((int)(overflow ? checked(num1 + num2) : num1 + num2));
            }
            int num3 = int1.ToInt32();
            int num4 = int2.ToInt32();
            return new DynamicValue.IntValue(overflow ? checked(num3 + num4) : num3 + num4);
        }
    }

    private sealed partial class LongValue : AccessorBase
    {
        /// <summary>
        /// The 64-bit payload. Unsigned helpers read the same bits as ulong.
        /// </summary>
        private long aja;

        public override Int64 ToInt64()
        {
            DynamicValue.LongValue self = this;
            return self.aja;
        }

        /// <summary>
        /// Values beyond 2^53 in magnitude may round to the nearest representable double.
        /// </summary>
        public override double ToDouble()
        {
            DynamicValue.LongValue self = this;
            return (double)self.aja;
        }

        /// <summary>
        /// Only the low six bits of the count are used, so 64 shifts by 0. There is no unsigned
        /// flag because a left shift gives the same bits either way.
        /// </summary>
        public static DynamicValue.StackValue ShiftLeft(DynamicValue.StackValue int1, DynamicValue.StackValue int2)
        {
            Int64 num1 = int1.ToInt64();
            int num2 = int2.ToInt32();
            int num3 = num2 & 63;
            Int64 num4 = num1 << num3;
            return new DynamicValue.LongValue(num4);
        }

        /// <summary>
        /// The comparison is made as ulong, so negative values also count as true; only 0 is false.
        /// </summary>
        public override bool ToBoolean()
        {
            DynamicValue.LongValue self = this;
            return (UInt64)self.aja > (UInt64)0L;
        }

        /// <summary>
        /// Keeps the low 32 bits, so 4294967296 becomes 0.
        /// </summary>
        public override int ToInt32()
        {
            DynamicValue.LongValue self = this;
            return (int)self.aja;
        }

        /// <summary>
        /// Reports Int64 whatever value is held.
        /// </summary>
        public override TypeCode GetTypeCode()
        {
            return TypeCode.Int64;
        }

        public static DynamicValue.StackValue BitwiseOr(DynamicValue.StackValue int1, DynamicValue.StackValue int2)
        {
            Int64 num1 = int1.ToInt64();
            Int64 num2 = int2.ToInt64();
            Int64 num3 = num1 | num2;
            return new DynamicValue.LongValue(num3);
        }

        /// <summary>
        /// Produces the unsigned counterpart with the same bits, so -1 becomes a ULongValue of
        /// ulong.MaxValue.
        /// </summary>
        public override DynamicValue.StackValue Unwrap()
        {
            return new DynamicValue.ULongValue((UInt64)aja);
        }

        /// <summary>
        /// Keeps the low 8 bits.
        /// </summary>
        public override byte ToByte()
        {
            DynamicValue.LongValue self = this;
            return (byte)self.aja;
        }

        /// <summary>
        /// On a 32-bit process only the low 32 bits are kept, zero-extended, so -1 becomes
        /// 4294967295. On 64-bit the full pattern passes, so -1 becomes 18446744073709551615.
        /// </summary>
        public override UIntPtr ToUIntPtr()
        {
            long aja;
            if (UIntPtr.Size != 4)
            {
                aja = this.aja;
            }
            else
            {
                aja = (UInt32)this.aja;
            }
            return new UIntPtr((UInt64)aja);
        }

        /// <summary>
        /// With overflow set, unsigned mode throws when the second operand is larger, e.g. 1 - 2.
        /// Without it that case wraps to ulong.MaxValue, stored as -1.
        /// </summary>
        public static DynamicValue.StackValue Subtract(DynamicValue.StackValue int1, DynamicValue.StackValue int2, bool overflow, bool unsigned)
        {
            Int64 num;
            if (unsigned)
            {
                UInt64 num1 = int1.ToUInt64();
                UInt64 num2 = int2.ToUInt64();
                UInt64 num3 = overflow ? checked(num1 - num2) : num1 - num2;
                num = (Int64)num3;
            }
            else
            {
                Int64 num1 = int1.ToInt64();
                Int64 num2 = int2.ToInt64();
                num = overflow ? checked(num1 - num2) : num1 - num2;
            }
            return new DynamicValue.LongValue(num);
        }

        /// <summary>
        /// Keeps the low 16 bits.
        /// </summary>
        public override Int16 ToInt16()
        {
            return (Int16)aja;
        }

        /// <summary>
        /// Keeps the low 32 bits.
        /// </summary>
        public override UInt32 ToUInt32()
        {
            DynamicValue.LongValue self = this;
            return (UInt32)self.aja;
        }

        /// <summary>
        /// In unsigned mode -1 % 10 is 18446744073709551615 % 10 = 5, and signed mode gives -1. A
        /// zero divisor throws.
        /// </summary>
        public static DynamicValue.StackValue Remainder(DynamicValue.StackValue int1, DynamicValue.StackValue int2, bool unsigned)
        {
            if (unsigned)
            {
                UInt64 num1 = int1.ToUInt64();
                UInt64 num2 = int2.ToUInt64();
                Int64 num3 = (Int64)(num1 % num2);
                return new DynamicValue.LongValue(num3);
            }
            Int64 num4 = int1.ToInt64();
            Int64 num5 = int2.ToInt64();
            Int64 num6 = num4 % num5;
            return new DynamicValue.LongValue(num6);
        }

        /// <summary>
        /// Keeps the low 16 bits as a UTF-16 code unit.
        /// </summary>
        public override Char ToChar()
        {
            DynamicValue.LongValue self = this;
            return (Char)self.aja;
        }

        /// <summary>
        /// With overflow set, a product past the 64-bit range throws, e.g. 2^32 * 2^32 unsigned or
        /// long.MaxValue * 2 signed. Otherwise only the low 64 bits are kept.
        /// </summary>
        public static DynamicValue.StackValue Multiply(DynamicValue.StackValue int1, DynamicValue.StackValue int2, bool overflow, bool unsigned)
        {
            Int64 num;
            if (unsigned)
            {
                UInt64 num1 = int1.ToUInt64();
                UInt64 num2 = int2.ToUInt64();
                UInt64 num3 = overflow ? checked(num1 * num2) : num1 * num2;
                num = (Int64)num3;
            }
            else
            {
                Int64 num1 = int1.ToInt64();
                Int64 num2 = int2.ToInt64();
                Int64 num3 = overflow ? checked(num1 * num2) : num1 * num2;
                num = num3;
            }
            Int64 num4 = num;
            return new DynamicValue.LongValue(num4);
        }

        /// <summary>
        /// On a 32-bit process the value is cut to its low 32 bits and sign-extended, so 4294967296
        /// becomes 0. On 64-bit the full value passes.
        /// </summary>
        public override IntPtr ToIntPtr()
        {
            long value;
            if (IntPtr.Size == 4)
                value = (int)aja;
            else
                value = aja;
            return new IntPtr(value);
        }

        /// <summary>
        /// In unsigned mode -2 / 2 gives 9223372036854775807. A zero divisor throws, and signed
        /// long.MinValue / -1 throws OverflowException.
        /// </summary>
        public static DynamicValue.StackValue Divide(DynamicValue.StackValue int1, DynamicValue.StackValue int2, bool unsigned)
        {
            if (unsigned)
            {
                UInt64 a = int1.ToUInt64();
                UInt64 b = int2.ToUInt64();
                Int64 num = (Int64)(a / b);
                return new DynamicValue.LongValue(num);
            }
            Int64 num2 = int1.ToInt64();
            Int64 num3 = int2.ToInt64();
            Int64 num4 = num2 / num3;
            return new DynamicValue.LongValue(num4);
        }

        /// <summary>
        /// Keeps the low 8 bits.
        /// </summary>
        public override SByte ToSByte()
        {
            DynamicValue.LongValue self = this;
            return (SByte)self.aja;
        }

        /// <summary>
        /// Flips every bit, so 5 becomes -6.
        /// </summary>
        public static DynamicValue.StackValue OnesComplement(DynamicValue.StackValue int1)
        {
            Int64 num1 = int1.ToInt64();
            Int64 num2 = ~num1;
            return new DynamicValue.LongValue(num2);
        }

        public static DynamicValue.StackValue BitwiseXor(DynamicValue.StackValue int1, DynamicValue.StackValue int2)
        {
            Int64 num1 = int1.ToInt64();
            Int64 num2 = int2.ToInt64();
            Int64 num3 = num1 ^ num2;
            return new DynamicValue.LongValue(num3);
        }

        /// <summary>
        /// Returns the payload boxed as a long.
        /// </summary>
        public override object GetValue()
        {
            DynamicValue.LongValue self = this;
            return self.aja;
        }

        /// <summary>
        /// Convert.ToInt64 accepts any convertible value, e.g. numeric strings. It rounds fractions
        /// to the nearest even integer, so 2.5 gives 2, and throws for values it cannot convert.
        /// </summary>
        public override void SetValue(object value)
        {
            DynamicValue.LongValue self = this;
            Int64 num = Convert.ToInt64(value);
            self.aja = num;
        }

        /// <summary>
        /// Negating long.MinValue outside a checked context yields long.MinValue.
        /// </summary>
        public static DynamicValue.StackValue Negate(DynamicValue.StackValue int1)
        {
            Int64 num1 = int1.ToInt64();
            Int64 num2 = -num1;
            return new DynamicValue.LongValue(num2);
        }

        /// <summary>
        /// Reinterprets the bits, so -1 becomes 18446744073709551615.
        /// </summary>
        public override UInt64 ToUInt64()
        {
            DynamicValue.LongValue self = this;
            return (UInt64)self.aja;
        }
    }
}
