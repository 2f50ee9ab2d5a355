/*
 * Async GET and POST/PUT calls returning an HttpQueryResponse that holds status, error text and
 * the deserialized result.
 */
using ObviTec.Data.Models;
using System.Threading.Tasks;

namespace ObviTec.Data.Services
{
	public interface IRestClient
	{
		Task<HttpQueryResponse<TResult>> Get<TResult>(HttpQueryBase query) where TResult : class;
		Task<HttpQueryResponse<TResult>> Post<TModel, TResult>(HttpPostBase<TModel> request) where TModel : class where TResult : class;
	}
}
