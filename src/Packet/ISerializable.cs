/*
 * Contract for packet objects that return their byte form and its size.
 */
namespace Packet
{
	public interface ISerializable
	{
		byte[] GetBytes();
		int GetSize();
	}
}
