/*
 * Empty class whose type alone carries meaning, having no data members.
 */
namespace ObviTec.Data.Messages
{
	public class OnConnectToServerSuccessMessage
	{
	}
}
