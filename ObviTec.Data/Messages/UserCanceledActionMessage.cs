/*
 * Payload-free message; on receiving it, RestClient cancels every request source registered at
 * that moment.
 */
namespace ObviTec.Data.Messages
{
	public class UserCanceledActionMessage
	{
	}
}
