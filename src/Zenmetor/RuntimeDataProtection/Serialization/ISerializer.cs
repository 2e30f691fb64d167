using System.IO;
using System;

namespace Zenmetor.RuntimeDataProtection.Serialization
{
	/// <summary>
	/// Serialization API over streams.
	/// </summary>
	public interface ISerializer 
	{
		/// <summary>
		/// Serialize an object into a stream.
		/// </summary>
		/// <param name="stream">a stream</param>
		/// <param name="obj">any object</param>
		void Serialize(Stream stream, object obj);

		/// <summary>
		/// Deserialize an object from a stream using the given type for the resulting object.
		/// </summary>
		/// <returns>the deserialized object</returns>
		/// <param name="stream">the stream from which data is read to create the object</param>
		/// <param name="type">the type of the resulting object</param>
		object Deserialize(Stream stream, Type type);
	}
}
