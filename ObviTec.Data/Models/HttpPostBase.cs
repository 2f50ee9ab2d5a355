/*
 * Adds a typed body Model and an HTTP Method, POST unless overridden; RestClient rejects anything
 * but POST and PUT.
 */
namespace ObviTec.Data.Models
{
	public abstract class HttpPostBase<TModel> : HttpQueryBase
		where TModel : class
	{
		public virtual System.Net.Http.HttpMethod Method
		{
			get
			{
				return System.Net.Http.HttpMethod.Post;
			}
		}

		public TModel Model { get; set; }
	}
}
