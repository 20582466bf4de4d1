// Stand-in for Unity's legacy networking: BitStream, the buffer OnSerializeNetworkView writes or reads.
using System.IO;

namespace UnityEngine
{
	public sealed class BitStream
	{
		readonly MemoryStream buffer;
		readonly BinaryWriter writer;
		readonly BinaryReader reader;

		internal BitStream() { buffer = new MemoryStream(); writer = new BinaryWriter(buffer); }
		internal BitStream(byte[] data) { buffer = new MemoryStream(data, false); reader = new BinaryReader(buffer); }

		public bool isWriting => writer != null;
		public bool isReading => reader != null;

		internal byte[] ToArray() { writer.Flush(); return buffer.ToArray(); }
		bool CanRead(int n) => buffer.Position + n <= buffer.Length;

		public void Serialize(ref bool value)
		{
			if (isWriting) writer.Write(value);
			else if (CanRead(1)) value = reader.ReadBoolean();
		}
		public void Serialize(ref char value)
		{
			if (isWriting) writer.Write((ushort)value);
			else if (CanRead(2)) value = (char)reader.ReadUInt16();
		}
		public void Serialize(ref short value)
		{
			if (isWriting) writer.Write(value);
			else if (CanRead(2)) value = reader.ReadInt16();
		}
		public void Serialize(ref int value)
		{
			if (isWriting) writer.Write(value);
			else if (CanRead(4)) value = reader.ReadInt32();
		}
		public void Serialize(ref float value) { Serialize(ref value, 0.00001f); }
		public void Serialize(ref float value, float maxDelta)
		{
			if (isWriting) writer.Write(value);
			else if (CanRead(4)) value = reader.ReadSingle();
		}
		public void Serialize(ref Vector3 value) { Serialize(ref value, 0.00001f); }
		public void Serialize(ref Vector3 value, float maxDelta)
		{
			Serialize(ref value.x, maxDelta);
			Serialize(ref value.y, maxDelta);
			Serialize(ref value.z, maxDelta);
		}
		public void Serialize(ref Quaternion value) { Serialize(ref value, 0.00001f); }
		public void Serialize(ref Quaternion value, float maxDelta)
		{
			Serialize(ref value.x, maxDelta);
			Serialize(ref value.y, maxDelta);
			Serialize(ref value.z, maxDelta);
			Serialize(ref value.w, maxDelta);
		}
		public void Serialize(ref NetworkPlayer value) { Serialize(ref value.index); }
		public void Serialize(ref NetworkViewID value)
		{
			Serialize(ref value.id);
			Serialize(ref value.ownerIndex);
		}
	}
}
