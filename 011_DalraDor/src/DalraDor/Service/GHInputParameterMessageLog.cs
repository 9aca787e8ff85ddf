/*
 * Holds the outcome of applying one parameter: the parameter itself and up to three messages;
 * HasAnyMessage is true when any of them is non-empty.
 */
namespace DalraDor.Service
{
    public class GHInputParameterMessageLog
    {
        public GHInputParameterValueDto Parameter { get; set; }
        public string ParameterNotFoundByIdMessage { get; set; }
        public string ParameterNotFoundMessage { get; set; }
        public string ParameterSetValueMessage { get; set; }

        public bool HasAnyMessage =>
            !string.IsNullOrEmpty(ParameterNotFoundByIdMessage)
            || !string.IsNullOrEmpty(ParameterNotFoundMessage)
            || !string.IsNullOrEmpty(ParameterSetValueMessage);
    }
}
