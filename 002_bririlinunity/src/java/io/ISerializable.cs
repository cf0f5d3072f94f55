/*
 * Contract for types saved to an OutputStream and restored from an InputStream.
 */
namespace java.io
{
	public interface ISerializable
	{
		void Serialize(OutputStream stream);
		void Deserialize(InputStream stream);
	}
}
