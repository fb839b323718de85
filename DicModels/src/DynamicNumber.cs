/*
 * Wraps numbers as stack values: each nested class holds one primitive field and converts it to
 * other numeric, pointer and boolean forms with plain C# casts. The static operators read both
 * operands through those conversions and return a new value, leaving both operands unchanged.
 * Flags from the caller choose whether the bits are read as signed or unsigned and whether
 * overflow throws. Unwrap turns a signed value into an unsigned one with the same bits, and the
 * float operators call it when asked for unsigned input.
 */
using System;

public partial class DynamicNumber {
    private sealed partial class Int32Value : NumericValueBase {
        /// <summary>
        /// Reinterprets the 32 bits as unsigned, so -1 becomes 4294967295 instead of being
        /// range-checked.
        /// </summary>
        public override StackValue Unwrap() {
            return new UInt32Value ((uint)int32Value);
        }
    }

    private sealed partial class Int64Value : NumericValueBase {
        /// <summary>
        /// The only state: every conversion and Clone read it, and SetValue replaces it.
        /// </summary>
        long int64Value;
        public override TypeCode GetTypeCode() { return TypeCode.Int64; }
        public override StackValue Clone() {
            return new Int64Value (int64Value);
        }
        public override object GetValue() {
            return int64Value;
        }
        /// <summary>
        /// Convert.ToInt64 rounds fractional input to even, so 2.5 gives 2, and throws
        /// OverflowException for input outside the long range.
        /// </summary>
        public override void SetValue(object _value) {
            this.int64Value = Convert.ToInt64(_value);
        }
        public override bool ToBoolean() {
            // The cast to ulong makes any nonzero value true, negatives included: -1 becomes
            // 18446744073709551615, which is greater than zero.
            return ((ulong)int64Value>0);
        }
        public override char ToChar() {
            // These narrowing casts keep only the low bits, so 65601 (0x10041) as a char gives 'A'
            // (0x41).
            return (char)int64Value;
        }
        public override sbyte ToSByte() {
            return (sbyte)int64Value;
        }
        public override byte ToByte() {
            return (byte)int64Value;
        }
        public override short ToInt16() {
            return (short)int64Value;
        }
        public override ushort ToUInt16() {
            return (ushort)int64Value;
        }
        public override int ToInt32() {
            return (int)int64Value;
        }
        public override uint ToUInt32() {
            return (uint)int64Value;
        }
        public override long ToInt64() {
            return int64Value;
        }
        public override ulong ToUInt64() {
            return (ulong)int64Value;
        }
        public override float ToSingle() {
            return (float)int64Value;
        }
        public override double ToDouble() {
            return (double)int64Value;
        }
        public override nint ToIntPtr() {
            // In a 32-bit process the value is first cut to its low 32 bits, so 0x100000005 yields
            // 5; in a 64-bit process it passes through whole.
            if (IntPtr.Size==4) return new IntPtr((int)int64Value);
            else return new IntPtr(int64Value);
        }
        public override nuint ToUIntPtr() {
            if (UIntPtr.Size==4) return new UIntPtr(unchecked((uint)(int64Value)));
            else return new UIntPtr((ulong)int64Value);
        }
        /// <summary>
        /// Goes through ToIntPtr, so the pointer gets the same width handling.
        /// </summary>
        public override unsafe void* ToPointer() {
            return (void*)ToIntPtr();
        }
        public override StackValue Unwrap() {
            // Keeps the same 64 bits read as unsigned, so -1 becomes 18446744073709551615.
            return new UInt64Value ((ulong)int64Value);
        }
        public static StackValue Negate (StackValue a) {
            return new Int64Value ((long)(-a.ToInt64()));
        }
        public static StackValue ShiftLeft (StackValue a, StackValue b) {
            // C# uses only the low six bits of the count for a long shift, so a count of 65 shifts
            // by 1.
            return new Int64Value ((long)(a.ToInt64() << (int)b.ToInt32()));
        }
        public static StackValue OnesComplement (StackValue a) {
            return new Int64Value ((long)(~a.ToInt64()));
        }
        public static StackValue Remainder (StackValue a, StackValue b, bool mustBeChecked) {
            // With the flag set, both operands are read as unsigned 64-bit values, so -1 % 10
            // gives 18446744073709551615 % 10 = 5 instead of the signed -1. A zero divisor throws
            // DivideByZeroException on either path.
            if (mustBeChecked) {
                ulong na=a.ToUInt64(),nb=b.ToUInt64();
                return new Int64Value ((long)(na%nb));
            }
            long aa=a.ToInt64(),ab=b.ToInt64();
            return new Int64Value ((long)(aa%ab));
        }
        public static StackValue BitwiseXor (StackValue a, StackValue b) {
            long aa=a.ToInt64(),ab=b.ToInt64();
            return new Int64Value ((long)(aa^ab));
        }
        public static StackValue BitwiseAnd (StackValue a, StackValue b) {
            long aa=a.ToInt64(),ab=b.ToInt64();
            return new Int64Value ((long)(aa&ab));
        }
        public static StackValue Divide (StackValue a, StackValue b, bool mustBeChecked) {
            // With the flag set, -10 / 3 is computed as 18446744073709551606 / 3 =
            // 6148914691236517202; the signed path gives -3.
            if (mustBeChecked) {
                ulong na=a.ToUInt64(),nb=b.ToUInt64();
                return new Int64Value ((long)(na/nb));
            }
            long aa=a.ToInt64(),ab=b.ToInt64();
            return new Int64Value ((long)(aa/ab));
        }
        public static StackValue Add (StackValue a, StackValue b, bool mustBeChecked, bool mustBeUnsigned) {
            // In the signed checked path, long.MaxValue + 1 throws OverflowException; the
            // unchecked path wraps to long.MinValue.
            if (mustBeUnsigned==false) {
                long aa=a.ToInt64(),ab=b.ToInt64();
                if (mustBeChecked) return new Int64Value ((long)checked(aa+ab));
                else return new Int64Value ((long)(aa+ab));
            } else {
                // The operands are reinterpreted as ulong, so -1 + 1 is read as ulong.MaxValue +
                // 1. That throws when checked and wraps to 0 when unchecked.
                ulong ca=a.ToUInt64(),cb=b.ToUInt64();
                if (mustBeChecked) return new Int64Value ((long)checked(ca+cb));
                else return new Int64Value ((long)(ca+cb));
            }
        }
        public static StackValue ShiftRight (StackValue a, StackValue b, bool mustBeChecked) {
            // With the flag set, this is a zero-filling shift: -8 >> 1 gives 9223372036854775804
            // instead of -4. Both paths mask the count with 63, so 65 shifts by 1.
            if (mustBeChecked) {
                ulong aa=a.ToUInt64();
                int ab=b.ToInt32();
                return new Int64Value ((long)(aa>>(ab&63)));
            }
            long ca=a.ToInt64();
            int cb=b.ToInt32();
            return new Int64Value ((long)(ca>>(cb&63)));
        }
        public static StackValue BitwiseOr (StackValue a, StackValue b) {
            long aa=a.ToInt64(),ab=b.ToInt64();
            return new Int64Value ((long)(aa|ab));
        }
        public static StackValue Subtract (StackValue a, StackValue b, bool _mustBeChecked, bool _mustBeUnsigned) {
            // With the checked unsigned flags, 3 - 5 throws because the result falls below zero;
            // unchecked, it wraps to 18446744073709551614, which the cast turns back into -2.
            if (_mustBeUnsigned) {
                var _unsignedA=a.ToUInt64(); var _unsignedB=b.ToUInt64();
                if (_mustBeChecked) {
                    return new Int64Value ((long)checked(_unsignedA-_unsignedB));
                } else {
                    return new Int64Value ((long)(_unsignedA-_unsignedB));
                }
            } else {
                var _signedA=a.ToInt64(); var _signedB=b.ToInt64();
                if (_mustBeChecked) {
                    return new Int64Value ((long)checked(_signedA-_signedB));
                } else {
                    return new Int64Value ((long)(_signedA-_signedB));
                }
            }
        }
        public static StackValue Compare (StackValue a, StackValue b, bool _mustBeUnsigned) {
            // Returns 2 for equal, 16 for greater and 64 for less. The flag changes the order: -1
            // against 1 gives 16 when unsigned and 64 when signed.
            if (_mustBeUnsigned) {
                ulong _a=a.ToUInt64(); ulong _b=b.ToUInt64();
                if (_a==_b) return new Int32Value (2);
                if (_a>_b) return new Int32Value (16);
                return new Int32Value (64);
            } else {
                long _a=a.ToInt64(); long _b=b.ToInt64();
                if (_a==_b) return new Int32Value (2);
                if (_a>_b) return new Int32Value (16);
                return new Int32Value (64);
            }
        }
        public static StackValue Multiply (StackValue a, StackValue b, bool _mustBeChecked, bool _mustBeUnsigned) {
            // In the checked signed path, long.MaxValue * 2 throws OverflowException; in the
            // unchecked path the product wraps to -2.
            if (_mustBeUnsigned) {
                ulong _unsignedA=a.ToUInt64(), _unsignedB=b.ToUInt64();
                if (_mustBeChecked) return new Int64Value ((long)checked(_unsignedA*_unsignedB));
                else return new Int64Value ((long)(_unsignedA*_unsignedB));
            } else {
                long _signedA=a.ToInt64(), _signedB=b.ToInt64();
                if (_mustBeChecked) return new Int64Value ((long)checked(_signedA*_signedB));
                else return new Int64Value ((long)(_signedA*_signedB));
            }
        }
    }

    private sealed partial class SingleValue : NumericValueBase {
        /// <summary>
        /// The only state, read by every conversion and replaced by SetValue.
        /// </summary>
        float singleValue;
        public override TypeCode GetTypeCode() { return TypeCode.Single; }
        public override Type GetClrType() {
            return typeof(float);
        }
        public override StackValue Clone() {
            return new SingleValue ((float)singleValue);
        }
        public override object GetValue() {
            return singleValue;
        }
        public override void SetValue(object _value) {
            this.singleValue = Convert.ToSingle(_value);
        }
        public override bool ToBoolean() {
            // Convert.ToBoolean returns true for any nonzero value, NaN included.
            return Convert.ToBoolean(singleValue);
        }
        public override char ToChar() {
            // Goes through ushort, the integer type with the same width as char.
            return (char)(ushort)singleValue;
        }
        public override sbyte ToSByte() {
            return (sbyte)singleValue;
        }
        public override byte ToByte() {
            return (byte)singleValue;
        }
        public override short ToInt16() {
            return (short)singleValue;
        }
        public override int ToInt32() {
            return (int)singleValue;
        }
        public override long ToInt64() {
            return (long)singleValue;
        }
        public override ulong ToUInt64() {
            return (ulong)singleValue;
        }
        public override float ToSingle() {
            return (float)singleValue;
        }
        public override double ToDouble() {
            return (double)singleValue;
        }
        public override nint ToIntPtr() {
            // Like the Int64 version, this picks a 32-bit or 64-bit integer cast to match the
            // process pointer size.
            if (IntPtr.Size==4) return new IntPtr((int)singleValue);
            else return new IntPtr((long)singleValue);
        }
        public static StackValue Divide (StackValue a, StackValue b, bool mustBeUnsigned) {
            // With the unsigned flag, each operand is first unwrapped, so an Int64Value of -1
            // enters with the value of its unsigned, same-bits form instead of -1.0. Float
            // division by zero gives infinity or NaN instead of throwing.
            float fa=(mustBeUnsigned?a.Unwrap():a).ToSingle(), fb=(mustBeUnsigned?b.Unwrap():b).ToSingle();
            return new SingleValue (fa/fb);
        }
        public static StackValue Add (StackValue a, StackValue b, bool mustBeChecked, bool mustBeUnsigned) {
            float fa=(mustBeUnsigned?a.Unwrap():a).ToSingle(), fb=(mustBeUnsigned?b.Unwrap():b).ToSingle();
            // Float addition overflows to infinity instead of throwing, whatever the checked flag
            // says.
            if (mustBeChecked) return new SingleValue (fa+fb);
            else return new SingleValue (fa+fb);
        }
        public static StackValue Subtract (StackValue a, StackValue b, bool mustBeChecked, bool mustBeUnsigned) {
            float fa=(mustBeUnsigned?a.Unwrap():a).ToSingle(), fb=(mustBeUnsigned?b.Unwrap():b).ToSingle();
            return new SingleValue (fa-fb);
        }
        public static StackValue Multiply (StackValue a, StackValue b, bool mustBeChecked, bool mustBeUnsigned) {
            // As in Divide, the unsigned flag only changes how each operand is read before the
            // float multiply.
            float fa=(mustBeUnsigned?a.Unwrap():a).ToSingle(), fb=(mustBeUnsigned?b.Unwrap():b).ToSingle();
            return new SingleValue (fa*fb);
        }
    }
}
