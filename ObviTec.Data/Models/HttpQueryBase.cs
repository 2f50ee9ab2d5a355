/*
 * Request target: a BaseAddress plus the relative Query each subclass supplies.
 */
namespace ObviTec.Data.Models
{
	public abstract class HttpQueryBase
	{
		public string BaseAddress { get; set; }

		public abstract string Query { get; }
	}
}
