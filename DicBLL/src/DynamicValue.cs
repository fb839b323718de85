using System;
using System.Collections.Generic;
using System.Reflection;

public partial class DynamicValue {
	private void DecodeBoxedValue() {
		Type type = ResolveType(this.reader.ReadInt());
		object value = this.evalStack.RemoveLast().GetValue();
		// Unboxing null to a value type throws, as for a real unbox.
		if (value == null && type.IsValueType) {
			throw new NullReferenceException();
		}
		// A value type must match the boxed runtime type exactly; an int boxed as long is rejected
		// rather than widened.
		if (type.IsValueType) {
			if (type != value.GetType()) {
				throw new InvalidCastException();
			}
			this.evalStack.Append(ConvertToType(value, type));
			return;
		}
		switch (Type.GetTypeCode(type)) {
			case TypeCode.Boolean:
				this.evalStack.Append(new BoolValue((bool)value));
				return;
			case TypeCode.Char:
				this.evalStack.Append(new CharValue((char)value));
				return;
			case TypeCode.SByte:
				this.evalStack.Append(new SByteValue((sbyte)value));
				return;
			case TypeCode.Byte:
				this.evalStack.Append(new ByteValue((byte)value));
				return;
			case TypeCode.Int16:
				this.evalStack.Append(new Int16Value((short)value));
				return;
			case TypeCode.UInt16:
				this.evalStack.Append(new UInt16Value((ushort)value));
				return;
			case TypeCode.Int32:
				this.evalStack.Append(new IntValue((int)value));
				return;
			case TypeCode.UInt32:
				this.evalStack.Append(new UIntValue((uint)value));
				return;
			case TypeCode.Int64:
				this.evalStack.Append(new LongValue((long)value));
				return;
			case TypeCode.UInt64:
				this.evalStack.Append(new ULongValue((ulong)value));
				return;
			case TypeCode.Single:
				this.evalStack.Append(new FloatValue((float)value));
				return;
			case TypeCode.Double:
				this.evalStack.Append(new DoubleValue((double)value));
				return;
		}
		// For a reference type the unbox is a cast: null or an instance of the type passes.
		if (value != null && !type.IsInstanceOfType(value)) {
			throw new InvalidCastException();
		}
		this.evalStack.Append(new ObjectValue(value));
	}

	private void DecodeConvertedValue() {
		Type type = ResolveType(this.reader.ReadInt());
		this.evalStack.Append(ConvertToType(this.evalStack.RemoveLast(), type));
	}

	private void DecodeBinaryOperation() {
		StackValue right = this.evalStack.RemoveLast();
		StackValue left = this.evalStack.RemoveLast();
		// Only 32- and 64-bit integers can be combined; any other common type throws.
		TypeCode typeCode = CommonTypeCode(left, right);
		if (typeCode == TypeCode.Int32) {
			this.evalStack.Append(IntValue.Or(left, right));
			return;
		}
		if (typeCode == TypeCode.Int64) {
			this.evalStack.Append(LongValue.BitwiseOr(left, right));
			return;
		}
		throw new InvalidOperationException();
	}

	private void StoreArrayElement() {
		Type type = ResolveType(this.reader.ReadInt());
		// Operands come off in reverse push order: value, then index, then array.
		StackValue value = this.evalStack.RemoveLast();
		StackValue index = this.evalStack.RemoveLast();
		Array array = this.evalStack.RemoveLast().GetValue() as Array;
		if (array == null) {
			throw new ArgumentException();
		}
		// Converted first to the instruction's type and then to the array's actual element type,
		// so a narrower element such as byte receives a truncated value.
		StackValue converted = ConvertToType(value, type);
		Type elementType = array.GetType().GetElementType();
		object element = ConvertToType(converted, elementType).GetValue();
		array.SetValue(element, index.ToInt32());
	}

	private void DecodeNullableValue() {
		Type type = ResolveType(this.reader.ReadInt());
		StackValue converted = ConvertToType(this.evalStack.RemoveLast(), type);
		this.evalStack.Append(new ObjectValue(converted.GetValue()));
	}

	private void CopyArrayElements() {
		Type type = ResolveType(this.reader.ReadInt());
		StackValue index = this.evalStack.RemoveLast();
		Array array = this.evalStack.RemoveLast().GetValue() as Array;
		if (array == null) {
			throw new ArgumentException();
		}
		object element = array.GetValue(index.ToInt32());
		this.evalStack.Append(ConvertToType(element, type));
	}

	private FieldInfo ResolveFieldCached(int token) {
		// The lock makes the lookup and the insert one step; two threads adding the same token
		// would otherwise make Add throw on the duplicate key.
		lock (constantPool) {
			object cached;
			if (constantPool.TryGetValue(token, out cached)) {
				return (FieldInfo)cached;
			}
			FieldInfo field = contextModule.ResolveField(token);
			constantPool.Add(token, field);
			return field;
		}
	}

	private void DecodeOperation() {
		StackValue value = this.evalStack.RemoveLast();
		switch (value.GetTypeCode()) {
			case TypeCode.Int32:
				this.evalStack.Append(IntValue.Negate(value));
				return;
			case TypeCode.Int64:
				this.evalStack.Append(LongValue.Negate(value));
				return;
			case TypeCode.Single:
				this.evalStack.Append(FloatValue.Negate(value));
				return;
			case TypeCode.Double:
				this.evalStack.Append(DoubleValue.Negate(value));
				return;
		}
		throw new InvalidOperationException();
	}

	private void DecodeCollection() {
		int target = this.reader.ReadInt();
		// The popped value is pushed onto the reader before the collected starts.
		this.reader.Push(this.evalStack.RemoveLast().ToInt32());
		var starts = new List<int>();
		// Unwind every handler frame whose key is below the target, collecting the start of each
		// kind-2 segment it holds; the loop also stops once no frames remain.
		while (this.emitter.GetDepth() != 0 && target > this.emitter.Peek().GetKey()) {
			List<ContextInfo> segments = this.emitter.Pop().GetSegments();
			for (int i = 0; i < segments.Count; i++) {
				ContextInfo segment = segments[i];
				if (segment.GetKind() == 2) {
					starts.Add(segment.GetStart());
				}
			}
		}
		// Pushed in reverse so the first collected start ends up on top of the reader's stack.
		for (int i = starts.Count; i > 0; i--) {
			this.reader.Push(starts[i - 1]);
		}
		// Leaving the block discards any pending exception and the values left on the evaluation
		// stack.
		this.currentException = null;
		this.evalStack.Truncate();
		this.reader.Pop();
	}

	private void DecodeConditionalOperation() {
		StackValue right = this.evalStack.RemoveLast();
		StackValue left = this.evalStack.RemoveLast();
		// Bit 0 and bit 1 of the flags byte are passed to Subtract with the second bit first.
		byte flags = this.reader.ReadByte();
		bool firstFlag = (flags & 1) != 0;
		bool secondFlag = (flags & 2) != 0;
		// UInt32 and UInt64 operands both go to SubtractPointer.
		switch (CommonTypeCode(left, right)) {
			case TypeCode.Int32:
				this.evalStack.Append(IntValue.Subtract(left, right, secondFlag, firstFlag));
				return;
			case TypeCode.UInt32:
			case TypeCode.UInt64:
				this.evalStack.Append(PointerValue.SubtractPointer(left, right, secondFlag, firstFlag));
				return;
			case TypeCode.Int64:
				this.evalStack.Append(LongValue.Subtract(left, right, secondFlag, firstFlag));
				return;
			case TypeCode.Single:
				this.evalStack.Append(FloatValue.Subtract(left, right, secondFlag, firstFlag));
				return;
			case TypeCode.Double:
				this.evalStack.Append(DoubleValue.Subtract(left, right, secondFlag, firstFlag));
				return;
		}
		throw new InvalidOperationException();
	}

	private bool
	IsNullableAccessor(System.Reflection.MethodBase method, object instance, ref object result, object[] arguments) {
		var declaringType = method.DeclaringType;
		if (declaringType == null) {
			return false;
		}

		// A nullable lives here as a boxed underlying value or null, so HasValue is a null test
		// and Value returns the box itself.
		if (Nullable.GetUnderlyingType(declaringType) != null) {
			if (string.Equals(method.Name, "get_HasValue", StringComparison.Ordinal)) {
				result = instance != null;
				return true;
			}
			else if (string.Equals(method.Name, "get_Value", StringComparison.Ordinal)) {
				if (instance == null)
					throw new InvalidOperationException();

				result = instance;
				return true;
			}
			else if (method.Name.Equals("GetValueOrDefault", StringComparison.Ordinal)) {
				// With no value, the overload's fallback argument is returned, or else a default
				// of the underlying type, for example 0 for int?.
				if (instance == null) {
					instance = arguments != null && arguments.Length > 0 ? arguments[0] : Activator.CreateInstance(Nullable.GetUnderlyingType(method.DeclaringType));
				}

				result = instance;
				return true;
			}
		}

		// False lets the caller invoke the method normally.
		return false;
	}
}
