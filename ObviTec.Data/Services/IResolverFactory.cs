/*
 * Factory contract whose Create returns an IResolver.
 */
namespace ObviTec.Data.Services
{
	public interface IResolverFactory
	{
		IResolver Create();
	}
}
