// Replacement of hessiancsharp's CHessianOutput: writes Hessian 1.0 calls, replies and faults to a stream.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

namespace hessiancsharp.io
{
	/// <summary>
	/// Objects go as maps of all their instance fields (base classes too) under the class's full
	/// name; lists and arrays as typed lists; an object met again as a reference to its index.
	/// </summary>
	public class CHessianOutput : AbstractHessianOutput
	{
		/// <summary>
		/// Writes Hessian 1.0 calls, replies and faults, each opened by its tag and version bytes
		/// and closed by 'z'. WriteObject writes enums as ints and dates as milliseconds from 1970.
		/// It numbers every list, map and object by reference identity in refs, so meeting the same
		/// instance again writes only an 'R' with its index, in the same order the reader fills its
		/// own list. Strings go out in 'S' and 's' chunks.
		/// </summary>
		private readonly Stream stream;
		private readonly Dictionary<object, int> refs = new Dictionary<object, int>(new IdentityComparer());

		public CHessianOutput(Stream stream)
		{
			this.stream = stream;
		}

		public override void Call(string method, object[] args)
		{
			Start('c');
			byte[] name = Encoding.UTF8.GetBytes(method);
			stream.WriteByte((byte)'m');
			WriteInt16(name.Length);
			stream.Write(name, 0, name.Length);
			foreach (object arg in args ?? new object[0])
				WriteObject(arg);
			stream.WriteByte((byte)'z');
		}

		public override void WriteReply(object value)
		{
			Start('r');
			WriteObject(value);
			stream.WriteByte((byte)'z');
		}

		public override void WriteFault(string code, string message, object detail)
		{
			Start('r');
			stream.WriteByte((byte)'f');
			WriteObject("code"); WriteObject(code);
			WriteObject("message"); WriteObject(message);
			WriteObject("detail"); WriteObject(detail);
			stream.WriteByte((byte)'z');
		}

		private void WriteObject(object value)
		{
			if (value == null) { stream.WriteByte((byte)'N'); return; }
			if (value is Enum) value = Convert.ToInt32(value);
			switch (Type.GetTypeCode(value.GetType()))
			{
				case TypeCode.Boolean: stream.WriteByte((byte)((bool)value ? 'T' : 'F')); return;
				case TypeCode.Byte: case TypeCode.SByte: case TypeCode.Int16: case TypeCode.UInt16: case TypeCode.Int32:
					stream.WriteByte((byte)'I'); WriteInt32(Convert.ToInt32(value)); return;
				case TypeCode.UInt32: case TypeCode.Int64: case TypeCode.UInt64:
					stream.WriteByte((byte)'L'); WriteInt64(Convert.ToInt64(value)); return;
				case TypeCode.Single: case TypeCode.Double: case TypeCode.Decimal:
					stream.WriteByte((byte)'D'); WriteInt64(BitConverter.DoubleToInt64Bits(Convert.ToDouble(value))); return;
				case TypeCode.DateTime:
					// The wall-clock value is sent as it stands, so DateTime.MinValue and any kind
					// come back with the same ticks (to the millisecond).
					stream.WriteByte((byte)'d'); WriteInt64((((DateTime)value).Ticks - CHessianInput.EpochTicks) / TimeSpan.TicksPerMillisecond); return;
				case TypeCode.Char: case TypeCode.String: WriteString(value.ToString()); return;
			}
			int index;
			if (refs.TryGetValue(value, out index))
			{
				stream.WriteByte((byte)'R'); WriteInt32(index); return;
			}
			refs.Add(value, refs.Count);
			Type type = value.GetType();
			if (value is IDictionary)
			{
				stream.WriteByte((byte)'M');
				foreach (DictionaryEntry e in (IDictionary)value) { WriteObject(e.Key); WriteObject(e.Value); }
			}
			else if (value is ICollection)
			{
				stream.WriteByte((byte)'V');
				if (type.IsArray)
					WriteType("[" + CHessianInput.ElementName(type.GetElementType()));
				stream.WriteByte((byte)'l'); WriteInt32(((ICollection)value).Count);
				foreach (object item in (ICollection)value) WriteObject(item);
			}
			else
			{
				stream.WriteByte((byte)'M');
				WriteType(type.FullName);
				foreach (FieldInfo f in CHessianInput.Fields(type).Values)
				{
					WriteString(f.Name);
					WriteObject(f.GetValue(value));
				}
			}
			stream.WriteByte((byte)'z');
		}

		private void Start(char tag)
		{
			stream.WriteByte((byte)tag); stream.WriteByte(1); stream.WriteByte(0);
		}

		private void WriteType(string name)
		{
			stream.WriteByte((byte)'t');
			byte[] bytes = Encoding.UTF8.GetBytes(name);
			WriteInt16(bytes.Length);
			stream.Write(bytes, 0, bytes.Length);
		}

		/// <summary>Chunks of at most 32768 UTF-16 chars, never splitting a surrogate pair.</summary>
		private void WriteString(string s)
		{
			int start = 0;
			do
			{
				int len = Math.Min(s.Length - start, 0x8000);
				if (len < s.Length - start && char.IsHighSurrogate(s[start + len - 1])) len--;
				bool last = start + len == s.Length;
				stream.WriteByte((byte)(last ? 'S' : 's'));
				WriteInt16(len);
				byte[] bytes = Encoding.UTF8.GetBytes(s.Substring(start, len));
				stream.Write(bytes, 0, bytes.Length);
				start += len;
			} while (start < s.Length);
		}

		private void WriteInt16(int v)
		{
			stream.WriteByte((byte)(v >> 8)); stream.WriteByte((byte)v);
		}

		private void WriteInt32(int v)
		{
			WriteInt16(v >> 16); WriteInt16(v);
		}

		private void WriteInt64(long v)
		{
			WriteInt32((int)(v >> 32)); WriteInt32((int)v);
		}

		private class IdentityComparer : IEqualityComparer<object>
		{
			bool IEqualityComparer<object>.Equals(object a, object b) { return ReferenceEquals(a, b); }
			public int GetHashCode(object o) { return RuntimeHelpers.GetHashCode(o); }
		}
	}
}
