/*
 * Turns a [Serializable] object graph into bytes and back with BinaryFormatter; the type travels
 * in the bytes, so the cast to T throws when it differs.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace LorvaTor.EltaVio
{
	/// <summary>
	/// Binary round trip of [Serializable] objects.
	/// </summary>
	public static class ByteConverter
	{
		public static byte[] ObjectToByteArray(object aObject)
		{
			using (MemoryStream lStream = new MemoryStream())
			{
				new BinaryFormatter().Serialize(lStream, aObject);
				return lStream.ToArray();
			}
		}

		public static T ByteArrayToObject<T>(byte[] aData)
		{
			using (MemoryStream lStream = new MemoryStream(aData))
			{
				return (T)new BinaryFormatter().Deserialize(lStream);
			}
		}
	}
}
