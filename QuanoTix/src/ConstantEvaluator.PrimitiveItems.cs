/*
 * Wraps constant and pointer values in stack items. Each item can return its value as an object,
 * report its CLR type and convert to other integer widths. Narrowing conversions use plain C#
 * casts, so in the default unchecked context they keep the low bits and wrap. SetValue goes
 * through Convert instead, which throws on out-of-range or unconvertible input. UnaryPlus builds a
 * new item of the same type with the same value. Two static helpers encode a comparison as an
 * Int32Item: CompareValuesStrict gives 4 for equal, 16 when the left side is smaller and 2 when it
 * is larger, and CompareValues reuses those codes for object identity and nullness.
 */
using System;
using System.Reflection;

public partial class ConstantEvaluator {

    private sealed partial class UInt16Item : StackItem {

        public override int ToInt32() {
            return ushortValue;
        }

        public override uint ToUInt32() {
            return ushortValue;
        }

        public override short ToInt16() {
            // Values above 32767 wrap to negative, so 65535 becomes -1.
            return (short)ushortValue;
        }

        public override void SetValue(object value) {
            // Convert.ToUInt16 throws OverflowException for values outside 0..65535, such as -1,
            // rather than wrapping as the casts here do.
            ushortValue = Convert.ToUInt16(value);
        }

        public override Type GetValueType() {
            return typeof(ushort);
        }

        public override ushort ToUInt16() {
            return ushortValue;
        }

        public override StackItem UnaryPlus() {
            // A separate item is returned so that a later SetValue on either one leaves the other
            // unchanged; the type stays ushort.
            return new UInt16Item(ushortValue);
        }

        public override object GetValue() {
            return ushortValue;
        }

        public override sbyte ToSByte() {
            // Only the low 8 bits survive, so 300 (0x12C) becomes 44.
            return (sbyte)ushortValue;
        }

        public UInt16Item(ushort value) {
            ushortValue = value;
        }
    }

    private sealed partial class BoolItem : StackItem {
        private bool boolValue;

        public override object GetValue() {
            return boolValue;
        }

        public override Convertible ToNullConstantValue() {
            // The flag becomes an Int32Item holding 1 or 0 by way of ToInt32.
            return new Int32Item(ToInt32());
        }

        public override StackItem UnaryPlus() {
            return new BoolItem(boolValue);
        }

        public override Type GetValueType() {
            return typeof(bool);
        }

        public override void SetValue(object value) {
            // Convert.ToBoolean treats any nonzero number as true and parses only the strings True
            // and False, ignoring case.
            boolValue = Convert.ToBoolean(value);
        }

        public override int ToInt32() {
            return boolValue ? 1 : 0;
        }
    }

    private sealed partial class CharItem : StackItem {
        private char charValue;

        public override object GetValue() {
            return charValue;
        }

        public override Convertible ToNullConstantValue() {
            return new Int32Item(ToInt32());
        }

        public override void SetValue(object value) {
            // Convert.ToChar throws InvalidCastException for bool, float and double inputs and
            // OverflowException for numbers outside 0..65535.
            charValue = Convert.ToChar(value);
        }

        public override ushort ToUInt16() {
            return charValue;
        }

        public override Type GetValueType() {
            return typeof(char);
        }

        public override short ToInt16() {
            // Code points from U+8000 upward become negative, so U+FFFF gives -1.
            return (short)charValue;
        }

        public override sbyte ToSByte() {
            return (sbyte)charValue;
        }

        public override int ToInt32() {
            return charValue;
        }

        public override StackItem UnaryPlus() {
            return new CharItem(charValue);
        }

        public override byte ToByte() {
            // Only the low byte is kept, so U+0141 gives 0x41.
            return (byte)charValue;
        }

        public override uint ToUInt32() {
            return charValue;
        }
    }

    private sealed partial class ByteItem : StackItem {
        private byte byteValue;

        public override object GetValue() {
            return byteValue;
        }

        public override Convertible ToNullConstantValue() {
            return new Int32Item(ToInt32());
        }

        public override sbyte ToSByte() {
            // Bytes 128..255 become negative, so 200 gives -56.
            return (sbyte)byteValue;
        }

        public override int ToInt32() {
            return byteValue;
        }

        public override uint ToUInt32() {
            return byteValue;
        }

        public override ushort ToUInt16() {
            return byteValue;
        }

        public override short ToInt16() {
            return byteValue;
        }

        public override void SetValue(object value) {
            byteValue = Convert.ToByte(value);
        }

        public override byte ToByte() {
            return byteValue;
        }

        public override StackItem UnaryPlus() {
            return new ByteItem(byteValue);
        }
    }

    private sealed partial class SByteItem : StackItem {
        private sbyte sbyteValue;

        public override uint ToUInt32() {
            // The value is sign-extended before the bits are reinterpreted, so -1 becomes
            // 4294967295.
            return (uint)sbyteValue;
        }

        public override byte ToByte() {
            // -1 becomes 255.
            return (byte)sbyteValue;
        }

        public override Convertible ToNullConstantValue() {
            return new Int32Item(ToInt32());
        }

        public override StackItem UnaryPlus() {
            return new SByteItem(sbyteValue);
        }

        public override Type GetValueType() {
            return typeof(sbyte);
        }

        public override ushort ToUInt16() {
            // -1 becomes 65535.
            return (ushort)sbyteValue;
        }

        public override sbyte ToSByte() {
            return sbyteValue;
        }

        public override int ToInt32() {
            return sbyteValue;
        }

        public override void SetValue(object value) {
            sbyteValue = Convert.ToSByte(value);
        }

        public override object GetValue() {
            return sbyteValue;
        }

        public override short ToInt16() {
            return sbyteValue;
        }
    }

    private sealed partial class UInt32Item : StackItem {
        private uint uintValue;

        public override ushort ToUInt16() {
            return (ushort)uintValue;
        }

        public override uint ToUInt32() {
            return uintValue;
        }

        public override Convertible ToNullConstantValue() {
            // ToInt32 reinterprets the bits, so values above int.MaxValue land in the Int32Item as
            // negatives; for example, 4294967295 becomes -1.
            return new Int32Item(ToInt32());
        }

        public override short ToInt16() {
            return (short)uintValue;
        }

        public override StackItem UnaryPlus() {
            return new UInt32Item(uintValue);
        }

        public override object GetValue() {
            return uintValue;
        }

        public override void SetValue(object value) {
            uintValue = Convert.ToUInt32(value);
        }

        public override int ToInt32() {
            return (int)uintValue;
        }

        public override sbyte ToSByte() {
            return (sbyte)uintValue;
        }

        public override Type GetValueType() {
            return typeof(uint);
        }

        public override byte ToByte() {
            return (byte)uintValue;
        }
    }

    private sealed partial class UInt64Item : StackItem {
        private ulong ulongValue;

        public override StackItem UnaryPlus() {
            return new UInt64Item(ulongValue);
        }

        public override byte ToByte() {
            return (byte)ulongValue;
        }

        public override sbyte ToSByte() {
            return (sbyte)ulongValue;
        }

        public override ulong ToUInt64() {
            return ulongValue;
        }

        public override ushort ToUInt16() {
            return (ushort)ulongValue;
        }

        public override Convertible ToNullConstantValue() {
            // The result is an Int64Item rather than an Int32Item, so all 64 bits are kept, but
            // values above long.MaxValue turn negative; for example, ulong.MaxValue becomes -1.
            return new Int64Item(ToInt64());
        }

        public override Type GetValueType() {
            return typeof(ulong);
        }

        public override long ToInt64() {
            return (long)ulongValue;
        }

        public override void SetValue(object value) {
            // Convert.ToUInt64 throws OverflowException for negative inputs.
            ulongValue = Convert.ToUInt64(value);
        }

        public override object GetValue() {
            return ulongValue;
        }

        public override int ToInt32() {
            return (int)ulongValue;
        }

        public override uint ToUInt32() {
            return (uint)ulongValue;
        }

        public override short ToInt16() {
            return (short)ulongValue;
        }
    }

    private sealed partial class ComparisonItem : Convertible {
        /// <summary>
        /// Holds whatever object SetValue received, which may be null.
        /// </summary>
        private object value;

        public override object GetValue() {
            return value;
        }

        public override bool ToBoolean() {
            // Only nullness counts here, so any non-null object, even a boxed false or 0, reads as
            // true.
            return value != null;
        }

        public override TypeCode GetTypeCode() {
            return TypeCode.Object;
        }

        public override void SetValue(object value) {
            this.value = value;
        }

        public override StackItem UnaryPlus() {
            return new ComparisonItem(value);
        }

        /// <summary>
        /// Uses == on object, which compares identity. The result is 4 when both values are the
        /// same object or both are null. Otherwise it is 16 when the right value is non-null and 2
        /// when only the left value is. For example, two items that each box the number 5 on their
        /// own give 16.
        /// </summary>
        public static StackItem CompareValues(StackItem left, StackItem right) {
            object leftValue = left.GetValue();
            object rightValue = right.GetValue();
            int result;
            if (leftValue == rightValue) {
                result = 4;
            }
            else if (rightValue != null) {
                result = 16;
            }
            else {
                result = 2;
            }
            return new Int32Item(result);
        }
    }

    private sealed partial class ComparisonFactory : Convertible {
        /// <summary>
        /// Holds the address as the Int32Item or Int64Item that WrapObject built, and every integer
        /// conversion below reads from it.
        /// </summary>
        private StackItem inner;
        /// <summary>
        /// GetValueType returns this, and UnaryPlus passes it on to the copy; SetValue leaves it
        /// unchanged.
        /// </summary>
        private Type valueType;
        /// <summary>
        /// The object last passed to SetValue, kept so that GetValue can return it and ToPointer
        /// can unbox it.
        /// </summary>
        private object payload;

        public static StackItem CompareValuesStrict(StackItem left, StackItem right, bool isUnsigned) {
            // At least one operand must be a ComparisonFactory. The left one is used if it is one;
            // otherwise the cast of the right one throws InvalidCastException. That operand's
            // GetTypeCode picks a 32- or 64-bit comparison, and isUnsigned picks how both sides
            // are read.
            ComparisonFactory pointer = left as ComparisonFactory ?? (ComparisonFactory)right;
            int result;
            if (pointer.GetTypeCode() == TypeCode.UInt32) {
                if (isUnsigned) {
                    uint leftValue = left.ToUInt32();
                    uint rightValue = right.ToUInt32();
                    // For example, 0xFFFFFFFF against 0x20 gives 2 here but 16 in the signed
                    // branch, where it reads as -1.
                    result = leftValue == rightValue ? 4 : (leftValue <= rightValue ? 16 : 2);
                }
                else {
                    int leftValue = left.ToInt32();
                    int rightValue = right.ToInt32();
                    result = leftValue == rightValue ? 4 : (leftValue <= rightValue ? 16 : 2);
                }
            }
            else if (isUnsigned) {
                // In a 64-bit process both sides are read at full width, so the other operand must
                // convert through ToUInt64 or ToInt64.
                ulong leftValue = left.ToUInt64();
                ulong rightValue = right.ToUInt64();
                result = leftValue == rightValue ? 4 : (leftValue <= rightValue ? 16 : 2);
            }
            else {
                long leftValue = left.ToInt64();
                long rightValue = right.ToInt64();
                result = leftValue == rightValue ? 4 : (leftValue <= rightValue ? 16 : 2);
            }
            return new Int32Item(result);
        }

        public override TypeCode GetTypeCode() {
            // Follows the process pointer size: a 4-byte size gives UInt32, and any other size
            // gives UInt64.
            if (IntPtr.Size != 4) {
                return TypeCode.UInt64;
            }
            return TypeCode.UInt32;
        }

        public override sbyte ToSByte() {
            return inner.ToSByte();
        }

        public override byte ToByte() {
            return inner.ToByte();
        }

        public override ushort ToUInt16() {
            return inner.ToUInt16();
        }

        public override int ToInt32() {
            return inner.ToInt32();
        }

        public override void SetValue(object value) {
            payload = value;
            // The address is worked out once here and cached in inner, so the conversions never
            // unbox the payload themselves.
            inner = WrapObject(value);
        }

        public override short ToInt16() {
            return inner.ToInt16();
        }

        public override long ToInt64() {
            return inner.ToInt64();
        }

        public override StackItem UnaryPlus() {
            // Builds a new wrapper from the same payload and type instead of sharing this item's
            // state.
            return new ComparisonFactory(payload, valueType);
        }

        public override object GetValue() {
            // Returns the stored Pointer object, not the address; AsIntPtr and the integer
            // conversions give the number.
            return payload;
        }

        public override uint ToUInt32() {
            return inner.ToUInt32();
        }

        public override Type GetValueType() {
            return valueType;
        }

        /// <summary>
        /// A null payload is a zero pointer; any other payload must be a System.Reflection.Pointer,
        /// or Pointer.Unbox throws.
        /// </summary>
        public unsafe override void* ToPointer() {
            return payload != null ? Pointer.Unbox(payload) : null;
        }

        public override bool ToBoolean() {
            // The address decides, so a zero pointer reads as false.
            return inner.ToBoolean();
        }

        public override nint AsIntPtr() {
            // Both pointer-sized views come from the cached address item.
            return inner.ToIntPtr();
        }

        public override nuint AsUIntPtr() {
            return inner.ToUIntPtr();
        }

        private unsafe static StackItem WrapObject(object value) {
            // Pointer.Unbox throws ArgumentException for anything that is not a
            // System.Reflection.Pointer.
            IntPtr pointer = value != null ? new IntPtr(Pointer.Unbox(value)) : IntPtr.Zero;
            // IntPtr.ToInt32 throws OverflowException for an address that does not fit in 32 bits,
            // so it is called only when pointers are 4 bytes wide.
            if (IntPtr.Size == 4) {
                return new Int32Item(pointer.ToInt32());
            }
            return new Int64Item(pointer.ToInt64());
        }

        public override float ToSingle() {
            // Like the other conversions, this reads from the address item that SetValue built.
            return inner.ToSingle();
        }
    }
}
