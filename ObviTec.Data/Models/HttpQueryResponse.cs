/*
 * Outcome of one call: flags, status code (0 when no response arrived), error text and result.
 */
namespace ObviTec.Data.Models
{
    public class HttpQueryResponse<TResult>
    {
		public bool Success { get; set; }
		public bool UserCanceled { get; set; }

		public int StatusCode { get; set; }
		public string ErrorText { get; set; }

		public TResult Result { get; set; }
    }
}
