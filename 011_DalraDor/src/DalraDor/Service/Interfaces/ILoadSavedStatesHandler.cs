/*
 * Contract with one parameterless void operation; callers get no result back, so outcomes surface
 * only through side effects.
 */
namespace DalraDor.Service.Interfaces
{
	public interface ILoadSavedStatesHandler
	{
		void LoadSavedStates();
	}
}
