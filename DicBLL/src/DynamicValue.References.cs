using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;

public partial class DynamicValue {
    private sealed partial class FencedValueWrapper : DynamicValue.AccessorBase {
        public override bool IsNullValue() {
            return Inner.IsNullValue();
        }
        public override double ToDouble() {
            double result = Inner.ToDouble();
            // The fence comes after the read, so no later memory access can move ahead of it.
            // Every numeric read and GetValue in this wrapper follows that order.
            Thread.MemoryBarrier();
            return result;
        }
        public override long ToInt64() {
            long result = Inner.ToInt64();
            Thread.MemoryBarrier();
            return result;
        }
        public override byte ToByte() {
            byte result = Inner.ToByte();
            Thread.MemoryBarrier();
            return result;
        }
        public override ulong ToUInt64() {
            ulong result = Inner.ToUInt64();
            Thread.MemoryBarrier();
            return result;
        }
        public override short ToInt16() {
            short result = Inner.ToInt16();
            Thread.MemoryBarrier();
            return result;
        }
        public override bool ToBoolean() {
            bool result = Inner.ToBoolean();
            Thread.MemoryBarrier();
            return result;
        }
        public override uint ToUInt32() {
            uint result = Inner.ToUInt32();
            Thread.MemoryBarrier();
            return result;
        }
        public override ushort ToUInt16() {
            ushort result = Inner.ToUInt16();
            Thread.MemoryBarrier();
            return result;
        }
        public override Type GetValueType() {
            return Inner.GetValueType();
        }
        public override void SetFieldValue(FieldInfo field, object value) {
            // Here the fence comes before the write, so earlier memory accesses are complete
            // before the field changes. This mirrors the read side, where the fence follows the
            // read.
            Thread.MemoryBarrier();
            Inner.SetFieldValue(field, value);
        }
        public override TypeCode GetTypeCode() {
            return Inner.GetTypeCode();
        }
        public override sbyte ToSByte() {
            sbyte result = Inner.ToSByte();
            Thread.MemoryBarrier();
            return result;
        }
        public override int ToInt32() {
            int result = Inner.ToInt32();
            Thread.MemoryBarrier();
            return result;
        }
        public override object GetValue() {
            object result = Inner.GetValue();
            Thread.MemoryBarrier();
            return result;
        }
        public FencedValueWrapper(DynamicValue.StackValue inner) { Inner = inner; }
    }
    private sealed partial class TypedOperands : DynamicValue.SettableValueBase {
        private DynamicValue.StackValue First;
        private DynamicValue.StackValue Second;
        /// <summary>
        /// Normalize builds a new wrapper around the same two operands. The stack values themselves
        /// are shared, not cloned.
        /// </summary>
        public override DynamicValue.StackValue Normalize() { return new DynamicValue.TypedOperands(Second, this.First); }
        public override bool ToBoolean() { return Second != (DynamicValue.StackValue) null; }
        /// <summary>
        /// Second is written first, then its stored value is copied into First. This way both hold
        /// the value in Second's representation, not the raw argument.
        /// </summary>
        public override void SetValue(object value) { Second.SetValue(value); First.SetValue(Second.GetValue()); }
        public override object GetValue() { return Second.GetValue(); }
        public override Type GetValueType() { return Second.GetValueType(); }
    }
    private sealed class FieldStore : DynamicValue.SettableValueBase {
        private DynamicValue.StackValue Target;
        private FieldInfo Field;
        public override object GetValue() {
            object target;
            // When the target is a pointer to a struct, the struct is copied out of native memory
            // with PtrToStructure before the field is read. The result reflects memory at the
            // moment of the call, not a live view.
            if (Target.GetValueType().IsPointer && Field.DeclaringType.IsValueType)
                target = Marshal.PtrToStructure(Target.GetIntPtr(), Field.DeclaringType);
            else
                target = Target.GetValue();
            return Field.GetValue(target);
        }
        public override void SetValue(object value) {
            Target.SetFieldValue(Field, value);
        }
        /// <summary>
        /// The new FieldStore shares the same target and field, so writes through either one reach
        /// the same storage.
        /// </summary>
        public override DynamicValue.StackValue Normalize() { return new DynamicValue.FieldStore(Field, this.Target); }
        public override Type GetValueType() { return this.Field.FieldType; }
        public FieldStore(FieldInfo field, DynamicValue.StackValue target) {
            this.Field = field;
            this.Target = target;
        }
    }
    private sealed class ArrayElementStore : DynamicValue.SettableValueBase {
        private int Index;
        private Array Array;
        public override DynamicValue.StackValue Normalize() { return new DynamicValue.ArrayElementStore(this.Array, Index); }
        public override void SetValue(object value) {
            // Array.SetValue does not widen or narrow primitives, so the value is first converted
            // to the element's own type. Convert throws OverflowException when it does not fit.
            // For example, 300 into a byte[] throws instead of wrapping. Other element types are
            // passed through unconverted.
            TypeCode elementCode = Type.GetTypeCode(Array.GetType().GetElementType());
            switch (elementCode) {
                case TypeCode.Byte: value = System.Convert.ToByte(value); break;
                case TypeCode.Char: value = System.Convert.ToChar(value); break;
                case TypeCode.Int16: value = System.Convert.ToInt16(value); break;
                case TypeCode.UInt16: value = System.Convert.ToUInt16(value); break;
                case TypeCode.Int32: value = System.Convert.ToInt32(value); break;
                case TypeCode.UInt32: value = System.Convert.ToUInt32(value); break;
                case TypeCode.Int64: value = System.Convert.ToInt64(value); break;
                case TypeCode.UInt64: value = System.Convert.ToUInt64(value); break;
                case TypeCode.SByte: value = System.Convert.ToSByte(value); break;
                default: break;
            }
            Array.SetValue(value, this.Index);
        }
        public override object GetValue() { return Array.GetValue(Index); }
        public override Type GetValueType() { return Array.GetType().GetElementType(); }
        public override void SetFieldValue(FieldInfo field, object value) {
            // For a struct element, GetValue returns a boxed copy. The field is set on that copy,
            // and then the copy is stored back into the array. Without the write-back the change
            // would be lost. Reference elements are changed in place.
            var element = GetValue();
            field.SetValue(element, value);
            if (element is ValueType)
                this.SetValue(element);
        }
        public ArrayElementStore(Array array, int index) {
            this.Array = array;
            this.Index = index;
        }
    }
    private sealed partial class MethodBaseValue : DynamicValue.AccessorBase {
        private MethodBase Method;
        public override object GetValue() { return Method; }
        public override void SetValue(object value) { this.Method = (MethodBase) value; }
        /// <summary>
        /// A wrapper holding no method reads as false.
        /// </summary>
        public override bool ToBoolean() { return this.Method != (MethodBase) null; }
        public override DynamicValue.StackValue Normalize() { return new DynamicValue.MethodBaseValue(Method); }
        public override IntPtr GetIntPtr() {
            // GetIntPtr returns the native entry point of the method's handle. Method must be
            // non-null here.
            var handle = Method.MethodHandle;
            return handle.GetFunctionPointer();
        }
        public override Type GetValueType() { return typeof (MethodBase); }
    }
    private sealed partial class AllocatedBlock : DynamicValue.AccessorBase {
        private DynamicValue.StackValue Inner;
        private nint Address;
        public override uint ToUInt32() { return Inner.ToUInt32(); }
        /// <summary>
        /// Rebuilding from Address alone recomputes Inner for the current pointer size.
        /// </summary>
        public override DynamicValue.StackValue Normalize() { return new DynamicValue.AllocatedBlock(this.Address); }
        public override TypeCode GetTypeCode() { return this.Inner.GetTypeCode(); }
        public override ushort ToUInt16() { return Inner.ToUInt16(); }
        public override short ToInt16() { return Inner.ToInt16(); }
        public override object GetValue() { return Address; }
        public override long ToInt64() { return Inner.ToInt64(); }
        public override double ToDouble() { return this.Inner.ToDouble(); }
        public override nuint ToUIntPtr() { return this.Inner.ToUIntPtr(); }
        public override IntPtr GetIntPtr() { return Address; }
        public override float ToSingle() { return this.Inner.ToSingle(); }
        public override int ToInt32() { return Inner.ToInt32(); }
        public override void SetValue(object value) {
            // Address and Inner are always replaced together, so the numeric conversions track the
            // current address. Anything other than a boxed nint throws InvalidCastException at the
            // cast.
            this.Address = (nint) value;
            this.Inner = FromIntPtr(this.Address);
        }
        public override ulong ToUInt64() { return this.Inner.ToUInt64(); }
        public override byte ToByte() { return Inner.ToByte(); }
        public unsafe override void* ToPointer() { return Address.ToPointer(); }
        public override sbyte ToSByte() { return Inner.ToSByte(); }
        public override object ConvertTo(Type type, bool flag) { return Inner.ConvertTo(type, flag); }
        /// <summary>
        /// The stack value's width matches the pointer size. A 32-bit process gets an IntValue, and
        /// a 64-bit process gets a LongValue.
        /// </summary>
        private static DynamicValue.StackValue FromIntPtr(nint address) { return IntPtr.Size != 4 ? new DynamicValue.LongValue(address.ToInt64()) : new IntValue(address.ToInt32()); }
    }
    private sealed partial class NativeUIntValue : DynamicValue.AccessorBase {
        private DynamicValue.StackValue Inner;
        private nuint Pointer;
        public override nuint ToUIntPtr() {
            return Pointer;
        }
        public override object ConvertTo(Type type, bool flag) { return Inner.ConvertTo(type, flag); }
        public override ulong ToUInt64() { return Inner.ToUInt64(); }
        /// <summary>
        /// Pointer and Inner change together. Numeric conversions read Inner, while ToUIntPtr,
        /// ToPointer and GetValue read Pointer.
        /// </summary>
        public override void SetValue(object value) { this.Pointer = (nuint) value; this.Inner = FromUIntPtr(this.Pointer); }
        public override short ToInt16() { return Inner.ToInt16(); }
        public override double ToDouble() { return Inner.ToDouble(); }
        public override nint GetIntPtr() { return Inner.GetIntPtr(); }
        public override Type GetValueType() { return typeof (nuint); }
        public override byte ToByte() { return Inner.ToByte(); }
        public override long ToInt64() { return Inner.ToInt64(); }
        public override sbyte ToSByte() { return this.Inner.ToSByte(); }
        public override float ToSingle() { return Inner.ToSingle(); }
        public unsafe override void* ToPointer() { return Pointer.ToPointer(); }
        public override object GetValue() { return (object) this.Pointer; }
        public override TypeCode GetTypeCode() { return Inner.GetTypeCode(); }
        public override int ToInt32() { return Inner.ToInt32(); }
        private static DynamicValue.StackValue FromUIntPtr(nuint value) {
            // On a 32-bit process the bits are kept as they are. For example, 0xFFFFFFFF is stored
            // as IntValue -1, and the 64-bit path likewise maps values above long.MaxValue to
            // negatives.
            if (IntPtr.Size == 4) return new DynamicValue.IntValue((int) value.ToUInt32());
            ulong wide = value.ToUInt64();
            return new DynamicValue.LongValue((long) wide);
        }
        public override ushort ToUInt16() { return Inner.ToUInt16(); }
        public override DynamicValue.StackValue Normalize() { return new DynamicValue.NativeUIntValue(this.Pointer); }
        public override uint ToUInt32() { return Inner.ToUInt32(); }
    }
    private sealed partial class EnumAccessor : DynamicValue.AccessorBase {
        private DynamicValue.StackValue Inner;
        private System.Enum EnumValue;
        public override TypeCode GetTypeCode() { return Inner.GetTypeCode(); }
        public override short ToInt16() { return Inner.ToInt16(); }
        private static DynamicValue.StackValue FromEnum(System.Enum value) {
            switch (value.GetTypeCode()) {
                case TypeCode.SByte:
                case TypeCode.Int16:
                case TypeCode.Int32:
                    // Signed enums up to 32 bits are widened to a 32-bit stack value.
                    return new IntValue(System.Convert.ToInt32(value));
                case TypeCode.Byte:
                case TypeCode.UInt16:
                case TypeCode.UInt32:
                    // Unsigned 32-bit and smaller values are reinterpreted, not range-checked. For
                    // example, a UInt32 value of 4294967295 becomes IntValue -1.
                    return new IntValue((int) System.Convert.ToUInt32(value));
                case TypeCode.Int64:
                    return new LongValue(System.Convert.ToInt64(value));
                case TypeCode.UInt64:
                    // The same reinterpretation applies at 64 bits. For example, ulong.MaxValue
                    // becomes LongValue -1.
                    return new LongValue((long) System.Convert.ToUInt64(value));
            }
            // Enum type codes other than the integer ones listed above reach this throw.
            throw new System.InvalidOperationException();
        }
        /// <summary>
        /// The pointer width follows the process. A 4-byte IntPtr reads through ToInt32, and
        /// otherwise ToInt64 is used.
        /// </summary>
        public override nint GetIntPtr() { return new System.IntPtr(IntPtr.Size == 4 ? ToInt32() : ToInt64()); }
        public override DynamicValue.StackValue Normalize() { return new DynamicValue.EnumAccessor(this.EnumValue); }
        public override object ConvertTo(Type type, bool flag) { return this.Inner.ConvertTo(type, flag); }
        public override double ToDouble() { return Inner.ToDouble(); }
        public override int ToInt32() { return Inner.ToInt32(); }
        public override void SetValue(object value) {
            // A null value is rejected here, before the cast, so EnumValue and Inner are never
            // left half-updated.
            if (value == null) throw new System.ArgumentException();
            EnumValue = (System.Enum) value;
            Inner = FromEnum(this.EnumValue);
        }
        public override uint ToUInt32() { return this.Inner.ToUInt32(); }
        public override Type GetValueType() { return EnumValue.GetType(); }
        public override ulong ToUInt64() { return Inner.ToUInt64(); }
    }
}
