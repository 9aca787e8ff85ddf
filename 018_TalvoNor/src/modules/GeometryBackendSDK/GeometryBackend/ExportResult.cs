using ElviDex.SDK.GeometryBackend.DTO;

namespace ElviDex.SDK.GeometryBackend
{
    /// <summary>
    /// Class containing the result of an export request.
    /// </summary>
    public class ExportResult : IComputationResult
    {
        /// <summary>
        /// The <see cref="GeometryBackendResultDto"/>.
        /// </summary>
        public GeometryBackendResultDto ResultDto { get; }

        /// <summary>
        /// The delay that needs to be respected until re-requesting this result.
        /// </summary>
        public int Delay { get; private set; }

        /// <summary>
        /// Flag that indicates whether any error occurred during computation.
        /// </summary>
        public bool HasFailed { get; private set; }

        /// <summary>
        /// The message returned from the computation if any error occurred.
        /// </summary>
        public string Message { get; private set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="result">The <see cref="GeometryBackendResultDto"/>.</param>
        public ExportResult(GeometryBackendResultDto result)
        {
            ResultDto = result;
            Update();
        }

        private void Update()
        {
            var maxDelay = -1;
            string message = null;

            foreach (var value in ResultDto.Exports.Values)
            {
                if (value.Delay.HasValue)
                    maxDelay = System.Math.Max(maxDelay, value.Delay.Value);
                if (!string.IsNullOrEmpty(value.Msg))
                {
                    if (string.IsNullOrEmpty(message))
                        message = value.Msg;
                    else
                        message += System.Environment.NewLine + value.Msg;
                }
            }

            if (ResultDto.Outputs != null)
            {
                foreach (var value in ResultDto.Outputs.Values)
                {
                    if (value.Delay.HasValue)
                        maxDelay = System.Math.Max(maxDelay, value.Delay.Value);
                    if (!string.IsNullOrEmpty(value.Msg))
                    {
                        if (string.IsNullOrEmpty(message))
                            message = value.Msg;
                        else
                            message += System.Environment.NewLine + value.Msg;
                    }
                }
            }

            Delay = maxDelay;
            Message = message;
            HasFailed = !string.IsNullOrEmpty(Message) && Delay < 0;
        }
    }
}
