// Replacement of hessiancsharp's CHessianInput: reads Hessian 1.0 calls and replies from a stream.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;

namespace hessiancsharp.io
{
	/// <summary>
	/// Values are read against the type the caller expects: a long where an int is expected is
	/// converted, lists become that List&lt;T&gt; or exact array, maps become objects of the named
	/// class (looked up in the loaded assemblies) or else of the expected type.
	/// </summary>
	public class CHessianInput : AbstractHessianInput
	{
		/// <summary>
		/// Parses Hessian 1.0 calls and replies one byte at a time through a one-byte lookahead in
		/// Peek and Read; it skips headers and turns a reply fault into a CHessianException that
		/// carries the fault's code and message. ReadObject switches on the tag byte and converts
		/// each value to the type the caller expects. Lists and maps recurse with the element, key,
		/// value or field type of that expected type. Each list, array, map and object goes into
		/// refs before its contents are read, so a later 'R' tag can point back to it. The caches
		/// of type names and per-class field tables are static and shared with the writer, which
		/// uses Fields and ElementName so that both sides see the same fields and array names.
		/// </summary>
		internal static readonly long EpochTicks = new DateTime(1970, 1, 1).Ticks;
		private static readonly ConcurrentDictionary<Type, Dictionary<string, FieldInfo>> fields = new ConcurrentDictionary<Type, Dictionary<string, FieldInfo>>();
		private static readonly ConcurrentDictionary<string, Type> types = new ConcurrentDictionary<string, Type>();
		private static readonly string[] names = { "boolean", "byte", "short", "int", "long", "float", "double", "string", "date", "object" };
		private static readonly Type[] primitives = { typeof(bool), typeof(byte), typeof(short), typeof(int), typeof(long), typeof(float), typeof(double), typeof(string), typeof(DateTime), typeof(object) };

		private readonly Stream stream;
		private readonly List<object> refs = new List<object>();
		private int peeked = -1;

		public CHessianInput(Stream stream)
		{
			// Read byte by byte below, so network streams are buffered.
			this.stream = new BufferedStream(stream);
		}

		public override string ReadCall()
		{
			Expect('c'); Read(); Read();
			while (Peek() == 'H') { Read(); ReadUtf8(ReadInt16()); ReadObject(null); }
			Expect('m');
			return ReadUtf8(ReadInt16());
		}

		public override bool IsEnd()
		{
			return Peek() == 'z';
		}

		public override void ReadEnd()
		{
			Expect('z');
		}

		public override object ReadReply(Type expected)
		{
			Expect('r'); Read(); Read();
			while (Peek() == 'H') { Read(); ReadUtf8(ReadInt16()); ReadObject(null); }
			if (Peek() == 'f')
			{
				Read();
				var fault = new Dictionary<string, object>();
				while (!IsEnd()) { string key = (string)ReadObject(typeof(string)); fault[key] = ReadObject(null); }
				object code, message;
				fault.TryGetValue("code", out code);
				fault.TryGetValue("message", out message);
				throw new CHessianException((string)message ?? "Hessian fault " + code, (string)code);
			}
			object value = ReadObject(expected == typeof(void) ? null : expected);
			ReadEnd();
			return value;
		}

		public override object ReadObject(Type expected)
		{
			if (expected != null && expected.IsGenericType && expected.GetGenericTypeDefinition() == typeof(Nullable<>))
				expected = expected.GetGenericArguments()[0];
			int tag = Read();
			switch (tag)
			{
				case 'N': return null;
				case 'T': return Convert(true, expected);
				case 'F': return Convert(false, expected);
				case 'I': return Convert(ReadInt32(), expected);
				case 'L': return Convert(ReadInt64(), expected);
				case 'D': return Convert(BitConverter.Int64BitsToDouble(ReadInt64()), expected);
				case 'd': return Convert(new DateTime(EpochTicks + ReadInt64() * TimeSpan.TicksPerMillisecond), expected);
				case 'S': case 's': case 'X': case 'x': return Convert(ReadString(tag), expected);
				case 'B': case 'b': return ReadBytes(tag);
				case 'R': return refs[ReadInt32()];
				case 'V': return ReadList(expected);
				case 'M': return ReadMap(expected);
			}
			throw new CHessianException("Unknown Hessian tag '" + (char)tag + "' (" + tag + ")");
		}

		private object ReadList(Type expected)
		{
			string typeName = Peek() == 't' ? ReadType() : null;
			int length = -1;
			if (Peek() == 'l') { Read(); length = ReadInt32(); }
			if ((expected == null || expected == typeof(object)) && typeName != null && typeName.StartsWith("["))
				expected = ElementType(typeName.Substring(1)).MakeArrayType();
			Type element = expected == null ? typeof(object) : expected.IsArray ? expected.GetElementType() : ElementOf(expected);
			int index = refs.Count;
			if (expected != null && expected.IsArray && length >= 0)
			{
				Array array = Array.CreateInstance(element, length);
				refs.Add(array);
				for (int i = 0; i < length; i++) array.SetValue(ReadObject(element), i);
				ReadEnd();
				return array;
			}
			Type listType = expected != null && !expected.IsArray && !expected.IsInterface && !expected.IsAbstract && typeof(IList).IsAssignableFrom(expected)
				? expected : typeof(List<>).MakeGenericType(element);
			IList list = (IList)Activator.CreateInstance(listType);
			refs.Add(list);
			while (!IsEnd()) list.Add(ReadObject(element));
			ReadEnd();
			if (expected == null || !expected.IsArray) return list;
			Array result = Array.CreateInstance(element, list.Count);
			list.CopyTo(result, 0);
			refs[index] = result;
			return result;
		}

		private object ReadMap(Type expected)
		{
			Type named = Peek() == 't' ? ResolveType(ReadType()) : null;
			Type type = named != null && (expected == null || expected.IsAssignableFrom(named)) ? named : expected;
			if (type == null || type == typeof(object) || typeof(IDictionary).IsAssignableFrom(type))
			{
				IDictionary map = type == null || type.IsInterface || type.IsAbstract || type == typeof(object)
					? new Dictionary<object, object>() : (IDictionary)Activator.CreateInstance(type);
				Type[] kv = type != null && type.IsGenericType ? type.GetGenericArguments() : null;
				refs.Add(map);
				while (!IsEnd()) { object key = ReadObject(kv == null ? null : kv[0]); map[key] = ReadObject(kv == null ? null : kv[1]); }
				ReadEnd();
				return map;
			}
			// Classes without a parameterless constructor (MobileWebPositionCollection) are built
			// without running one; every field the map carries is set afterwards.
			ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			object obj = ctor != null ? ctor.Invoke(null) : FormatterServices.GetUninitializedObject(type);
			refs.Add(obj);
			Dictionary<string, FieldInfo> map2 = Fields(type);
			while (!IsEnd())
			{
				FieldInfo field;
				string key = ReadObject(typeof(string)) as string;
				if (key != null && map2.TryGetValue(key, out field))
					field.SetValue(obj, ReadObject(field.FieldType));
				else
					ReadObject(null);
			}
			ReadEnd();
			return obj;
		}

		private static object Convert(object value, Type expected)
		{
			if (expected == null || expected.IsInstanceOfType(value)) return value;
			if (expected.IsEnum) return Enum.ToObject(expected, value);
			if (expected == typeof(char)) return ((string)value)[0];
			return System.Convert.ChangeType(value, expected, CultureInfo.InvariantCulture);
		}

		private static Type ElementOf(Type listType)
		{
			foreach (Type i in listType.IsInterface ? new[] { listType } : listType.GetInterfaces())
				if (i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>))
					return i.GetGenericArguments()[0];
			return listType.IsGenericType ? listType.GetGenericArguments()[0] : typeof(object);
		}

		internal static string ElementName(Type type)
		{
			int i = Array.IndexOf(primitives, type);
			return i >= 0 ? names[i] : type.IsArray ? "[" + ElementName(type.GetElementType()) : type.FullName;
		}

		private static Type ElementType(string name)
		{
			int i = Array.IndexOf(names, name);
			return i >= 0 ? primitives[i] : name.StartsWith("[") ? ElementType(name.Substring(1)).MakeArrayType() : ResolveType(name) ?? typeof(object);
		}

		/// <summary>Finds a class by full name in any loaded assembly; null when none has it.</summary>
		internal static Type ResolveType(string name)
		{
			Type t;
			if (types.TryGetValue(name, out t)) return t;
			t = Type.GetType(name);
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				t = t ?? a.GetType(name);
			// Only found types are kept, so an assembly loaded later is still searched.
			return t == null ? null : types[name] = t;
		}

		/// <summary>Every instance field, public or not, the class's own first, then its bases'.</summary>
		internal static Dictionary<string, FieldInfo> Fields(Type type)
		{
			return fields.GetOrAdd(type, t =>
			{
				var result = new Dictionary<string, FieldInfo>();
				for (; t != null && t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsNotSerialized && !result.ContainsKey(f.Name)) result.Add(f.Name, f);
				return result;
			});
		}

		private string ReadType()
		{
			Expect('t');
			return ReadUtf8(ReadInt16());
		}

		private string ReadString(int tag)
		{
			var sb = new StringBuilder();
			for (; ; tag = Read())
			{
				for (int n = ReadInt16(); n > 0; n--)
				{
					int b = Read();
					if (b < 0x80) { sb.Append((char)b); continue; }
					int more = b >= 0xf0 ? 3 : b >= 0xe0 ? 2 : 1, c = b & (0x3f >> more);
					for (int i = 0; i < more; i++) c = (c << 6) | (Read() & 0x3f);
					sb.Append(char.ConvertFromUtf32(c));
					if (c > 0xffff) n--;
				}
				if (tag == 'S' || tag == 'X') return sb.ToString();
			}
		}

		private byte[] ReadBytes(int tag)
		{
			var ms = new MemoryStream();
			for (; ; tag = Read())
			{
				byte[] chunk = ReadRaw(ReadInt16());
				ms.Write(chunk, 0, chunk.Length);
				if (tag == 'B') return ms.ToArray();
			}
		}

		private string ReadUtf8(int length)
		{
			return Encoding.UTF8.GetString(ReadRaw(length));
		}

		private byte[] ReadRaw(int length)
		{
			byte[] bytes = new byte[length];
			for (int i = 0; i < length; i++) bytes[i] = (byte)Read();
			return bytes;
		}

		private void Expect(char tag)
		{
			int b = Read();
			if (b != tag) throw new CHessianException("Expected Hessian '" + tag + "' but read " + (b < 0 ? "the end" : "'" + (char)b + "'"));
		}

		private int Peek()
		{
			if (peeked < 0) peeked = stream.ReadByte();
			return peeked;
		}

		private int Read()
		{
			int b = Peek();
			if (b < 0) throw new CHessianException("Unexpected end of Hessian stream");
			peeked = -1;
			return b;
		}

		private int ReadInt16()
		{
			return (Read() << 8) | Read();
		}

		private int ReadInt32()
		{
			return (ReadInt16() << 16) | ReadInt16();
		}

		private long ReadInt64()
		{
			return ((long)ReadInt32() << 32) | (uint)ReadInt32();
		}
	}
}
