/*
 * Contract with one parameterless void operation; implementations must get any inputs or outputs
 * through their own state.
 */
namespace DalraDor.Service.Interfaces
{
	public interface ILoadJsonParametersHandler
	{
		void LoadJsonParameters();
	}
}
