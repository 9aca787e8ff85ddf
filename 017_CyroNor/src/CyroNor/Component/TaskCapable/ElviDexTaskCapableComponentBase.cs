/*
 * Provides the asynchronous solve cycle used by the task-capable components, built on
 * Grasshopper's two-pass GH_TaskCapableComponent. In the pre-solve pass SolveInstance calls
 * PresolveInstance, which schedules work through ScheduleTask; each task logs in first and is
 * added to TaskList. In the second pass GetSolveResults yields the task result, which goes to
 * SetOutputData, or SynchronousFallback when no result is available. Exceptions from either step
 * become error messages, and AfterSolveInstance runs at the end of every second pass. The services
 * facade is resolved once per instance and shared with subclasses.
 */
using Grasshopper.Kernel;
using GH_IO.Serialization;
using CyroNor.Common;
using CyroNor.Service.Interfaces;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace CyroNor.Component.TaskCapable
{
    public abstract class ElviDexTaskCapableComponentBase<T> : GH_TaskCapableComponent<T>
    {
        /// <summary>
        /// Subclasses set this to false to skip the login step before their tasks.
        /// </summary>
        protected bool logInRequired = true;
        protected readonly ISdGhExternalServicesFacade facade;
        /// <summary>
        /// Set to Reader when the component is loaded from a document; otherwise it keeps its
        /// default value.
        /// </summary>
        protected ComponentInstanceSource InstanceSource { get; private set; }

        protected ElviDexTaskCapableComponentBase(string name, string nickname, string description,
            string category = "ElviDex",
            string subCategory = "Client plugin") : base(name, nickname, description, category, subCategory)
        {
            facade = CyroNorContainer.Container.Resolve<ISdGhExternalServicesFacade>();
        }

        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            InstanceSource = ComponentInstanceSource.Reader;
            return base.Read(reader);
        }

        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            return base.Write(writer);
        }

        /// <summary>
        /// This single-function overload does not check InPreSolve; a call with one lambda binds
        /// here rather than to the params overload.
        /// </summary>
        protected void ScheduleTask(Func<Task<T>> taskFunc)
        {
            // While GH only supports task-based parallelism, it is always better to use the Task.Run() method
            // because Task.Run checks whether the thread pool can accommodate another thread
            // which may result in better handling of resources overall, even for N=1
            Task<T> task = Task.Run(async () =>
            {
                await Login();
                return await taskFunc();
            });
            // Adding to TaskList is what lets the second pass fetch the result through
            // GetSolveResults.
            TaskList.Add(task);
        }

        protected void ScheduleTask(params Func<Task<T>>[] taskFunctions)
        {
            // The params overload enforces the pre-solve phase and then schedules each function in
            // order.
            if (InPreSolve is false)
            {
                throw new Exception($"{nameof(ElviDexTaskCapableComponentBase<T>)}::{nameof(ScheduleTask)}: Task can be only set during 'InPreSolve' phase.\r\n" +
                                    "                    Check if 'InPreSolve' is true and use ScheduleTask then, or schedule it in PresolveInstance if SolveInstance is not overriden");
            }
            foreach (var taskFunc in taskFunctions) ScheduleTask(taskFunc);
        }

        /// <summary>
        /// Do stuff after SolveInstance (e.g. credits computation)
        /// </summary>
        protected virtual void AfterSolveInstance(IGH_DataAccess DA)
        {

        }

        protected abstract void PresolveInstance(IGH_DataAccess DA);

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // The pre-solve pass only schedules work; outputs are set in the following pass.
            if (InPreSolve)
            {
                PresolveInstance(DA);
                return;
            }

            bool success = false;
            T result = default;

            try
            {
                // An exception while getting the result is reported, and success stays false, so
                // the fallback runs.
                success = GetSolveResults(DA, out result);
            }
            catch (Exception err)
            {
                ReportException(err);
            }

            if (success)
            {
                try
                {
                    // Errors thrown by a subclass while setting outputs are reported here instead
                    // of escaping the solve.
                    SetOutputData(DA, result);
                }
                catch (Exception err)
                {
                    ReportException(err);
                }
            }
            else
            {
                // We should now validate the data and warn the user if invalid data is supplied.
                SynchronousFallback(DA);
            }

            // Runs after success, fallback and reported exceptions alike.
            AfterSolveInstance(DA);
        }

        private void ReportException(Exception ex)
        {
            // All inner failures are shown: an aggregate of two failed tasks gives a two-line
            // error message.
            if (ex is AggregateException aggregateException)
            {
                string message = String.Join(Environment.NewLine, aggregateException.InnerExceptions.Select(e => e.Message));
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, message);
            }
            else
            {
                // For other exceptions the inner message is used when present, since it usually
                // holds the underlying cause.
                string message = ex.InnerException != null ? ex.InnerException.Message : ex.Message;

                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, message);
            }
        }

        protected abstract void SetOutputData(IGH_DataAccess DA, T result);

        protected virtual void SynchronousFallback(IGH_DataAccess DA) { }

        /// <summary>
        /// If <see cref="logInRequired"/> is true we need to request a login before we communicate with the platform backend
        /// </summary>
        private async Task Login()
        {
            // With login not required the task proceeds straight to its work.
            if (!logInRequired) return;
            await facade.TalvoNor.Login(false);
        }
    }
}
