/*
 * Hidden Rhino command that bakes whatever the bake repository holds into the document and reports
 * how many objects succeeded. Its constructor gives the command name to the repository, which
 * resolves the repository from the container at construction time.
 */
using System;
using Rhino;
using Rhino.Commands;
using ElviDex.Public.Rhino.Baking;

namespace SdRhinoStargateClient
{
    /// <summary>
    /// This command provides bake functionality.
    /// </summary>
    [System.Runtime.InteropServices.Guid("3C3FFF86-1663-4EA7-9E4E-C7765CF5CC3B")]
    [CommandStyle(Style.Hidden)]
    public class StargateBakeCommand : Command
    {
        public StargateBakeCommand()
        {
            Instance = this;
            BakeRepository.BakeCommandName = EnglishName;
        }

        public static StargateBakeCommand Instance { get; private set; }
        public override string EnglishName => "ElviDexBake";

        private IBakeRepository _bakeRepository;
        /// <summary>
        /// Resolved on first use and cached. The constructor is normally that first use.
        /// </summary>
        protected IBakeRepository BakeRepository
        {
            get
            {
                if (_bakeRepository == null)
                    _bakeRepository = SdRhStargateIocContainer.Container.Resolve<IBakeRepository>();
                return _bakeRepository;
            }
        }

        protected override Result RunCommand(RhinoDoc doc, RunMode mode)
        {
            // The count is taken before baking, so comparing it with the baked result gives the
            // failures. For example, 5 pending and 3 returned prints 3 baked and 2 failed.
            int countToBake = BakeRepository.Count;
            int countBaked = BakeRepository.Bake(doc).Count;
            if (countToBake == countBaked)
                RhinoApp.WriteLine($"Successfully baked {countToBake} objects.");
            else
                RhinoApp.WriteLine($"Successfully baked {countBaked} objects, failed to bake {countToBake - countBaked} objects.");

            // Redraw to show the (un)baked geometry right now.
            doc.Views.ActiveView?.Redraw();

            // Reports success even when some objects failed, which show only in the printed
            // message.
            return Result.Success;
        }
    }
}
